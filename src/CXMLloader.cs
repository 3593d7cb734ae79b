/*
 * Loads a template XML file into a CTemplateDOM and registers it with CDOMManager, keyed by its
 * path. Both methods first ask CDOMManager for an ID already registered under the path and return
 * early if one is found. Otherwise they parse the file, record the path, register the DOM and
 * store the returned ID on the DOM itself.
 */
using System;
using Loader;
using ApplicationDoc;

namespace BDJApplicationDOMCore
{
    public class CXMLloader
    {
        public static bool IsXMLTemplatePath(string strXMLTemplatePath)
        {
            CTemplateDOM pDOMInfo = new CTemplateDOM();

            try
            {
                uint unDOMID = uint.MaxValue;
                if (CDOMManager.GetDOMIDByPath(strXMLTemplatePath, out unDOMID))
                    return true;

                // Any exception while loading or registering makes the method return false, so
                // true means the path already had an ID or has just been given one.
                pDOMInfo.LoadXMLFile(strXMLTemplatePath);
                pDOMInfo.TemplatePath = strXMLTemplatePath;
                CDOMManager.AddDOM(pDOMInfo, out unDOMID);
                pDOMInfo.HandleID = unDOMID;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static uint LoadTemplateFile(string strTemplateFilePath)
        {
            uint unTemplateFileID = uint.MaxValue;

            if (true == CDOMManager.GetDOMIDByPath(strTemplateFilePath, out unTemplateFileID))
            {
                return unTemplateFileID;
            }
            CTemplateDOM pDOMInfo = new CTemplateDOM();

            try
            {
                pDOMInfo.LoadXMLFile(strTemplateFilePath);
                pDOMInfo.TemplatePath = strTemplateFilePath;
                CDOMManager.AddDOM(pDOMInfo, out unTemplateFileID);
                pDOMInfo.HandleID = unTemplateFileID;
            }
            catch (Exception)
            {
                // uint.MaxValue is the failure value here, the same value CXMLparser uses to mean
                // "no DOM".
                return uint.MaxValue;
            }
            return unTemplateFileID;
        }
    }
}
