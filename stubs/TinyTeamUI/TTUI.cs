// Stand-in for TinyTeam UI (TinyTeam.UI): pages made once from their view under a UI root, shown, refreshed and hidden.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TinyTeam.UI
{
    /// <summary>The UI root: a canvas with a child per page type (Normal, Fixed, PopUp), made in the scene that first shows a page.</summary>
    public class TTUIRoot : MonoBehaviour
    {
        static TTUIRoot instance;
        public Transform root, fixedRoot, normalRoot, popupRoot;
        /// <summary>The resolution last set (the game's ResolutionType value).</summary>
        public Enum Resolution { get; private set; }

        public static TTUIRoot Instance
        {
            get
            {
                // Builds only a bare canvas with three child roots; TinyTeam UI's root also sets
                // up its own UI camera, canvas scaler, graphic raycaster and event system.
                if (instance == null)
                {
                    var go = new GameObject("UIRoot", typeof(RectTransform));
                    go.AddComponent<Canvas>();
                    instance = go.AddComponent<TTUIRoot>();
                    instance.root = go.transform;
                    instance.normalRoot = Child(go.transform, "NormalRoot");
                    instance.fixedRoot = Child(go.transform, "FixedRoot");
                    instance.popupRoot = Child(go.transform, "PopupRoot");
                }
                return instance;
            }
        }
        static Transform Child(Transform parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.transform;
        }
        public void SetResolution(Enum resolution) => Resolution = resolution;
        public static void Clear() { if (instance != null) DestroyImmediate(instance.gameObject); instance = null; TTUIPage.allPages.Clear(); }
    }

    /// <summary>
    /// A page is a plain object bound to a view. ShowPage makes it once (Awake(go)), then every
    /// ShowPage sets its data, activates it and calls Refresh. The UIType/UIMode/UICollider values
    /// given by the page are kept on it.
    /// </summary>
    public abstract class TTUIPage
    {
        internal static readonly Dictionary<string, TTUIPage> allPages = new Dictionary<string, TTUIPage>();
        public static IReadOnlyDictionary<string, TTUIPage> AllPages => allPages;

        public string name = string.Empty;
        public int id = -1;
        public Enum type, mode, collider;
        public string uiPath = string.Empty;
        public GameObject gameObject;
        public Transform transform;
        protected object m_data;
        public object data => m_data;

        protected TTUIPage() { }
        protected TTUIPage(Enum type, Enum mode, Enum col) { this.type = type; this.mode = mode; collider = col; }

        public virtual void Awake(GameObject go) { }
        public virtual void Refresh() { }
        public virtual void Active() { gameObject.SetActive(true); }
        public virtual void Hide()
        {
            if (gameObject != null) gameObject.SetActive(false);
        }
        public override string ToString() => name + ">>" + type + " " + mode + " " + collider;

        Transform RootFor()
        {
            var r = TTUIRoot.Instance;
            string t = type?.ToString();
            return t == "Fixed" ? r.fixedRoot : t == "PopUp" ? r.popupRoot : r.normalRoot;
        }

        /// <summary>
        /// The mode and collider values have no effect here, whereas TinyTeam UI hides other pages
        /// for HideOther, keeps a back sequence and adds a background collider.
        /// </summary>
        protected void Show(object pageData)
        {
            m_data = pageData;
            if (gameObject == null)
            {
                var prefab = Resources.Load(uiPath) as GameObject;
                if (prefab == null) { Debug.LogError("[UI] Cant sync load your ui prefab: " + uiPath); return; }
                var go = UnityEngine.Object.Instantiate(prefab, RootFor(), false);
                go.name = prefab.name;
                gameObject = go;
                transform = go.transform;
                Awake(go);
            }
            gameObject.transform.SetAsLastSibling();
            Active();
            Refresh();
        }

        static T Page<T>() where T : TTUIPage, new()
        {
            string key = typeof(T).ToString();
            if (!allPages.TryGetValue(key, out var page)) { page = new T(); page.name = key; allPages[key] = page; }
            return (T)page;
        }
        public static void ShowPage<T>() where T : TTUIPage, new() => ShowPage<T>(null);
        public static void ShowPage<T>(object pageData) where T : TTUIPage, new() => Page<T>().Show(pageData);
        public static void ShowPage(string pageName, TTUIPage page, object pageData = null)
        {
            if (!allPages.ContainsKey(pageName)) allPages[pageName] = page;
            allPages[pageName].Show(pageData);
        }
        public static void ClosePage<T>() where T : TTUIPage
        {
            if (allPages.TryGetValue(typeof(T).ToString(), out var page)) page.Hide();
        }
        public static void ClosePage(TTUIPage page) => page?.Hide();
        /// <summary>
        /// Does nothing here; in TinyTeam UI it closes the top page of the back sequence and shows
        /// the one before it.
        /// </summary>
        public static void ClosePage() { }
    }
}
