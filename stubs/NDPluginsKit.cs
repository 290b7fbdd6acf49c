// Stand-in for the maker's plug-in framework kit (NDPluginsKit): the menu item attribute and a small
// window manager that builds each dialog from its view, a text file of "Name Type" lines under
// Resources/ at the dialog's UIResource path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace NDPluginsKit.FrameworkAttribute
{
    [AttributeUsage(AttributeTargets.Method)]
    public class FrameworkMenuItemAttribute : Attribute
    {
        public string Path { get; private set; }

        public FrameworkMenuItemAttribute(string path)
        {
            Path = path;
        }
    }
}

namespace NDPluginsKit.UISystem
{
    [AttributeUsage(AttributeTargets.Class)]
    public class UIResourceAttribute : Attribute
    {
        public string Path { get; private set; }

        public UIResourceAttribute(string path)
        {
            Path = path;
        }
    }

    public class FrameworkBaseDlg : MonoBehaviour
    {
    }

    public class FrameworkUIManager
    {
        static FrameworkUIManager instance;

        readonly Dictionary<Type, FrameworkBaseDlg> openWindows = new Dictionary<Type, FrameworkBaseDlg>();

        public static FrameworkUIManager GetInstance()
        {
            return instance ?? (instance = new FrameworkUIManager());
        }

        /// <summary>
        /// Returns the open window of that type, else builds one: the view's children first, then
        /// the dialog, so that its Awake finds them. The flag is not used by the stand-in.
        /// </summary>
        public T OpenWnd<T>(bool flag) where T : FrameworkBaseDlg
        {
            FrameworkBaseDlg open;
            if (openWindows.TryGetValue(typeof(T), out open))
            {
                return (T)open;
            }
            GameObject window = new GameObject(typeof(T).Name);
            string view = Application.dataPath + "/Resources" + typeof(T).GetCustomAttribute<UIResourceAttribute>().Path + ".txt";
            foreach (string line in File.ReadAllLines(view))
            {
                string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2)
                {
                    GameObject child = new GameObject(parts[0]);
                    child.transform.parent = window.transform;
                    child.AddComponent(typeof(Button).Assembly.GetType("UnityEngine.UI." + parts[1], true));
                }
            }
            T dialog = window.AddComponent<T>();
            openWindows[typeof(T)] = dialog;
            return dialog;
        }

        public void CloseWnd<T>() where T : FrameworkBaseDlg
        {
            FrameworkBaseDlg open;
            if (openWindows.Remove(typeof(T), out open))
            {
                GameObject.Destroy(open.gameObject);
            }
        }
    }

    public class FrameworkUIBind
    {
        readonly Transform root;

        internal FrameworkUIBind(Transform root)
        {
            this.root = root;
        }

        /// <summary>
        /// The component of the named descendant, or null when the view has no such child.
        /// </summary>
        public T GetComponent<T>(string name) where T : Component
        {
            Transform found = Find(root, name);
            return found == null ? null : found.GetComponent<T>();
        }

        static Transform Find(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                Transform found = child.gameObject.name == name ? child : Find(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public static class FrameworkUIUtil
    {
        public static FrameworkUIBind GetUiBind(Transform transform)
        {
            return new FrameworkUIBind(transform);
        }
    }
}
