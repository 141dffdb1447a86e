using System;
using System.Linq;
using System.Xml;

namespace Library
{
    /// <summary>
    /// Reads values from an XML document given as text.
    /// </summary>
    public partial class XMLHelper
    {
        private readonly XmlDocument document = new XmlDocument();

        public XMLHelper(string xml)
        {
            document.LoadXml(xml);
        }

        /// <summary>
        /// Takes a generated document to hand out as text: removeDeclaration drops the
        /// &lt;?xml ...?&gt; line; forSign keeps no insignificant white space, so the text is what
        /// the signature is computed over.
        /// </summary>
        public XMLHelper(string xml, bool removeDeclaration, bool forSign)
        {
            document.PreserveWhitespace = !forSign;
            document.LoadXml(xml);
            if (removeDeclaration && document.FirstChild is XmlDeclaration)
                document.RemoveChild(document.FirstChild);
        }

        /// <summary>The document as text.</summary>
        public string Text
        {
            get { return document.OuterXml; }
        }

        /// <summary>
        /// Text of the first element found by path. The path is one or more element names
        /// separated by '|': the first name is searched anywhere in the document and each next
        /// name among the children of the element before it, so "NBan|MST" is the seller's tax
        /// code and "|SHDon" or "SHDon" is the first SHDon anywhere. Names are compared without
        /// namespace prefix. When nothing is found the result is "", or an exception when
        /// throwIfMissing is true.
        /// </summary>
        public string GetValue(string path, bool throwIfMissing)
        {
            string[] names = (path ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length > 0)
            {
                foreach (XmlElement start in document.GetElementsByTagName("*").OfType<XmlElement>().Where(e => e.LocalName == names[0]))
                {
                    XmlElement current = start;
                    for (int i = 1; i < names.Length && current != null; i++)
                    {
                        current = current.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == names[i]);
                    }
                    if (current != null)
                        return current.InnerText;
                }
            }
            if (throwIfMissing)
                throw new ArgumentException("No element found at '" + path + "'.", "path");
            return string.Empty;
        }
    }
}
