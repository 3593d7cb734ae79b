using ApplicationDoc;

namespace BDJApplicationDOMCore
{
    /// <summary>
    /// Template document. AddDOM never sets HandleID; GetDOMIDByPath returns the registry key.
    /// </summary>
    public class CTemplateDOM : AppDocument
    {
        private string m_strTemplatePath;
        private uint m_unHandleID;

        public string TemplatePath
        {
            get { return m_strTemplatePath; }
            set { m_strTemplatePath = value; }
        }
        public uint HandleID
        {
            get { return m_unHandleID; }
            set { m_unHandleID = value; }
        }
    }
}
