using System;
using ApplicationDoc;
using BDJApplicationDOMCore;

namespace Example
{
    /// <summary>
    /// Loads a template and its localization, adds the contents to a working copy, sorts it and
    /// prints the output copy in NAMESPACE.
    /// Usage: Example.exe TEMPLATE LOCALIZATION NAMESPACE CONTENTID...
    /// </summary>
    internal class Program
    {
        private static int Main(string[] args)
        {
            uint unTemplateID = CXMLloader.LoadTemplateFile(args[0]);
            if (unTemplateID == uint.MaxValue)
            {
                Console.Error.WriteLine("Cannot load template file: " + args[0]);
                return (1);
            }
            AppDocument hTemplate;
            CDOMManager.GetDOMByID(unTemplateID, out hTemplate);
            hTemplate.LoadLocalizationFile(args[1]);

            var parser = new CXMLparser();
            uint unPresentID;
            parser.DuplicationDOM(unTemplateID, out unPresentID);
            for (int i = 3; i < args.Length; i++)
            {
                parser.ParsingDOM.AddNavElem(NavElemTagName.contentInfo, args[i]);
            }
            parser.SortingNavigationInfo();

            uint unOutputID;
            parser.DuplicationOutputDOM(unPresentID, args[2], out unOutputID);
            parser.ParsingDOM.GetDOMTree().Save(Console.Out);
            Console.WriteLine();
            return (0);
        }
    }
}
