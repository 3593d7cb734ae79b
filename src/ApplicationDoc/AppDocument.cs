using System.Xml;
using Loader;

namespace ApplicationDoc
{
    /// <summary>
    /// Base of the application documents: holds the DOM tree and the localization database.
    /// </summary>
    public class AppDocument
    {
        #region Protected data

        // Prefix that CPresentationDOM.InitDocument maps to the document's namespace.
        protected static string s_NameSpace = "ns";

        // Null until a file is loaded or InitDocument runs.
        protected XmlDocument m_DOMTree;
        protected XmlDocument m_LocalizationDOMTree;
        protected XmlNamespaceManager m_nsmgr;

        #endregion

        #region Construction and Initialization Logic

        public AppDocument()
        {
        }

        /// <summary>
        /// A copy constructor: the copy gets its own deep copy of the source tree and carries the
        /// source's localization tree.
        /// </summary>
        /// <param name="srcDOM">Source document object.</param>
        /// <param name="strNameSpace">New namespace of the elements that were in the namespace of
        /// the source's root element; null keeps the source's namespaces.</param>
        public AppDocument(AppDocument srcDOM, string strNameSpace)
        {
            m_LocalizationDOMTree = srcDOM.m_LocalizationDOMTree;
            if (srcDOM.m_DOMTree == null)
                return;

            if (strNameSpace == null)
            {
                m_DOMTree = (XmlDocument)srcDOM.m_DOMTree.CloneNode(true);
            }
            else
            {
                m_DOMTree = new XmlDocument();
                string strOldNameSpace = srcDOM.m_DOMTree.DocumentElement.NamespaceURI;
                foreach (XmlNode node in srcDOM.m_DOMTree.ChildNodes)
                {
                    m_DOMTree.AppendChild(_CopyNode(node, strOldNameSpace, strNameSpace));
                }
            }
        }

        /// <summary>
        /// Copies a source node into this tree, moving the elements of strOldNameSpace into
        /// strNewNameSpace. Declarations of the old namespace are dropped, since the copy's
        /// elements declare the new one.
        /// </summary>
        private XmlNode _CopyNode(XmlNode srcNode, string strOldNameSpace, string strNewNameSpace)
        {
            if (srcNode.NodeType != XmlNodeType.Element)
                return (m_DOMTree.ImportNode(srcNode, true));

            string strElemNameSpace = srcNode.NamespaceURI == strOldNameSpace ? strNewNameSpace : srcNode.NamespaceURI;
            XmlElement newnode = m_DOMTree.CreateElement(srcNode.Prefix, srcNode.LocalName, strElemNameSpace);
            foreach (XmlAttribute attribute in srcNode.Attributes)
            {
                if (attribute.NamespaceURI != "http://www.w3.org/2000/xmlns/" || attribute.Value != strOldNameSpace)
                    newnode.Attributes.Append((XmlAttribute)m_DOMTree.ImportNode(attribute, true));
            }
            foreach (XmlNode childnode in srcNode.ChildNodes)
            {
                newnode.AppendChild(_CopyNode(childnode, strOldNameSpace, strNewNameSpace));
            }
            return (newnode);
        }

        /// <summary>
        /// Loads the document from an xml file. A missing or ill-formed file throws.
        /// </summary>
        /// <param name="strXmlFilePath">Xml document file path.</param>
        public void LoadXMLFile(string strXmlFilePath)
        {
            m_DOMTree = CXMLFileLoader.LoadXMLDocument(strXmlFilePath);
        }

        /// <summary>
        /// Loads the localization database (localizedDatabase with monthLoc and dayLoc children
        /// carrying REPNAME). Copies made afterwards carry it.
        /// </summary>
        /// <param name="strXmlFilePath">Localization file path.</param>
        public void LoadLocalizationFile(string strXmlFilePath)
        {
            m_LocalizationDOMTree = CXMLFileLoader.LoadXMLDocument(strXmlFilePath);
        }

        /// <summary>
        /// Creates a new document with an xml declaration and one root element.
        /// </summary>
        /// <param name="strNameSpace">Namespace of the root element.</param>
        /// <returns>Return "true" when creation is successful, otherwire "false".</returns>
        public bool InitDocument(string strNameSpace)
        {
            m_DOMTree = new XmlDocument();
            m_DOMTree.AppendChild(m_DOMTree.CreateXmlDeclaration("1.0", "utf-8", null));
            m_DOMTree.AppendChild(m_DOMTree.CreateElement(TagDefine.TagNode.presentation.ToString(), strNameSpace));
            return (true);
        }

        #endregion

        #region Node manipulation

        public XmlDocument GetDOMTree()
        {
            return (m_DOMTree);
        }

        /// <summary>
        /// Creates an element in the namespace of the document's root element.
        /// </summary>
        public XmlElement CreateXmlElement(string strTagName)
        {
            return (m_DOMTree.CreateElement(strTagName, m_DOMTree.DocumentElement.NamespaceURI));
        }

        /// <summary>
        /// Creates an attribute with no namespace holding the value.
        /// </summary>
        public XmlAttribute CreateXmlAttribute(string strAttName, string rvalue)
        {
            XmlAttribute attribute = m_DOMTree.CreateAttribute(strAttName);
            attribute.Value = rvalue;
            return (attribute);
        }

        public void AddChildNode(XmlNode parentnode, XmlNode childnode)
        {
            parentnode.AppendChild(childnode);
        }

        #endregion
    }
}
