/*
 * Keeps one process-wide table from numeric IDs to documents. AddDOM hands back the existing key
 * when the instance is already stored. Otherwise it files the document under NEW_DOM_ID and
 * advances that counter, so keys are not reused after RemoveDOM. Setting NEW_DOM_ID to a key still
 * in the table makes the next AddDOM throw from Dictionary.Add.
 */
using System;
using System.Collections.Generic;
using ApplicationDoc;

namespace BDJApplicationDOMCore
{
    public static class CDOMManager
    {
        public static Dictionary<uint, AppDocument> xmlContainer = new Dictionary<uint, AppDocument>();

        private static uint unNextUsedID = 0;
        public static uint NEW_DOM_ID
        {
            get { return unNextUsedID; }
            set { unNextUsedID = value; }
        }

        public static bool AddDOM(AppDocument hDOMInstance, out uint unDOMSpecifiedID)
        {
            foreach (KeyValuePair<uint, AppDocument> keyValue in xmlContainer)
            {
                if (keyValue.Value == hDOMInstance)
                {
                    unDOMSpecifiedID = keyValue.Key;

                    return (true);
                }
            }

            xmlContainer.Add(CDOMManager.NEW_DOM_ID, hDOMInstance);
            // Post-increment returns the key just used and then moves the counter on: the first
            // add gets 0, the next gets 1.
            unDOMSpecifiedID = CDOMManager.NEW_DOM_ID++;
            return (true);
        }

        public static bool RemoveDOM(uint unDOMID)
        {
            return (xmlContainer.Remove(unDOMID));
        }

        /// <summary>
        /// An unknown ID returns false with a null document.
        /// </summary>
        public static bool GetDOMByID(uint unDOMQueryID, out AppDocument hDOMInstance) {
            return (xmlContainer.TryGetValue(unDOMQueryID, out hDOMInstance));
        }

        /// <summary>
        /// Yields the first matching template's registry key; a miss yields uint.MaxValue.
        /// </summary>
        public static bool GetDOMIDByPath(string strTemplatePath, out uint unDOMSpecifiedID)
        {
            foreach (KeyValuePair<uint, AppDocument> keyValue in xmlContainer)
            {
                if (keyValue.Value is CTemplateDOM)
                {
                    CTemplateDOM tempDOM = (CTemplateDOM)(keyValue.Value);
                    // String.Equals here is ordinal and case-sensitive.
                    if (tempDOM.TemplatePath.Equals(strTemplatePath))
                    {
                        unDOMSpecifiedID = keyValue.Key;
                        return (true);
                    }
                }
            }

            unDOMSpecifiedID = uint.MaxValue;
            return (false);
        }
    }
}
