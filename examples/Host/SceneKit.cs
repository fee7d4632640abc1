using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Small helpers for the scene builders: objects, children, and a component's empty UI fields.
public static class SceneKit
{
    public static GameObject Make(string name, GameObject parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) { go.transform.SetParent(parent.transform, false); }
        if (tag != null) { go.tag = tag; }
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component => Make(name, parent).AddComponent<T>();

    public static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Button Button(string name, GameObject parent, Action onClick)
    {
        Button button = Add<Button>(name, parent);
        if (onClick != null) { button.onClick.AddListener(() => onClick()); }
        return button;
    }

    // Gives every empty public Text, Image, Button, InputField, SpriteRenderer, SpriteMask and GameObject
    // field of the component a new child object named after the field, as the scene file would have
    // wired it (under parent when given); an empty array of components becomes an empty array.
    public static T Fill<T>(T component, GameObject parent = null) where T : Component
    {
        GameObject owner = parent ?? component.gameObject;
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = field.GetValue(component);
            if (value is UnityEngine.Object o && o != null) { continue; }
            GameObject child = null;
            if (field.FieldType == typeof(GameObject)) { child = Make(field.Name, owner); field.SetValue(component, child); }
            else if (field.FieldType == typeof(Text) || field.FieldType == typeof(Image) || field.FieldType == typeof(Button)
                || field.FieldType == typeof(InputField) || field.FieldType == typeof(SpriteRenderer) || field.FieldType == typeof(SpriteMask))
            {
                child = Make(field.Name, owner);
                field.SetValue(component, child.AddComponent(field.FieldType));
            }
            else if (field.FieldType.IsArray && value == null && typeof(Component).IsAssignableFrom(field.FieldType.GetElementType()))
            {
                field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
            }
        }
        return component;
    }
}
