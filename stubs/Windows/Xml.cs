// Stand-in for Windows.Data.Xml.Dom over System.Xml: load a document, select nodes by XPath (with the
// namespace prefixes given in a PropertySet), read their text. Only the members the mail library calls.
using System;
using System.Xml;
using Windows.Foundation;

namespace Windows.Data.Xml.Dom
{
    public interface IXmlNodeSelector { IXmlNode SelectSingleNode(string xpath); }
    public interface IXmlNodeSerializer { string InnerText { get; } }
    public interface IXmlNode : IXmlNodeSelector, IXmlNodeSerializer { }

    public sealed class XmlDocument
    {
        private readonly System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        public void LoadXml(string xml) { document.LoadXml(xml); }
        public XmlElement DocumentElement { get { return XmlElement.Wrap(document.DocumentElement); } }
    }

    public sealed class XmlElement : IXmlNode
    {
        private readonly XmlNode node;
        private XmlElement(XmlNode node) { this.node = node; }
        internal static XmlElement Wrap(XmlNode node) { return node == null ? null : new XmlElement(node); }

        public string InnerText { get { return node.InnerText; } }
        public IXmlNode SelectSingleNode(string xpath) { return Wrap(node.SelectSingleNode(xpath)); }

        public IXmlNode SelectSingleNodeNS(string xpath, object namespaces)
        {
            var manager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            foreach (var pair in (PropertySet)namespaces)
                manager.AddNamespace(pair.Key, (string)pair.Value);
            return Wrap(node.SelectSingleNode(xpath, manager));
        }
    }
}
