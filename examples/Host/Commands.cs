using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The host's commands: wait, call, click, type, get and screen (see the README).
public static class Commands
{
    public static void Execute(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                case "": case "#": break;
                case "wait": EngineLoop.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
                case "call": Call(rest); break;
                case "click": Click(rest); break;
                case "type": Type(rest); break;
                case "get": output.WriteLine(Get(rest)); break;
                case "screen": Screen(output); break;
                default: output.WriteLine("Unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            output.WriteLine("Command failed: " + (e.InnerException ?? e).Message);
        }
    }

    // call [PATH] Type.Method [arg]: the first word that names a type and a member splits the line.
    static void Call(string rest)
    {
        string[] words = rest.Split(' ');
        int at = Array.FindIndex(words, w => w.Split('.').Length == 2 && FindType(w.Split('.')[0]) != null);
        if (at < 0) { throw new Exception("no Type.Method in: " + rest); }
        string path = at > 0 ? string.Join(" ", words.Take(at)) : null;
        string arg = at < words.Length - 1 ? string.Join(" ", words.Skip(at + 1)) : null;
        string[] typeAndMethod = words[at].Split('.');
        System.Type type = FindType(typeAndMethod[0]);
        MethodInfo[] methods = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy)
            .Where(m => m.Name == typeAndMethod[1]).ToArray();
        MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1)) ?? methods.FirstOrDefault()
            ?? throw new Exception("no method " + words[at]);
        object target = method.IsStatic ? null : Target(type, path);
        object[] args = method.GetParameters().Select(p => arg == null ? null : Convert(arg, p.ParameterType)).ToArray();
        EngineLoop.Do(() =>
        {
            object result = method.Invoke(target, args);
            if (result is IEnumerator routine && target is MonoBehaviour behaviour) { behaviour.StartCoroutine(routine); }
        });
    }

    static void Click(string path)
    {
        Button button = Find(path).GetComponent<Button>() ?? throw new Exception("no Button at " + path);
        if (button.interactable) { EngineLoop.Do(() => button.onClick.Invoke()); }
        else { Console.WriteLine("Button " + path + " is not interactable."); }
    }

    static void Type(string rest)
    {
        // The path is the longest start of the line that names an object with an InputField.
        string[] words = rest.Split(' ');
        for (int n = words.Length; n > 0; n--)
        {
            InputField field = GameObject.Find(string.Join(" ", words.Take(n)))?.GetComponent<InputField>();
            if (field != null)
            {
                EngineLoop.Do(() => field.text = string.Join(" ", words.Skip(n)));
                return;
            }
        }
        throw new Exception("no InputField in: " + rest);
    }

    // get Type.member[.member]: a static member, or one of the active component of that type.
    public static string Get(string rest)
    {
        string[] names = rest.Split('.');
        System.Type type = FindType(names[0]) ?? throw new Exception("no type " + names[0]);
        object value = null;
        bool isStatic = Member(type, names[1], null, out value, BindingFlags.Static);
        if (!isStatic) { Member(type, names[1], Target(type, null), out value, BindingFlags.Instance); }
        for (int i = 2; i < names.Length && value != null; i++) { Member(value.GetType(), names[i], value, out value, BindingFlags.Instance | BindingFlags.Static); }
        return rest + " = " + Show(value);
    }

    static bool Member(System.Type type, string name, object target, out object value, BindingFlags kind)
    {
        BindingFlags flags = kind | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        FieldInfo field = type.GetField(name, flags);
        if (field != null) { value = field.GetValue(target); return true; }
        PropertyInfo property = type.GetProperty(name, flags);
        if (property != null) { value = property.GetValue(target); return true; }
        MethodInfo method = type.GetMethod(name, flags, System.Type.EmptyTypes);
        if (method != null) { value = method.Invoke(target, null); return true; }
        value = null;
        return false;
    }

    static string Show(object value)
    {
        if (value == null || (value is UnityEngine.Object o && o == null)) { return "null"; }
        if (value is string s) { return s; }
        if (value is IEnumerable list) { return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]"; }
        if (value is UnityEngine.Object obj) { return obj.name; }
        return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    static void Screen(TextWriter output)
    {
        foreach (GameObject go in EngineLoop.Objects.Where(g => g.activeInHierarchy))
        {
            string line = PathOf(go.transform);
            Text text = go.GetComponent<Text>();
            if (text != null) { line += " text=\"" + text.text + "\""; }
            InputField input = go.GetComponent<InputField>();
            if (input != null) { line += " input=\"" + input.text + "\""; }
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null) { line += " sprite=" + image.sprite.name; }
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.sprite != null) { line += " sprite=" + sprite.sprite.name; }
            Button button = go.GetComponent<Button>();
            if (button != null) { line += button.interactable ? " [button]" : " [button off]"; }
            output.WriteLine(line);
        }
        foreach (string label in GUI.labels) { output.WriteLine("GUI label: " + label); }
    }

    public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    static GameObject Find(string path) => GameObject.Find(path) ?? throw new Exception("nothing at " + path);

    static object Target(System.Type type, string path)
    {
        if (path != null) { return Find(path).GetComponent(type) ?? throw new Exception("no " + type.Name + " at " + path); }
        return EngineLoop.Objects.Where(g => g.activeInHierarchy).Select(g => (object)g.GetComponent(type)).FirstOrDefault(c => c != null && !(c is UnityEngine.Object o && o == null))
            ?? throw new Exception("no active " + type.Name);
    }

    // The game's own types first, then the engine's, then any other.
    public static System.Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies()
        .OrderBy(a => a.GetName().Name == "Game" ? 0 : a.GetName().Name == "UnityEngine" ? 1 : 2)
        .Select(a => a.GetTypes().FirstOrDefault(t => t.Name == name && t.IsPublic)).FirstOrDefault(t => t != null);

    static object Convert(string text, System.Type type)
    {
        if (type == typeof(string)) { return text; }
        if (type == typeof(bool)) { return bool.Parse(text); }
        if (type.IsPrimitive) { return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture); }
        return null;
    }
}
