// The host's part: runs the frame loop and feeds the script commands of ../shared/DESIGN.md.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Unity.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PlayerHost
{
    /// <summary>
    /// Drives the engine from text commands: Start builds a scene, Run turns one line into a
    /// command that mostly acts inside a single Engine.Frame, and RunScript feeds lines until quit,
    /// printing ArgumentException messages to Out instead of stopping.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// Where tree, entities and script errors are written; it defaults to the console and can
        /// be swapped to capture that output.
        /// </summary>
        public TextWriter Out = Console.Out;

        /// <summary>Starts the engine on a scene: the scene's start objects are made and their Awake runs.</summary>
        public void Start(string scene, string dataPath = null)
        {
            // Made a full path so a relative directory is resolved against the working directory
            // at start.
            if (dataPath != null) Application.dataPath = Path.GetFullPath(dataPath);
            // Scenes.Build creates the named scene's start objects and returns false for a name it
            // has no scene for.
            Engine.SceneBuilder = Scenes.Build;
            Engine.LoadSceneNow(scene);
        }

        /// <summary>Runs one script line; false for quit.</summary>
        public bool Run(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are comments and keep the script running.
            if (line.Length == 0 || line.StartsWith("#")) return true;
            // Only the first space splits, e.g. "drag A/B 10 20" gives cmd "drag" and rest "A/B 10
            // 20", which Tokens turns into three args.
            var parts = line.Split(' ', 2);
            string cmd = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
            string[] args = Tokens(rest);
            // a single-path command takes the whole rest of the line, so paths may hold spaces
            if (cmd == "click" || cmd == "hover" || cmd == "unhover" || cmd == "tree") args = rest.Length == 0 ? args : new[] { rest.Trim('"') };
            // Find runs before Engine.Frame in each input command, so a missing object throws
            // before any frame advances.
            switch (cmd)
            {
                case "quit": return false;
                // Seconds are parsed with the invariant culture, so "0.5" reads the same on any
                // locale.
                case "wait": Engine.Run(float.Parse(args[0], CultureInfo.InvariantCulture)); break;
                // The count is parsed once; zero or a negative count runs no frames.
                case "frames": for (int i = 0, n = int.Parse(args[0]); i < n; i++) Engine.Frame(); break;
                case "click": { var go = Find(args[0]); Engine.Frame(() => EventSystem.Click(go)); break; }
                case "hover": { var go = Find(args[0]); Engine.Frame(() => EventSystem.Hover(go, true)); break; }
                case "unhover": { var go = Find(args[0]); Engine.Frame(() => EventSystem.Hover(go, false)); break; }
                case "drag":
                {
                    // Two numbers follow the path; a fourth argument, when present, names the
                    // object to drop onto, otherwise onto is null.
                    GameObject go = Find(args[0]), onto = args.Length > 3 ? Find(args[3]) : null;
                    Engine.Frame(() => EventSystem.Drag(go, F(args[1]), F(args[2]), onto));
                    break;
                }
                case "type":
                {
                    // A quoted path keeps its spaces and the text is what follows the closing
                    // quote, e.g. type "Panel/Name Field" hello world gives path Panel/Name Field
                    // and text hello world; unquoted, the first word is the path and the rest the
                    // text.
                    var p = rest.StartsWith("\"") ? new[] { args[0], rest.Substring(rest.IndexOf('"', 1) + 1).Trim() } : rest.Split(' ', 2);
                    var input = Find(p[0]).GetComponent<InputField>();
                    // A path with no text after it types an empty string.
                    Engine.Frame(() => input.Type(p.Length > 1 ? p[1] : ""));
                    break;
                }
                case "toggle":
                {
                    var t = Find(args[0]).GetComponent<Toggle>();
                    // Any word but "on" means off.
                    bool on = args[1] == "on";
                    // isOn is set only when it differs and the toggle is interactable, so a
                    // disabled toggle keeps its state.
                    Engine.Frame(() => { if (t.isOn != on && t.IsInteractable()) t.isOn = on; });
                    break;
                }
                // The option index is parsed only when the frame runs the lambda.
                case "select": { var d = Find(args[0]).GetComponent<Dropdown>(); Engine.Frame(() => d.value = int.Parse(args[1])); break; }
                // Key names match KeyCode members ignoring case, e.g. "escape" gives
                // KeyCode.Escape; an unknown name throws ArgumentException, which RunScript
                // prints.
                case "key": { var key = (KeyCode)Enum.Parse(typeof(KeyCode), args[0], true); Engine.Frame(() => Input.PressKey(key)); break; }
                case "tap": Engine.Frame(() => Tap(new Vector2(F(args[0]), F(args[1])))); break;
                // Only stores the answer for a later file dialog; no frame runs.
                case "file": FileDialogAnswer.Set(rest); break;
                // GUI.Press takes the whole rest of the line, then one frame runs.
                case "press": GUI.Press(rest); Engine.Frame(); break;
                case "tree": Out.Write(Tree(args.Length > 0 ? Find(args[0]).transform : null)); break;
                case "entities": Out.Write(Entities()); break;
                default: throw new ArgumentException("Unknown command: " + cmd);
            }
            // False also when the engine reports a quit request, so the script stops when the game
            // quits.
            return !Engine.QuitRequested;
        }

        /// <summary>Space-separated words; "double quotes" keep a path with spaces together.</summary>
        static string[] Tokens(string s)
        {
            var list = new System.Collections.Generic.List<string>();
            for (int i = 0; i < s.Length;)
            {
                // Runs of spaces are skipped, so they yield no empty tokens.
                if (s[i] == ' ') { i++; continue; }
                int end;
                // A quote runs to the next quote, or to the end when unclosed, and the quotes are
                // dropped, e.g. a "b c" d gives a, b c and d.
                if (s[i] == '"') { end = s.IndexOf('"', i + 1); if (end < 0) end = s.Length; list.Add(s.Substring(i + 1, end - i - 1)); i = end + 1; }
                else { end = s.IndexOf(' ', i); if (end < 0) end = s.Length; list.Add(s.Substring(i, end - i)); i = end; }
            }
            return list.ToArray();
        }

        /// <summary>A tap at a screen point: a click with that position on the topmost active object that takes clicks over the whole screen (an EventTrigger, as the battle panel's root has).</summary>
        static void Tap(Vector2 screen)
        {
            // The last active object with an EventTrigger in AllObjects order is the one that gets
            // the click.
            var target = Engine.AllObjects().Where(g => g.activeInHierarchy && g.GetComponent<EventTrigger>() != null).LastOrDefault();
            // With no such object the tap fails as an ArgumentException, which RunScript prints.
            if (target == null) throw new ArgumentException("Nothing takes taps here");
            EventSystem.Click(target, screen);
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>The first active GameObject whose hierarchy path ends with PATH (matched from any root).</summary>
        public static GameObject Find(string path)
        {
            // "PATH#N" takes the N-th match (1-based), for rows that share a name
            int nth = 1, hash = path.LastIndexOf('#');
            // Only a # after the first character followed by a number splits, e.g. Row#2 looks for
            // the second Row; for A#x the suffix stays in the name and the else resets nth, which
            // TryParse set to 0.
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
            else nth = 1;
            // Leading and trailing slashes are ignored; the last part must equal the object's own
            // name.
            var parts = path.Trim('/').Split('/');
            foreach (var go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform;
                int i = parts.Length - 1;
                // Climbs while each parent's name matches the part before; parents above the first
                // part are not checked, so B/C matches an active C under B at any depth.
                while (i > 0 && t.parent != null && t.parent.name == parts[i - 1]) { t = t.parent; i--; }
                // nth counts down over full matches only; a count of 0 or below never reaches 0
                // and ends in the exception.
                if (i == 0 && --nth == 0) return go;
            }
            throw new ArgumentException("No active object at " + path);
        }

        /// <summary>The active hierarchy, one node a line, with texts, input values, toggle states and fills below 1.</summary>
        public static string Tree(Transform from = null)
        {
            var sb = new StringBuilder();
            void Walk(Transform t, int depth)
            {
                // activeSelf skips an inactive node with its whole subtree, yet a start node under
                // an inactive parent still prints.
                if (!t.gameObject.activeSelf) return;
                sb.Append(new string(' ', depth * 2)).Append(t.name);
                var text = t.GetComponent<Text>();
                // Newlines are escaped so each node stays on one line.
                if (text != null) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
                var input = t.GetComponent<InputField>();
                if (input != null) sb.Append(" [input: ").Append(input.text).Append(']');
                var toggle = t.GetComponent<Toggle>();
                if (toggle != null) sb.Append(toggle.isOn ? " [on]" : " [off]");
                var image = t.GetComponent<Image>();
                // Full images add nothing; a fill of 0.5 prints [fill 0.50].
                if (image != null && image.fillAmount < 1) sb.Append($" [fill {image.fillAmount:F2}]");
                var scroll = t.GetComponent<ScrollRect>();
                if (scroll != null) sb.Append($" [scroll {scroll.horizontalNormalizedPosition:F2}, {scroll.verticalNormalizedPosition:F2}]");
                var button = t.GetComponent<Button>();
                if (button != null && !button.interactable) sb.Append(" [disabled]");
                sb.AppendLine();
                foreach (Transform c in t) Walk(c, depth + 1);
            }
            void Gui()
            {
                // Printed only when the GUI drew boxes or buttons: boxes quoted, buttons
                // bracketed, all on one line.
                if (GUI.DrawnBoxes.Count + GUI.DrawnButtons.Count == 0) return;
                sb.Append("GUI: ").Append(string.Join(" ", GUI.DrawnBoxes.Select(b => "\"" + b + "\"")));
                sb.Append(' ').AppendLine(string.Join(" ", GUI.DrawnButtons.Select(b => "[" + b + "]")));
            }
            // A subtree print leaves out the GUI line; the full print walks each root in
            // Engine.Roots and then appends it.
            if (from != null) Walk(from, 0);
            else { foreach (var r in Engine.Roots) Walk(r.transform, 0); Gui(); }
            return sb.ToString();
        }

        /// <summary>A summary of the default world: entity count by component set, then each non-prefab entity with its main values.</summary>
        public static string Entities()
        {
            var sb = new StringBuilder();
            var em = World.DefaultGameObjectInjectionWorld.EntityManager;
            var all = em.GetAllEntities().ToArray();
            // Prefab entities are counted in the header but not listed.
            var live = all.Where(e => !em.HasComponent<Prefab>(e)).ToList();
            sb.AppendLine($"entities: {live.Count} ({all.Length - live.Count} prefabs)");
            foreach (var e in live)
            {
                // Component names are sorted, leaving out LocalToWorld and LocalToParent.
                var types = em.GetComponentTypes(e).Select(t => t.Name).Where(n => n != "LocalToWorld" && n != "LocalToParent").OrderBy(n => n);
                sb.Append("  ").Append(e).Append(' ').Append(em.GetName(e)).Append(": ").Append(string.Join(", ", types));
                if (em.HasComponent<RoleData>(e))
                {
                    var r = em.GetComponentData<RoleData>(e);
                    // Values print with at most one decimal, e.g. 100 as 100 and 37.5 as 37.5.
                    sb.Append($" | {r.Por} HP {r.HP:0.#}/{r.MaxHP:0.#} {r.State}");
                    if (em.HasComponent<SimpleAnimData>(e)) sb.Append($" clip {em.GetComponentData<SimpleAnimData>(e).ClipIndex}");
                    if (em.HasComponent<RangeJudgeData>(e)) sb.Append($" {em.GetComponentData<RangeJudgeData>(e).Type}");
                }
                if (em.HasComponent<Unity.Transforms.Translation>(e))
                {
                    var p = em.GetComponentData<Unity.Transforms.Translation>(e).Value;
                    sb.Append($" @({p.x:0.#}, {p.y:0.#}, {p.z:0.#})");
                }
                // Only with a main camera: the sign's Translation is projected to a screen point
                // rounded to whole units.
                if (em.HasComponent<Component_InitRoadSign1>(e) && Camera.main != null)
                {
                    var p = Camera.main.WorldToScreenPoint(em.GetComponentData<Unity.Transforms.Translation>(e).Value);
                    sb.Append($" | sign {em.GetComponentData<Component_InitRoadSign1>(e).dirStr} screen ({p.x:0}, {p.y:0})");
                }
                if (em.HasComponent<RoadSignDirData>(e))
                {
                    var d = em.GetComponentData<RoadSignDirData>(e);
                    sb.Append($" | signs {d.roadSign1Dir} {d.roadSign2Dir}");
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>Runs script lines (a file or standard input) until quit or the end.</summary>
        public void RunScript(TextReader reader)
        {
            string line;
            // Reads until the input ends or Run returns false.
            while ((line = reader.ReadLine()) != null)
            {
                // ArgumentException, as from an unknown command or missing object, is printed and
                // the script goes on; other exceptions, such as a bad number's FormatException or
                // a missing argument's IndexOutOfRangeException, end it.
                try { if (!Run(line)) return; }
                catch (ArgumentException e) { Out.WriteLine("Error: " + e.Message); }
            }
        }
    }
}
