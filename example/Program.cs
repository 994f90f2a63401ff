// The start: does Unity's part for the menu scene and no more. It builds the scene, runs frames at
// 60 a second and takes the clicks a player would make, one a line: "<object> <member> [value...]"
// calls that public method, or sets that public field or property, on a component of the named
// GameObject or on the GameObject itself. After each line it runs two seconds of frames and prints
// the shown screen with its active Texts; the stand-ins print what they are asked as it happens.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

GameObject scene = MenuScene.Build();
Engine.Run(2f);
Show(scene.transform);
for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null;)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length < 2) continue;
    Console.WriteLine("> " + line);
    try
    {
        Click(MenuScene.Objects[words[0]], words[1], words.Skip(2).ToArray());
    }
    catch (Exception e)
    {
        Console.WriteLine("  " + e.GetType().Name + ": " + e.Message);
    }
    Engine.Run(2f);
    Show(scene.transform);
}

static void Click(GameObject target, string member, string[] values)
{
    foreach (object o in target.GetComponents<Component>().Append<object>(target))
    {
        MethodInfo method = o.GetType().GetMethods().FirstOrDefault(m => m.Name == member && m.GetParameters().Length == values.Length);
        if (method != null)
        {
            object[] args = method.GetParameters().Select((p, i) => Parse(values[i], p.ParameterType)).ToArray();
            method.Invoke(o, BindingFlags.DoNotWrapExceptions, null, args, null);
            return;
        }
        FieldInfo field = o.GetType().GetField(member);
        if (field != null && values.Length == 1)
        {
            field.SetValue(o, Parse(values[0], field.FieldType));
            return;
        }
        PropertyInfo property = o.GetType().GetProperty(member);
        if (property != null && property.CanWrite && values.Length == 1)
        {
            property.SetValue(o, Parse(values[0], property.PropertyType));
            return;
        }
    }
    Console.WriteLine("  no public " + member + " on " + target.name + " for " + values.Length + " value(s)");
}

static object Parse(string value, Type type)
{
    return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
}

static void Show(Transform transform)
{
    CanvasGroup screen = transform.GetComponent<CanvasGroup>();
    if (!transform.gameObject.activeSelf || (screen && screen.alpha == 0f)) return;
    if (screen) Console.WriteLine("[" + transform.gameObject.name + "]");
    Text text = transform.GetComponent<Text>();
    if (text) Console.WriteLine("  " + transform.gameObject.name + ": " + text.text);
    for (int i = 0; i < transform.childCount; i++) Show(transform.GetChild(i));
}
