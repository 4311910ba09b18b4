// The host's part: `Player SCENE [--script FILE] [--data DIR]` starts a scene and runs the script (or standard input).
using System;
using System.IO;

namespace PlayerHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = null, script = null, data = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--script") script = args[++i];
                else if (args[i] == "--data") data = args[++i];
                else scene ??= args[i];
            }
            if (scene == null)
            {
                Console.Error.WriteLine("usage: Player SCENE [--script FILE] [--data DIR]");
                return 2;
            }
            var host = new Host();
            host.Start(scene, data);
            UnityEngine.Engine.Frame();
            using (var reader = script != null ? new StreamReader(script) : Console.In)
                host.RunScript(reader);
            return 0;
        }
    }
}
