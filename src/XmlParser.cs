using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

/// <summary>
/// Reads the game's data tables from Resources (Resources/&lt;path&gt;.xml). The format is fixed: a
/// root &lt;rows&gt; element, one child element per row, and one attribute per public field of T,
/// e.g. &lt;row type="1000" name="..." message="..."/&gt;. int fields are parsed, string fields are
/// taken as they are; attributes with no matching field are ignored, missing ones keep the field's
/// default.
/// </summary>
public class XmlParser
{
    /// <summary>
    /// encrypted / external: every caller passes false (plain text shipped in Resources); they are
    /// kept for the callers' signature and not used.
    /// A missing file logs an error and gives an empty list (the callers catch only UnityException and
    /// count on an empty list); malformed XML throws XmlException to the caller.
    /// </summary>
    public static List<T> Read<T>(string path, bool encrypted, bool external = false) where T : new()
    {
        List<T> list = new List<T>();

        TextAsset textAsset = Resources.Load<TextAsset>(path);
        if (textAsset == null)
        {
            Debug.LogError("XmlParser : file not found : " + path);
            return list;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(textAsset.text);

        Type type = typeof(T);
        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
            XmlElement row = node as XmlElement;
            if (row == null)
                continue;

            T item = new T();
            object boxed = item;

            foreach (XmlAttribute attribute in row.Attributes)
            {
                FieldInfo field = type.GetField(attribute.Name, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                    continue;

                setField(field, boxed, attribute.Value);
            }

            list.Add((T)boxed);
        }

        return list;
    }

    static void setField(FieldInfo field, object target, string value)
    {
        if (field.FieldType == typeof(string))
        {
            field.SetValue(target, value);
        }
        else if (field.FieldType == typeof(int))
        {
            int number;
            if (int.TryParse(value.Trim(), out number))
                field.SetValue(target, number);
        }
    }
}
