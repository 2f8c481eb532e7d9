// The stand-in's screen and input: a console player. Player.Run loads a scene and reads one command a line; after each
// command it runs a second of game time and prints the screen. Tests drive the same loop through Load, Execute and Wait.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // A control that the console screen shows and that click and type reach (UI components implement it).
    internal interface IConsoleControl
    {
        string ConsoleKind { get; }
        string ConsoleText { get; }
        bool ConsoleClick();
        bool ConsoleType(string text);
    }

    public static class Player
    {
        static TextWriter _output = Console.Out;

        public static TextWriter Output { get { return _output; } set { _output = value ?? Console.Out; } }

        // The host's part: the build's scenes, each as code that creates its root objects.
        public static void RegisterScene(int buildIndex, string name, Action createRoots)
        {
            SceneManager.Register(buildIndex, name, createRoots);
        }

        // A root object of a scene: like the objects the stand-in makes in place of a scene, it answers GetComponent
        // for a component it lacks by adding a blank one.
        public static GameObject SceneObject(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go._standIn = true;
            foreach (Type type in components) go.AddComponent(type);
            return go;
        }

        // The host's part of laying out a scene: an array field of owner sized as the scene has it, each element made
        // as the stand-in makes scene objects (children of under, or of owner's object).
        public static Array Layout(object owner, string field, int count, GameObject under = null)
        {
            FieldInfo info = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Type element = info.FieldType.IsArray ? info.FieldType.GetElementType() : info.FieldType.GetGenericArguments()[0];
            GameObject parent = under ?? (owner is Component ? ((Component)owner).gameObject : null);
            Array array = Array.CreateInstance(element, count);
            for (int i = 0; i < count; i++) array.SetValue(SceneFill.MakeElement(element, field + i, parent), i);
            if (info.FieldType.IsArray) info.SetValue(owner, array);
            else info.SetValue(owner, Activator.CreateInstance(info.FieldType, array));
            return array;
        }

        public static int Run(int scene, TextReader input, TextWriter output)
        {
            Output = output;
            Load(scene);
            output.Write(Screen());
            string line;
            while (!Application._quitting && (line = input.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                try
                {
                    output.Write(Execute(line));
                }
                catch (Exception e)
                {
                    // As the engine does with an exception thrown by a handler: log it and go on.
                    Debug.LogException(e);
                    output.Write(Screen());
                }
            }
            return 0;
        }

        // Loads the scene at once and runs its first frame.
        public static void Load(int scene)
        {
            Application._quitting = false;
            SceneManager.LoadNow(scene);
            Engine.Frame();
        }

        public static void Wait(float seconds) { Engine.RunFor(seconds); }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }

        // Input for tests that need more than the console's key presses: a key or mouse button held down until it
        // is released, the mouse moved, and a touch fed for one frame. Each takes effect when the next frame starts.
        public static void HoldKey(KeyCode key) { Input.Hold(key); }

        public static void ReleaseKey(KeyCode key) { Input.Release(key); }

        public static void PressKey(KeyCode key) { Input.Press(key); }

        public static void MoveMouse(Vector2 position) { Input.mousePosition = position; }

        public static void FeedTouch(Touch touch) { Input.Feed(touch); }

        // Runs one console command and returns what the console prints for it.
        public static string Execute(string line)
        {
            List<string> words = Split(line);
            if (words.Count == 0) return "";
            string command = words[0].ToLowerInvariant();
            string arg = words.Count > 1 ? words[1] : "";
            string error = null;
            switch (command)
            {
                case "quit":
                    Application.Quit();
                    return "";
                case "screen":
                    return Screen();
                case "wait":
                    float seconds;
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "wait needs seconds\n";
                    Wait(seconds);
                    return Screen();
                case "click":
                    error = Click(arg) ? null : "no control named " + arg;
                    break;
                case "type":
                    error = Type(arg, string.Join(" ", words.Skip(2))) ? null : "no text field named " + arg;
                    break;
                case "key":
                    KeyCode key;
                    if (Enum.TryParse(arg, true, out key)) Input.Press(key);
                    else error = "no key " + arg;
                    break;
                case "call":
                    error = Call(arg, words.Skip(2).ToArray());
                    break;
                default:
                    return "unknown command: " + command + " (click, call, key, type, wait, screen, quit)\n";
            }
            if (error != null) return error + "\n";
            Wait(1f);
            return Screen();
        }

        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line.Trim())
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                    continue;
                }
                word.Append(c);
                any = true;
            }
            if (any) words.Add(word.ToString());
            return words;
        }

        #region Screen and controls

        static IEnumerable<Behaviour> Controls()
        {
            return Engine.GameObjects.Where(go => !go._destroyed && go.activeInHierarchy).SelectMany(Ordered).Distinct()
                .SelectMany(go => go._components.OfType<Behaviour>())
                .Where(b => b is IConsoleControl && !b._destroyed && b.enabled);
        }

        static IEnumerable<GameObject> Ordered(GameObject go)
        {
            return go.transform.parent == null ? go.SelfAndDescendants(false) : Enumerable.Empty<GameObject>();
        }

        public static string Screen()
        {
            StringBuilder screen = new StringBuilder();
            screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "---- screen at {0:F1}s ----", Time.time));
            foreach (Behaviour b in Controls())
            {
                IConsoleControl control = (IConsoleControl)b;
                string text = control.ConsoleText;
                screen.AppendLine("[" + control.ConsoleKind + "] " + b.name + (string.IsNullOrEmpty(text) ? "" : ": " + text.Replace("\n", " / ")));
            }
            foreach (GUIRecorder.Control control in GUIRecorder.LastPass)
                screen.AppendLine("[" + control.Kind + "] " + (control.Name != null ? control.Name + ": " : "")
                                  + (control.Text ?? "").Replace("\n", " / ") + (control.Enabled ? "" : " (disabled)"));
            return screen.ToString();
        }

        static bool Click(string name)
        {
            foreach (Behaviour b in Controls().ToArray())
            {
                IConsoleControl control = (IConsoleControl)b;
                if ((b.name == name || control.ConsoleText == name) && control.ConsoleClick()) return true;
            }
            return GUIRecorder.Click(name);
        }

        static bool Type(string name, string text)
        {
            foreach (Behaviour b in Controls().ToArray())
                if (b.name == name && ((IConsoleControl)b).ConsoleType(text)) return true;
            return GUIRecorder.Type(name, text);
        }

        #endregion

        #region call TYPE.METHOD

        static string Call(string target, string[] args)
        {
            int dot = target.LastIndexOf('.');
            if (dot <= 0) return "call needs TYPE.METHOD";
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(ScriptableObject.SafeTypes)
                .Where(t => t.Name == typeName || t.FullName == typeName)
                .OrderBy(t => t.Assembly == typeof(Object).Assembly ? 1 : t.Assembly.GetName().Name.StartsWith("System") ? 2 : 0).FirstOrDefault();
            if (type == null) return "no type " + typeName;
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) return "no public method " + methodName + " of " + typeName + " taking " + args.Length + " arguments";
            // A generic method (Toggle<T>() where T : Window) runs closed over its constraints.
            if (method.ContainsGenericParameters)
                method = method.MakeGenericMethod(method.GetGenericArguments().Select(t => t.GetGenericParameterConstraints().FirstOrDefault() ?? typeof(object)).ToArray());
            object instance = null;
            if (!method.IsStatic)
            {
                instance = Object.FindObjectsOfType(type).FirstOrDefault(o => !(o is Behaviour) || ((Behaviour)o).enabled);
                if (instance == null) return "no active " + typeName;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = Convert(args[i], parameters[i].ParameterType);
                if (values[i] == null && parameters[i].ParameterType.IsValueType) return "cannot read " + args[i] + " as " + parameters[i].ParameterType.Name;
            }
            try
            {
                method.Invoke(instance, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        static object Convert(string arg, Type type)
        {
            try
            {
                if (type == typeof(string)) return arg;
                if (type.IsEnum) return Enum.Parse(type, arg, true);
                if (type.IsPrimitive) return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return Resources.Loaded.FirstOrDefault(asset => asset && asset.name == arg && type.IsInstanceOfType(asset));
            GameObject named = Engine.GameObjects.Where(go => !go._destroyed && go.name == arg)
                .OrderBy(go => go.activeInHierarchy ? 0 : 1).FirstOrDefault();
            if (named == null) return null;
            if (type == typeof(GameObject)) return named;
            if (typeof(Component).IsAssignableFrom(type)) return named.GetComponent(type);
            return null;
        }

        #endregion

        // Tests: destroys every object and forgets what the engine holds, as a fresh start of the player.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reload();
            Input.Reset();
            GUIRecorder.Reset();
            Application._quitting = false;
            Application._openedUrls.Clear();
        }
    }
}
