/*
 * Keeps one current presentation DOM and its CDOMManager ID, and makes copies of registered DOMs.
 * DuplicationDOM builds the current DOM from a template DOM only while none is current.
 * DuplicationPresentDOM and DuplicationOutputDOM always copy a registered CPresentationDOM,
 * register the copy and make it current. ResetNavigationInfoByDOMID switches to another registered
 * DOM and resets its navigation nodes. SortingNavigationInfo acts on whichever DOM is current at
 * the time.
 */
using ApplicationDoc;
using Loader;
using System.Windows;

namespace BDJApplicationDOMCore
{
    public class CXMLparser
    {
        /// <summary>
        /// uint.MaxValue means no DOM is current; AddDOM writes the real ID into this field through
        /// its out argument.
        /// </summary>
        private uint m_unCurParseDOMID = uint.MaxValue;

        private CPresentationDOM m_hParsingDOM = null;
        public uint ParseDOMID
        {
            get{ return m_unCurParseDOMID;}

            set{m_unCurParseDOMID = value;}
        }

        public CPresentationDOM ParsingDOM
        {
            get { return m_hParsingDOM; }

            set {m_hParsingDOM = value;}
        }

        public CXMLparser() { }

        public bool DuplicationDOM(uint unSourceDOMID, out uint unDestinationDOMID)
        {
            if (null == ParsingDOM)
            {
                AppDocument hDocument = null;
                CDOMManager.GetDOMByID(unSourceDOMID, out hDocument);
                // The cast needs the source ID to name a CTemplateDOM; a DOM of another registered
                // type makes it throw InvalidCastException.
                ParsingDOM = new CPresentationDOM((CTemplateDOM)hDocument);
                CDOMManager.AddDOM(ParsingDOM, out m_unCurParseDOMID);
                ParsingDOM.HandleID = m_unCurParseDOMID;
            }
            // Once a DOM is current, the source ID is ignored: a second call with a different
            // source still returns the first copy's ID.
            unDestinationDOMID = ParseDOMID;
            return true;
        }

        public bool DuplicationPresentDOM(uint unSrcPresentDOMID, out uint unDestinationDOMID, string strNameSpace)
        {
            bool bRetVal = false;
            AppDocument hDocument = null;
            CDOMManager.GetDOMByID(unSrcPresentDOMID, out hDocument);
            if (null == hDocument)
            {
                unDestinationDOMID = uint.MaxValue;
                return bRetVal;
            }
            // Replaces the current DOM; the previous one is not removed from CDOMManager here.
            ParsingDOM = new CPresentationDOM(hDocument as CPresentationDOM,strNameSpace);
            if (null != ParsingDOM)
            {
                CDOMManager.AddDOM(ParsingDOM, out m_unCurParseDOMID);
                ParsingDOM.HandleID = m_unCurParseDOMID;
                bRetVal = true;
            }
            unDestinationDOMID = ParseDOMID;
            return bRetVal;
        }

        public bool DuplicationOutputDOM(uint unSrcPresentDOMID, string strNameSpace, out uint unDestinationDOMID)
        {
            bool bRetVal = false;
            AppDocument hDocument = null;
            CDOMManager.GetDOMByID(unSrcPresentDOMID, out hDocument);
            if (null == hDocument)
            {
                unDestinationDOMID = uint.MaxValue;
                return bRetVal;
            }
            // Same steps as DuplicationPresentDOM, but this uses the constructor overload that
            // takes an extra false argument.
            ParsingDOM = new CPresentationDOM(hDocument as CPresentationDOM,false,strNameSpace);
            if (null != ParsingDOM)
            {
                CDOMManager.AddDOM(ParsingDOM, out m_unCurParseDOMID);
                ParsingDOM.HandleID = m_unCurParseDOMID;
                bRetVal = true;
            }
            unDestinationDOMID = ParseDOMID;
            return bRetVal;
        }

        public bool ResetNavigationInfoByDOMID(uint unResetPresentationDOMID)
        {
            bool bRetVal = false;
            if (unResetPresentationDOMID != uint.MaxValue)
            {        
                // If the DOM is already current, the method returns true without calling
                // ResetNavigationInfoChildNodes.
                if (unResetPresentationDOMID!= m_unCurParseDOMID)
                {
                    AppDocument hDocument = null;
                    CDOMManager.GetDOMByID(unResetPresentationDOMID, out hDocument);
                    // An unregistered ID leaves the current DOM and ID unchanged and returns
                    // false.
                    if (null == hDocument)
                    {
                        return bRetVal;
                    }
                    m_unCurParseDOMID = unResetPresentationDOMID;
                    m_hParsingDOM = hDocument as CPresentationDOM;
                    bRetVal = m_hParsingDOM.ResetNavigationInfoChildNodes();
                }
                else
                    bRetVal = true;
            }
            return bRetVal;
        }

        public bool SortingNavigationInfo()
        {
            // Needs a current DOM set by a duplication or reset call; while m_hParsingDOM is null
            // this throws NullReferenceException.
            return m_hParsingDOM.SortAllNavigationNodes();
        }
    }
}
