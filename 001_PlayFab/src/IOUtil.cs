using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// XML reading and writing for definitions in Resources and for saved data.
/// </summary>
public static class IOUtil
{
    /// <summary>
    /// Reads a text asset from Resources and deserialises it; returns null when the asset is
    /// missing or does not parse.
    /// </summary>
    public static T DeserializeFromTextResource<T>(string resourcePath) where T : class
    {
        TextAsset asset = Resources.Load(resourcePath) as TextAsset;
        return asset != null ? DeserializeFromString<T>(asset.text) : null;
    }

    public static string SerializeToString<T>(T obj)
    {
        var names = new XmlSerializerNamespaces();
        names.Add(string.Empty, string.Empty);
        using (var text = new StringWriter())
        {
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj, names);
            }
            return text.ToString();
        }
    }

    /// <summary>
    /// Returns null for empty text, and logs and returns null for text that does not parse.
    /// </summary>
    public static T DeserializeFromString<T>(string xml) where T : class
    {
        if (string.IsNullOrEmpty(xml)) return null;
        try
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(string.Format("Could not read {0}: {1}", typeof(T).Name, ex.Message));
            return null;
        }
    }
}
