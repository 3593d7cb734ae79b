using System.Xml;

namespace Loader
{
    /// <summary>
    /// Reads XML files from disk for the application documents.
    /// </summary>
    public static class CXMLFileLoader
    {
        /// <summary>
        /// Loads an XML file into a new document. A missing or ill-formed file throws.
        /// </summary>
        /// <param name="strFilePath">Xml document file path.</param>
        /// <returns>The loaded document.</returns>
        public static XmlDocument LoadXMLDocument(string strFilePath)
        {
            XmlDocument hDocument = new XmlDocument();
            hDocument.Load(strFilePath);
            return (hDocument);
        }
    }
}
