/*
 * Drives the game from typed text, without a screen. Start points EngineHost at a data folder,
 * loads the "menu" scene and steps frames until the profile is in. Each call to Command then takes
 * one line. The line is split into words, Run picks the verb, and the verbs resolve objects by
 * name (Find) and components and members by reflection. They convert argument words into typed
 * values (Convert) and print values through Text. Every verb writes into one StringBuilder that
 * Command returns, and any failure comes back as an "error:" line rather than escaping. Start must
 * run before any command, since the commands act on whatever EngineHost currently holds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The engine's part: starts the game on a data folder, runs frames of a fixed step and carries out typed commands
    /// (what a player's taps would do), printing what they read, one plain line per fact.
    /// </summary>
    public static class Game
    {
        /// <summary>One frame lasts 0.05 s of game time (20 frames a second).</summary>
        public const float Step = 0.05f;

        /// <summary>The start gives up waiting for the profile after this much game time.</summary>
        const float StartLimit = 30f;

        /// <summary>True once `quit` has run.</summary>
        public static bool Quitted { get; private set; }

        /// <summary>Resets the engine on the data folder (with no network when <paramref name="offline"/>), loads "menu"
        /// and runs frames until the menu is built and the profile loaded (PlayfabController.isLoaded) or the time limit
        /// passes, then one more second for the menu to settle (windows that open once the profile is in).</summary>
        public static void Start(string dataPath, bool offline = false)
        {
            // The folder is created first so a fresh path works. The offline flag and both loaders
            // are set before LoadScene, so the scene load sees them.
            Directory.CreateDirectory(dataPath);
            EngineHost.Reset(dataPath);
            EngineHost.Offline = offline;
            EngineHost.SceneBuilder = Scenes.Build;
            EngineHost.ResourceLoader = Resources.Load;
            Quitted = false;
            SceneManager.LoadScene("menu");
            // The loop runs at most 30 / 0.05 = 600 frames. It stops early once the active scene
            // is "menu" and the profile controller reports isLoaded. If the limit is reached it
            // falls through without an error, so a start that never loads a profile still returns.
            for (float t = 0f; t < StartLimit; t += Step)
            {
                EngineHost.RunFrame(Step);
                if (SceneManager.GetActiveScene().name == "menu" && PlayfabController.instance != null && PlayfabController.instance.isLoaded)
                    break;
            }
            // The settling second adds 20 more frames.
            Wait(1f);
        }

        /// <summary>Runs frames of <see cref="Step"/> for the given game time.</summary>
        public static int Wait(float seconds)
        {
            // Rounds up to whole frames, with at least one frame even for zero or negative time.
            // For 1 s, 1 / 0.05 may come out a hair above 20 in float, so 1e-4 is taken off before
            // rounding up to keep it at 20 frames rather than 21. For 0.12 s, 2.4 rounds up to 3
            // frames.
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / Step - 1e-4));
            for (int i = 0; i < frames; i++)
                EngineHost.RunFrame(Step);
            return frames;
        }

        /// <summary>Carries out one command line and returns what it printed (empty for a blank line).</summary>
        public static string Command(string line)
        {
            // Splitting comes before the blank check, so a line of only spaces also returns an
            // empty string.
            List<string> words = Split(line);
            StringBuilder output = new StringBuilder();
            if (words.Count == 0)
                return "";
            try
            {
                Run(words, output);
            }
            catch (CommandError e)
            {
                // A CommandError is a usage or lookup problem raised by this class and is printed
                // as its message alone.
                output.AppendLine("error: " + e.Message);
            }
            catch (Exception e)
            {
                // Methods run through MethodInfo.Invoke (call, and implicit conversions) wrap the
                // game's exception in TargetInvocationException. Unwrapping it reports the game's
                // own exception type and message.
                if (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                // Only the first stack line is kept, to name the throwing method on one line.
                // Anything appended before the exception stays ahead of the error line.
                string stack = e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim();
                output.AppendLine("error: " + e.GetType().Name + ": " + e.Message + stack);
            }
            return output.ToString();
        }

        /// <summary>
        /// Raised for input the commands can explain. Command prints it without a type name or
        /// stack.
        /// </summary>
        class CommandError : Exception
        {
            public CommandError(string message) : base(message) { }
        }

        /// <summary>
        /// Word 0 picks the command, and Need checks the word count before any later index is read.
        /// Only call and the three contact commands run a frame afterwards; set, show, scene and
        /// prefs leave the game clock where it was.
        /// </summary>
        static void Run(List<string> w, StringBuilder o)
        {
            switch (w[0])
            {
                case "call":
                    Need(w, 3, "call <object> <Component.Method> [args]");
                    Call(Find(w[1]), w[2], w.Skip(3).ToList(), o);
                    // One frame after the call lets the game react to it before the next command
                    // reads the scene.
                    EngineHost.RunFrame(Step);
                    break;
                case "set":
                    Need(w, 4, "set <object> <Component.member> <value>");
                    Set(Find(w[1]), w[2], w[3], o);
                    break;
                case "show":
                    Need(w, 2, "show <object>");
                    Show(Find(w[1]), o);
                    break;
                case "wait":
                    Need(w, 2, "wait <seconds>");
                    // Goes through Convert, so a bad number gives "cannot read ... as Single"
                    // rather than a raw parse exception.
                    float seconds = (float)Convert(w[1], typeof(float));
                    int frames = Wait(seconds);
                    o.AppendLine("waited " + Text(seconds) + " s (" + frames + " frames)");
                    break;
                case "trigger":
                case "leave":
                case "collide":
                    Need(w, 3, w[0] + " <object> <other>" + (w[0] == "collide" ? " [speed]" : ""));
                    // The optional fourth word is the speed. Trigger and leave ignore it, and
                    // collide uses 0 when it is missing.
                    Contact(w[0], Find(w[1]), Find(w[2]), w.Count > 3 ? (float)Convert(w[3], typeof(float)) : 0f, o);
                    break;
                case "scene":
                    o.AppendLine("scene " + SceneManager.GetActiveScene().name);
                    // Only root objects are listed, with " (inactive)" after those whose own
                    // active flag is off.
                    foreach (GameObject go in EngineHost.AllGameObjects)
                        if (go.transform.parent == null)
                            o.AppendLine("  " + go.name + (go.activeSelf ? "" : " (inactive)"));
                    break;
                case "prefs":
                    string prefix = w.Count > 1 ? w[1] : "";
                    // An ordinal prefix filter, so "prefs" alone lists every key. Keys are sorted
                    // ordinally, so uppercase sorts first: "Zed" comes before "apple".
                    foreach (KeyValuePair<string, object> kv in EngineHost.Prefs.Where(p => p.Key.StartsWith(prefix, StringComparison.Ordinal)).OrderBy(p => p.Key, StringComparer.Ordinal))
                        o.AppendLine(kv.Key + " = " + Text(kv.Value));
                    break;
                case "quit":
                    Application.Quit();
                    Quitted = true;
                    o.AppendLine("quit");
                    break;
                default:
                    throw new CommandError("unknown command " + w[0] + " (call, set, show, wait, trigger, leave, collide, scene, prefs, quit)");
            }
        }

        /// <summary>
        /// The count includes the command word itself, so "show" needs 2 words: the verb and the
        /// object.
        /// </summary>
        static void Need(List<string> w, int count, string usage)
        {
            if (w.Count < count)
                throw new CommandError("usage: " + usage);
        }

        /// <summary>Words split at spaces; "double quotes" keep spaces inside one word.</summary>
        static List<string> Split(string line)
        {
            // Splits by hand. A quote toggles quoting and is dropped, whitespace outside quotes
            // ends a word, and every other character is appended. The line set Name
            // InputField.text "a b" gives four words, the last being a b. A lone "" gives one
            // empty word, since the quote starts a word even with nothing appended. An unclosed
            // quote runs to the end of the line.
            List<string> words = new List<string>();
            StringBuilder word = null;
            bool quoted = false;
            foreach (char ch in line.Trim())
            {
                if (ch == '"')
                {
                    quoted = !quoted;
                    word = word ?? new StringBuilder();
                }
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (word != null)
                        words.Add(word.ToString());
                    word = null;
                }
                else
                    (word = word ?? new StringBuilder()).Append(ch);
            }
            // The last word has no trailing space to end it, so it is added here.
            if (word != null)
                words.Add(word.ToString());
            return words;
        }

        // ---- objects ---------------------------------------------------------------------------------------------

        /// <summary>"name", "name#n" (the n-th of that name, from 1, in creation order, inactive ones included; from
        /// the last when negative: "name#-1" is the newest), or either followed by "/child/path".</summary>
        static GameObject Find(string spec)
        {
            // The child path is split off at the first slash, so "Panel#2/Title/Label" finds the
            // second Panel and then its child path Title/Label. A slash at index 0 is not taken as
            // a separator.
            string path = null;
            int slash = spec.IndexOf('/');
            if (slash > 0)
            {
                path = spec.Substring(slash + 1);
                spec = spec.Substring(0, slash);
            }
            int n = 1;
            // The number comes after the last '#', so a name that itself holds '#' still works
            // when the suffix is an integer. Otherwise the whole spec, '#' included, is the name.
            // TryParse leaves n at 0 on failure, hence the reset to 1.
            int hash = spec.LastIndexOf('#');
            if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out n))
                spec = spec.Substring(0, hash);
            else
                n = 1;
            GameObject[] named = EngineHost.AllGameObjects.Where(g => g.name == spec).ToArray();
            // Negative numbers count from the end. With 3 objects of that name, #-1 becomes 3 and
            // #-3 becomes 1. #-4 becomes 0 and #0 stays 0, and both fail the check below.
            if (n < 0)
                n += named.Length + 1;
            if (named.Length < n || n < 1)
                throw new CommandError("no object " + spec + (n > 1 ? "#" + n : "") + " (" + named.Length + " of that name)");
            GameObject go = named[n - 1];
            if (path == null)
                return go;
            // Transform.Find takes a slash-separated path relative to the object and reaches
            // inactive children too.
            Transform child = go.transform.Find(path);
            if (child == null)
                throw new CommandError("no child " + path + " under " + spec);
            return child.gameObject;
        }

        static IEnumerable<Component> Components(GameObject go)
        {
            // Passing true includes inactive objects. The filter keeps only the components on the
            // object itself, in the order the engine returns them.
            return go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go);
        }

        /// <summary>The object's component of that type (or a base type), or the GameObject itself for "GameObject"
        /// (a button wired to GameObject.SetActive).</summary>
        static object FindComponent(GameObject go, string typeName)
        {
            // Returning the object itself lets GameObject methods such as SetActive be reached
            // through the same Component.method syntax.
            if (typeName == "GameObject")
                return go;
            // Each component's type chain is walked, so a base class name such as MonoBehaviour or
            // Behaviour matches too. The first matching component wins, which matters when an
            // object holds two components with a shared base.
            foreach (Component c in Components(go))
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    if (t.Name == typeName)
                        return c;
            // The error lists the object's component type names, showing which names would have
            // matched.
            throw new CommandError(go.name + " has no " + typeName + " (it has " + string.Join(", ", Components(go).Select(c => c.GetType().Name)) + ")");
        }

        static void Member(string text, out string component, out string member)
        {
            // The split is at the last dot, so "Slider.value" gives Slider and value. ".value" and
            // "Slider." are rejected because the dot is first or last.
            int dot = text.LastIndexOf('.');
            if (dot <= 0 || dot == text.Length - 1)
                throw new CommandError("expected Component.member, got " + text);
            component = text.Substring(0, dot);
            member = text.Substring(dot + 1);
        }

        // ---- call / set --------------------------------------------------------------------------------------------

        /// <summary>What a wired button or toggle does: the method with as many parameters as args given, args converted.</summary>
        static void Call(GameObject go, string target, List<string> args, StringBuilder o)
        {
            string typeName, name;
            Member(target, out typeName, out name);
            object c = FindComponent(go, typeName);
            List<MethodInfo> methods = new List<MethodInfo>();
            // The type chain is walked from the component's own type upward, stopping before
            // MonoBehaviour and UnityEngine.Object, so methods declared on those and the engine
            // classes between them are never matched. DeclaredOnly makes each level add just its
            // own methods, with a derived class's before its base's. Only methods with the given
            // name and exactly as many parameters as arguments are kept, and generic definitions
            // are skipped because they cannot be invoked as they stand.
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                methods.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length == args.Count && !m.IsGenericMethodDefinition));
            if (methods.Count == 0)
                throw new CommandError(c.GetType().Name + " has no method " + name + " taking " + args.Count + " argument(s)");
            // Candidates are tried in list order: the first whose arguments all convert is printed
            // and invoked, and the rest are skipped. If none converts, the last conversion error
            // is thrown. It is set by then, since the list is not empty and every pass either
            // returns or records one.
            CommandError failed = null;
            foreach (MethodInfo m in methods)
            {
                object[] values;
                try
                {
                    values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
                }
                catch (CommandError e)
                {
                    failed = e;
                    continue;
                }
                // The call line is printed before Invoke, so it still appears ahead of the error
                // line when the method throws.
                o.AppendLine("call " + go.name + " " + c.GetType().Name + "." + name + "(" + string.Join(", ", values.Select(Text)) + ")");
                object result = m.Invoke(c, values);
                // Only non-void methods print a returned line, and a null result prints as
                // "returned null".
                if (m.ReturnType != typeof(void))
                    o.AppendLine("returned " + Text(result));
                return;
            }
            throw failed;
        }

        /// <summary>A field or property of the component (InputField.text, Slider.value, Toggle.isOn...).</summary>
        static void Set(GameObject go, string target, string text, StringBuilder o)
        {
            string typeName, name;
            Member(target, out typeName, out name);
            object c = FindComponent(go, typeName);
            // A field of that name is taken before a property. A property without a setter is
            // rejected, as is a name matching neither.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            FieldInfo f = c.GetType().GetField(name, flags);
            PropertyInfo p = f == null ? c.GetType().GetProperty(name, flags) : null;
            if (f == null && (p == null || !p.CanWrite))
                throw new CommandError(c.GetType().Name + " has no settable member " + name);
            object value = Convert(text, f != null ? f.FieldType : p.PropertyType);
            if (f != null)
                f.SetValue(c, value);
            else
                p.SetValue(c, value);
            // The value is read back rather than echoing the input, so the line shows what the
            // member holds now, for example a Slider value clamped to its range.
            object now = f != null ? f.GetValue(c) : p.GetValue(c);
            o.AppendLine("set " + go.name + " " + c.GetType().Name + "." + name + " = " + Text(now));
        }

        /// <summary>int, float, bool, string, enum names, a Vector3 as "x,y,z", "null", an object's name for a GameObject
        /// or component parameter, and types that convert implicitly from one of those (ObscuredInt...).</summary>
        static object Convert(string text, Type type)
        {
            // Numbers use the invariant culture, so "0.5" reads as one half whatever the machine's
            // locale.
            CultureInfo inv = CultureInfo.InvariantCulture;
            try
            {
                // String is handled before "null", so for a string the word null stays the text
                // null. For other reference types, GameObjects and components included, it gives a
                // null reference; value types never accept it.
                if (type == typeof(string)) return text;
                if (text == "null" && !type.IsValueType) return null;
                if (type == typeof(int)) return int.Parse(text, inv);
                if (type == typeof(long)) return long.Parse(text, inv);
                if (type == typeof(float)) return float.Parse(text, inv);
                if (type == typeof(double)) return double.Parse(text, inv);
                if (type == typeof(bool)) return bool.Parse(text);
                // Enum names are matched ignoring case, and Enum.Parse also accepts a numeric
                // value as text.
                if (type.IsEnum) return Enum.Parse(type, text, true);
                if (type == typeof(Vector3))
                {
                    // "1,2,3" gives (1, 2, 3). With any other number of parts this case falls
                    // through to the later checks and, for a Vector3, to the final error.
                    float[] xyz = text.Split(',').Select(v => float.Parse(v, inv)).ToArray();
                    if (xyz.Length == 3) return new Vector3(xyz[0], xyz[1], xyz[2]);
                }
                // A GameObject or component parameter takes an object spec in the commands' own
                // form, such as name#n/child. Find and the missing-component check throw their own
                // CommandError, which the catches below don't intercept.
                if (type == typeof(GameObject)) return Find(text);
                if (typeof(Component).IsAssignableFrom(type))
                {
                    GameObject go = Find(text);
                    Component c = go.GetComponent(type);
                    if (c == null)
                        throw new CommandError(text + " has no " + type.Name);
                    return c;
                }
                // Implicit conversions are tried from int, float, bool, string and long, in that
                // order, and the first operator found is used. The word is first read as that
                // source type by a nested Convert, whose CommandError propagates unchanged. A type
                // converting from int reads "42" as 42 but reports "cannot read "4.2" as Int32"
                // for 4.2.
                foreach (Type from in new[] { typeof(int), typeof(float), typeof(bool), typeof(string), typeof(long) })
                {
                    MethodInfo op = type.GetMethod("op_Implicit", BindingFlags.Public | BindingFlags.Static, null, new[] { from }, null);
                    if (op != null)
                        return op.Invoke(null, new[] { Convert(text, from) });
                }
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            catch (ArgumentException)
            {
            }
            // Format, overflow and argument failures, and any type not covered above, all end in
            // this one message.
            throw new CommandError("cannot read \"" + text + "\" as " + type.Name);
        }

        static string Text(object value)
        {
            // The second test uses the engine's overloaded equality, so a destroyed object prints
            // as null even though the reference itself is not null.
            if (value == null || (value is Object obj && obj == null))
                return "null";
            // Strings are quoted with newlines escaped, so one value stays on one printed line.
            if (value is string s)
                return "\"" + s.Replace("\n", "\\n") + "\"";
            if (value is bool b)
                return b ? "true" : "false";
            if (value is Object uo)
                return uo.name + " (" + uo.GetType().Name + ")";
            // Numbers format with the invariant culture, so 0.5f prints as 0.5 on any locale.
            if (value is IFormattable f)
                return f.ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }

        // ---- show ------------------------------------------------------------------------------------------------

        /// <summary>The object's active state, then every Text, Toggle, Slider and InputField under it with its path;
        /// an inactive child is listed as such, without what it holds.</summary>
        static void Show(GameObject go, StringBuilder o)
        {
            // activeInHierarchy is false when the object or any parent is off. When the object's
            // own flag is on but a parent's is off, the line reads "inactive (hidden parent)".
            o.AppendLine(go.name + ": " + (go.activeInHierarchy ? "active" : go.activeSelf ? "inactive (hidden parent)" : "inactive"));
            ShowUI(go, "", o);
            // The object's own UI is listed under its name, and its children under paths starting
            // from their own names.
            foreach (Transform child in go.transform)
                ShowTree(child.gameObject, child.name, o);
        }

        static void ShowTree(GameObject go, string path, StringBuilder o)
        {
            // An inactive child is listed and its subtree is skipped, so nothing under a hidden
            // window is printed.
            if (!go.activeSelf)
            {
                o.AppendLine("  " + path + ": inactive");
                return;
            }
            ShowUI(go, path, o);
            foreach (Transform child in go.transform)
                ShowTree(child.gameObject, path + "/" + child.name, o);
        }

        static void ShowUI(GameObject go, string path, StringBuilder o)
        {
            // Lines are indented two spaces. The top object is labelled by name and a descendant
            // by its path, such as panel/title. A Text prints its text alone, and the other kinds
            // are prefixed with input, toggle or slider.
            string at = "  " + (path == "" ? go.name : path) + ": ";
            foreach (Component c in Components(go))
            {
                if (c is Text t)
                    o.AppendLine(at + Text(t.text));
                else if (c is InputField input)
                    o.AppendLine(at + "input " + Text(input.text));
                else if (c is Toggle toggle)
                    o.AppendLine(at + "toggle " + (toggle.isOn ? "on" : "off"));
                else if (c is Slider slider)
                    o.AppendLine(at + "slider " + Text(slider.value) + " of " + Text(slider.minValue) + ".." + Text(slider.maxValue));
            }
        }

        // ---- contacts ------------------------------------------------------------------------------------------------

        /// <summary>A physics contact: OnTriggerEnter (or OnTriggerExit to leave) with the other's collider, or
        /// OnCollisionEnter with a Collision from the other at a relative speed (m/s), on the object's scripts.</summary>
        static void Contact(string kind, GameObject go, GameObject other, float speed, StringBuilder o)
        {
            // Trigger and leave pass the other object's Collider, taken from that object or else
            // from a child, inactive children included.
            if (kind != "collide")
            {
                Collider collider = other.GetComponent<Collider>() ?? other.GetComponentInChildren<Collider>(true);
                if (collider == null)
                    throw new CommandError(other.name + " has no Collider");
                EngineHost.SendContact(go, kind == "trigger" ? "OnTriggerEnter" : "OnTriggerExit", collider);
                o.AppendLine(kind + " " + go.name + (kind == "trigger" ? " entered by " : " left by ") + collider.name);
            }
            else
            {
                // The speed becomes the x component of the Collision's relative velocity, and y
                // and z stay 0.
                EngineHost.SendContact(go, "OnCollisionEnter", new Collision(other, new Vector3(speed, 0f, 0f)));
                o.AppendLine("collide " + go.name + " with " + other.name + (speed != 0f ? " at " + Text(speed) + " m/s" : ""));
            }
            // The note reports only the object's state; SendContact has been called either way.
            if (!go.activeInHierarchy)
                o.AppendLine("(" + go.name + " is inactive: no message sent)");
            // One frame runs so the contact's effects show before the next command.
            EngineHost.RunFrame(Step);
        }
    }
}
