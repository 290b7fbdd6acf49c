// The host's part, in one short example: what the program that loads this plug-in does. It creates
// the main camera, loads every [Module] class of the plug-in and calls Initialize, then reads
// commands from standard input, one a line, running one engine frame after each.
using System;
using System.Linq;
using System.Reflection;
using NDPluginsKit.FrameworkAttribute;
using SRInputEventSystemLib;
using Tomato.Modularity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// The plug-in assembly is found through one of its own types; the constructor's module scan
    /// and Menu's method search both read it.
    /// </summary>
    readonly Assembly plugin = typeof(ModuleTestPlugin.ModuleTestModule).Assembly;

    public static void Main()
    {
        Host host = new Host();
        string line;
        // Console.ReadLine gives null at end of input, which ends the loop and the program.
        while ((line = Console.ReadLine()) != null)
        {
            host.Run(line);
        }
    }

    public Host()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        // Each type with a ModuleAttribute gets a new instance from its parameterless constructor
        // and then Initialize(null). A type that does not implement IModule throws
        // InvalidCastException here, which nothing catches.
        foreach (Type type in plugin.GetTypes().Where(t => t.GetCustomAttribute<ModuleAttribute>() != null))
        {
            ((IModule)Activator.CreateInstance(type)).Initialize(null);
        }
        // This one frame lets Start run on any behaviours the modules created before the first
        // command arrives.
        PlayerLoop.RunFrame();
    }

    /// <summary>
    /// menu [path], type name [text], click name, gui label, axis name value, wait seconds, show name.
    /// </summary>
    public void Run(string line)
    {
        // Splits off only the command word. For example, "type Name hello world" gives "type" and
        // "Name hello world".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                case "menu":
                    Menu(rest);
                    break;
                case "type":
                    // The text may contain spaces: "Name hello world" sets the field on Name to
                    // "hello world", and a bare "Name" empties it.
                    string[] field = rest.Split(' ', 2);
                    Find(field[0]).GetComponent<InputField>().text = field.Length > 1 ? field[1] : "";
                    break;
                case "click":
                    // The click reaches every IPointerClickHandler component on the object.
                    ExecuteEvents.Execute<IPointerClickHandler>(Find(rest), new PointerEventData(), (handler, data) => handler.OnPointerClick(data));
                    break;
                case "gui":
                    // GUI.Button compares against this label during the frame that ends Run; that
                    // frame then clears it, so the press lasts one frame.
                    GUI.pressedLabel = rest;
                    break;
                case "axis":
                    // The last space separates name from value, so axis names may contain spaces:
                    // "Mouse X 0.5" sets "Mouse X" to 0.5. With no space, split is -1, and
                    // Substring throws; the catch prints that.
                    int split = rest.LastIndexOf(' ');
                    SREventFacade.axisManager.SetAxis(rest.Substring(0, split), float.Parse(rest.Substring(split + 1)));
                    break;
                case "wait":
                    // Seconds become whole frames, rounded up at 1/32 s each: 0.5 gives 16 frames
                    // and 0.1 gives 4, plus the frame that every command ends with.
                    for (int frames = (int)Math.Ceiling(float.Parse(rest) / Time.deltaTime); frames > 0; frames--)
                    {
                        PlayerLoop.RunFrame();
                    }
                    break;
                case "show":
                    Console.WriteLine(rest + ": " + Show(Find(rest)));
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (Exception ex)
        {
            // Menu's reflective Invoke wraps exceptions in TargetInvocationException, so the inner
            // message is printed when there is one.
            Console.WriteLine((ex.InnerException ?? ex).Message);
        }
        // Every line, including unknown and failed commands, advances one frame.
        PlayerLoop.RunFrame();
    }

    void Menu(string path)
    {
        // Static methods of every visibility on every type of the plug-in are checked.
        foreach (MethodInfo item in plugin.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
        {
            FrameworkMenuItemAttribute menuItem = item.GetCustomAttribute<FrameworkMenuItemAttribute>();
            // An empty path lists every menu path; otherwise every method whose path matches
            // exactly is invoked with no arguments.
            if (menuItem != null && path == "")
            {
                Console.WriteLine(menuItem.Path);
            }
            else if (menuItem != null && menuItem.Path == path)
            {
                item.Invoke(null, null);
            }
        }
    }

    static GameObject Find(string name)
    {
        GameObject found = GameObject.Find(name);
        if (found == null)
        {
            throw new ArgumentException("no object " + name);
        }
        return found;
    }

    static string Show(GameObject obj)
    {
        Text text = obj.GetComponent<Text>();
        InputField field = obj.GetComponent<InputField>();
        Vector3 p = obj.transform.position;
        Vector3 r = obj.transform.eulerAngles;
        // A Text wins over an InputField. An object with neither shows its world position and
        // Euler rotation.
        return text != null ? text.text : field != null ? field.text : string.Format("{0},{1},{2} rotation {3},{4},{5}", p.x, p.y, p.z, r.x, r.y, r.z);
    }
}
