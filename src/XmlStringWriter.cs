/*
 * Saves an XmlDocument into an indented string. It uses StringDecoder texts as the indent and
 * newline characters and replaces every newline in the output with the newline text.
 */
using System.Text;
using System.Xml;

internal static class XmlStringWriter
{
    public static string ToXmlString(XmlDocument doc)
    {
        var sb = new StringBuilder();
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.IndentChars = StringDecoder.Decode(49301445);
        settings.NewLineChars = StringDecoder.Decode(49301452);
        settings.NewLineHandling = NewLineHandling.Replace;

        using (XmlWriter writer = XmlWriter.Create(sb, settings))
            doc.Save(writer);

        return sb.ToString();
    }
}
