using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// XML through XmlSerializer, for the segment files, the balance file and the save files.
/// </summary>
public static class MainSerializator
{
    public static T Deserialize<T>(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(xml))
        {
            return (T)serializer.Deserialize(reader);
        }
    }

    /// <summary>
    /// The text has no XML declaration, so it reads back the same whatever encoding it is stored in.
    /// </summary>
    public static string Serialize<T>(T data)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.OmitXmlDeclaration = true;
        using (StringWriter writer = new StringWriter())
        {
            using (XmlWriter xml = XmlWriter.Create(writer, settings))
            {
                serializer.Serialize(xml, data);
            }
            return writer.ToString();
        }
    }
}
