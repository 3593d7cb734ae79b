/*
 * Unit tests for the template loader, the process-wide document registry (CDOMManager) and the
 * presentation document built by CXMLparser. Most tests write small XML strings to temporary
 * files, load them as templates and work on the parser's working copy, reading results back
 * through attributes named by TagDefine. Tests run one at a time because IDs registered in one
 * test stay visible to the others. Expected values are hand-computed from the content, day and
 * chapter IDs passed in, so a change to ID or label formats must update them here.
 */
using System;
using System.IO;
using System.Xml;
using ApplicationDoc;
using BDJApplicationDOMCore;
using Xunit;

// CDOMManager is process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BDJApplicationDOMCore.Tests
{
    public class DOMTests
    {
        /// <summary>
        /// The template root sits in urn:template; the copy tests check that the namespace moves
        /// away from it and that the source keeps it.
        /// </summary>
        private const string TemplateXml =
            "<presentation xmlns=\"urn:template\"><navigationInfo ID=\"navigationInfo\"/></presentation>";
        /// <summary>
        /// Supplies Monat and Tag, which the localized tests expect in REPNAME in place of the
        /// default Month and Day words.
        /// </summary>
        private const string LocalizationXml =
            "<localizedDatabase><monthLoc REPNAME=\"Monat\"/><dayLoc REPNAME=\"Tag\"/></localizedDatabase>";
        // 17 characters, then a hex tail.
        private const string ContentID = "20240315ABCDEFGHI0000001f";

        /// <summary>
        /// Path.GetTempFileName creates a new file on each call, so every call returns a distinct
        /// path and loading it registers a fresh template.
        /// </summary>
        private static string WriteFile(string strXml)
        {
            string strPath = Path.GetTempFileName();
            File.WriteAllText(strPath, strXml);
            return strPath;
        }

        /// <summary>
        /// Each call loads the template from a new path, so its ID and working copy are not shared
        /// with earlier tests; bLocalized attaches the localization to the template before copying,
        /// so the working copy carries it.
        /// </summary>
        private static CXMLparser NewParser(bool bLocalized = false)
        {
            uint unTemplateID = CXMLloader.LoadTemplateFile(WriteFile(TemplateXml));
            if (bLocalized)
            {
                AppDocument hTemplate;
                CDOMManager.GetDOMByID(unTemplateID, out hTemplate);
                hTemplate.LoadLocalizationFile(WriteFile(LocalizationXml));
            }
            var parser = new CXMLparser();
            uint unID;
            parser.DuplicationDOM(unTemplateID, out unID);
            return parser;
        }

        /// <summary>
        /// Returns null rather than throwing when the attribute is absent, because of the
        /// null-conditional access.
        /// </summary>
        private static string Att(XmlNode node, TagDefine.TagAttribute att)
        {
            return node.Attributes[att.ToString()]?.Value;
        }

        [Fact]
        public void LoadTemplateFile_LoadsOnceAndFailsOnIllFormedFile()
        {
            // Loading the same path twice must return the same ID, and an ill-formed file must
            // yield uint.MaxValue without throwing.
            string strPath = WriteFile(TemplateXml);
            uint unID = CXMLloader.LoadTemplateFile(strPath);
            Assert.NotEqual(uint.MaxValue, unID);
            Assert.Equal(unID, CXMLloader.LoadTemplateFile(strPath));
            Assert.True(CXMLloader.IsXMLTemplatePath(strPath));

            string strBad = WriteFile("<presentation>");
            Assert.False(CXMLloader.IsXMLTemplatePath(strBad));
            Assert.Equal(uint.MaxValue, CXMLloader.LoadTemplateFile(strBad));
        }

        [Fact]
        public void Registry_AddFindAndRemove()
        {
            uint unOther;
            // An unrelated plain document is registered first, so the registry already holds an
            // entry when the template is added.
            CDOMManager.AddDOM(new AppDocument(), out unOther);
            var template = new CTemplateDOM { TemplatePath = "registry-" + Guid.NewGuid() };
            uint unID, unAgain, unFound;
            CDOMManager.AddDOM(template, out unID);
            // Adding the same object a second time is expected to hand back its existing ID rather
            // than a new one.
            CDOMManager.AddDOM(template, out unAgain);
            Assert.Equal(unID, unAgain);
            Assert.True(CDOMManager.GetDOMIDByPath(template.TemplatePath, out unFound));
            Assert.Equal(unID, unFound);
            Assert.False(CDOMManager.GetDOMIDByPath("missing-" + Guid.NewGuid(), out unFound));
            Assert.Equal(uint.MaxValue, unFound);

            // After removal, the ID must no longer resolve.
            Assert.True(CDOMManager.RemoveDOM(unID));
            AppDocument hDocument;
            Assert.False(CDOMManager.GetDOMByID(unID, out hDocument));
        }

        [Fact]
        public void DuplicationDOM_RegistersOneWorkingCopy()
        {
            uint unTemplateID = CXMLloader.LoadTemplateFile(WriteFile(TemplateXml));
            var parser = new CXMLparser();
            uint unID, unAgain;
            Assert.True(parser.DuplicationDOM(unTemplateID, out unID));
            Assert.Equal(unID, parser.ParsingDOM.HandleID);
            AppDocument hDocument;
            Assert.True(CDOMManager.GetDOMByID(unID, out hDocument));
            Assert.Same(parser.ParsingDOM, hDocument);
            // Duplicating the same template again on this parser is expected to reuse the
            // registered working copy's ID.
            Assert.True(parser.DuplicationDOM(unTemplateID, out unAgain));
            Assert.Equal(unID, unAgain);
        }

        [Fact]
        public void DuplicationPresentDOM_CopiesIntoNewNamespace()
        {
            CXMLparser parser = NewParser(true);
            CPresentationDOM source = parser.ParsingDOM;
            source.AddNavElem(NavElemTagName.contentInfo, ContentID);

            uint unCopyID;
            // The copy is registered under a new ID and becomes the parser's ParsingDOM, while
            // source still refers to the original object.
            Assert.True(parser.DuplicationPresentDOM(source.HandleID, out unCopyID, "urn:new"));
            Assert.NotEqual(source.HandleID, unCopyID);
            CPresentationDOM copy = parser.ParsingDOM;
            Assert.Equal("urn:new", copy.GetDOMTree().DocumentElement.NamespaceURI);
            // An element added before copying must also move into urn:new, not only the root.
            Assert.Equal("urn:new", copy.FindNavNode(NavElemTagName.contentInfo, "Content" + ContentID).NamespaceURI);
            Assert.Contains("xmlns=\"urn:new\"", copy.GetDOMTree().OuterXml);

            // Added to the copy only; the expected "Tag 2025/1/2" shows the localization tree
            // travels with the copy: Tag label, year 2025, month 1, day 2.
            XmlNode node = copy.AddNavElem(NavElemTagName.contentInfo, "20250102ABCDEFGHI00000001");
            Assert.Equal("urn:new", node.NamespaceURI);
            Assert.Equal("Tag 2025/1/2", Att(node, TagDefine.TagAttribute.REPNAME));
            Assert.Null(source.FindNavNode(NavElemTagName.contentInfo, "Content20250102ABCDEFGHI00000001"));
            Assert.Equal("urn:template", source.GetDOMTree().DocumentElement.NamespaceURI);

            // An ID that was never registered fails and reports uint.MaxValue.
            Assert.False(parser.DuplicationPresentDOM(uint.MaxValue - 1, out unCopyID, "urn:new"));
            Assert.Equal(uint.MaxValue, unCopyID);
        }

        [Fact]
        public void DuplicationOutputDOM_IsReadOnly()
        {
            CXMLparser parser = NewParser();
            uint unOutputID;
            // The output copy is expected to have no titles root, so adding a titleInfo yields
            // null and no live page can be read.
            Assert.True(parser.DuplicationOutputDOM(parser.ParseDOMID, "urn:out", out unOutputID));
            Assert.Null(parser.ParsingDOM.TitlesInfoRoot);
            Assert.Null(parser.ParsingDOM.AddNavElem(NavElemTagName.titleInfo, "T1"));
            int nLayer, nPage;
            Assert.False(parser.ParsingDOM.GetLivePage(out nLayer, out nPage));
        }

        [Fact]
        public void AddNavElem_BuildsDateTree()
        {
            CPresentationDOM dom = NewParser().ParsingDOM;
            // The content element hangs under day, month and year elements, each found by walking
            // ParentNode upward.
            XmlNode content = dom.AddNavElem(NavElemTagName.contentInfo, ContentID);
            XmlNode day = content.ParentNode, month = day.ParentNode, year = month.ParentNode;

            Assert.Equal("Content" + ContentID, Att(content, TagDefine.TagAttribute.ID));
            Assert.Equal("Day20240315", Att(day, TagDefine.TagAttribute.ID));
            Assert.Equal("Month202403", Att(month, TagDefine.TagAttribute.ID));
            Assert.Equal("Year2024", Att(year, TagDefine.TagAttribute.ID));
            Assert.Equal("2024", Att(year, TagDefine.TagAttribute.REPNAME));
            Assert.Equal("Month 2024/3", Att(month, TagDefine.TagAttribute.REPNAME));
            Assert.Equal("Day 2024/3/15", Att(day, TagDefine.TagAttribute.REPNAME));
            // 1 March 2024 is a Friday, and DayOfWeek.Friday is 5; TOTALDAY 31 is the length of
            // March.
            Assert.Equal("5", Att(month, TagDefine.TagAttribute.WEEKDAY));
            Assert.Equal("31", Att(month, TagDefine.TagAttribute.TOTALDAY));
            // STARTTIME holds the day's midnight as DateTime ticks, in decimal.
            Assert.Equal(new DateTime(2024, 3, 15).Ticks.ToString(), Att(day, TagDefine.TagAttribute.STARTTIME));
            // Display orders are zero-based: month 3 gives 2 and day 15 gives 14.
            Assert.Equal("2", Att(month, TagDefine.TagAttribute.DISPLAYORDER));
            Assert.Equal("14", Att(day, TagDefine.TagAttribute.DISPLAYORDER));

            // Adding an existing content ID again is expected to raise the hex tail by one, 1f to
            // 20, instead of replacing the node.
            XmlNode bumped = dom.AddNavElem(NavElemTagName.contentInfo, ContentID);
            Assert.Equal("Content20240315ABCDEFGHI00000020", Att(bumped, TagDefine.TagAttribute.ID));
            // A year-level ID passed directly is rejected with null.
            Assert.Null(dom.AddNavElem(NavElemTagName.yearInfo, "202403"));
        }

        [Fact]
        public void AddNavElem_BuildsTitlesChaptersAndResources()
        {
            CPresentationDOM dom = NewParser().ParsingDOM;
            // Chapter 007 is expected at display order 6, one less than its number, under a Title1
            // node beneath TitlesInfoRoot.
            XmlNode chapter = dom.AddNavElem(NavElemTagName.chapterInfo, "Title1Chapter007");
            Assert.Equal("6", Att(chapter, TagDefine.TagAttribute.DISPLAYORDER));
            Assert.Equal("Title1", Att(chapter.ParentNode, TagDefine.TagAttribute.ID));
            Assert.Same(dom.TitlesInfoRoot, chapter.ParentNode.ParentNode);

            // Resources are not merged by ID: two adds of R1 give two children.
            dom.AddNavElem(NavElemTagName.resource, "R1");
            dom.AddNavElem(NavElemTagName.resource, "R1");
            Assert.Equal(2, dom.ResourcesInfoRoot.ChildNodes.Count);
        }

        [Fact]
        public void AddNavElem_UsesLocalizedLabels()
        {
            CPresentationDOM dom = NewParser(true).ParsingDOM;
            // A day added directly still creates its month, whose label also comes from the
            // localization.
            XmlNode day = dom.AddNavElem(NavElemTagName.dayInfo, "20240315");
            Assert.Equal("Tag 2024/3/15", Att(day, TagDefine.TagAttribute.REPNAME));
            Assert.Equal("Monat 2024/3", Att(day.ParentNode, TagDefine.TagAttribute.REPNAME));
        }

        [Fact]
        public void FindNavNode_FindsByID()
        {
            CPresentationDOM dom = NewParser().ParsingDOM;
            XmlNode content = dom.AddNavElem(NavElemTagName.contentInfo, ContentID);
            // The lookup must return the very node that was added, and null for an unknown ID.
            Assert.Same(content, dom.FindNavNode(NavElemTagName.contentInfo, "Content" + ContentID));
            Assert.Null(dom.FindNavNode(NavElemTagName.contentInfo, "Content-missing"));
        }

        [Fact]
        public void SortingNavigationInfo_OrdersAndTotals()
        {
            CXMLparser parser = NewParser();
            CPresentationDOM dom = parser.ParsingDOM;
            // Added out of order so that sorting has to move the 01 content ahead of the 02
            // content.
            XmlNode late = dom.AddNavElem(NavElemTagName.contentInfo, "20240315ABCDEFGHI00000002");
            XmlNode early = dom.AddNavElem(NavElemTagName.contentInfo, "20240315ABCDEFGHI00000001");
            dom.SetNavElemAttribute(late, "FRAMES", "10");
            dom.SetNavElemAttribute(late, "NUMTRACK", "1");
            dom.SetNavElemAttribute(late, "EARLIEST_TIMESTAMP", "50");
            dom.SetNavElemAttribute(late, "LATEST_TIMESTAMP", "400");
            dom.SetNavElemAttribute(early, "FRAMES", "5");
            dom.SetNavElemAttribute(early, "NUMTRACK", "2");
            dom.SetNavElemAttribute(early, "EARLIEST_TIMESTAMP", "100");
            dom.SetNavElemAttribute(early, "LATEST_TIMESTAMP", "200");

            // Sorting renumbers DISPLAYORDER by ID and rolls values up to the year: FRAMES
            // 10+5=15, NUMTRACK 1+2=3, earliest min(50,100)=50, latest max(400,200)=400.
            Assert.True(parser.SortingNavigationInfo());
            XmlNode day = early.ParentNode, year = day.ParentNode.ParentNode;
            Assert.Same(early, day.FirstChild);
            Assert.Equal("0", Att(early, TagDefine.TagAttribute.DISPLAYORDER));
            Assert.Equal("1", Att(late, TagDefine.TagAttribute.DISPLAYORDER));
            Assert.Equal("15", year.Attributes["FRAMES"].Value);
            Assert.Equal("3", year.Attributes["NUMTRACK"].Value);
            Assert.Equal("50", Att(year, TagDefine.TagAttribute.EARLIEST_TIMESTAMP));
            Assert.Equal("400", Att(year, TagDefine.TagAttribute.LATEST_TIMESTAMP));
        }

        [Fact]
        public void LivePage_SetAndGet()
        {
            CPresentationDOM dom = NewParser().ParsingDOM;
            int nLayer, nPage;
            Assert.False(dom.GetLivePage(out nLayer, out nPage));
            // A negative layer is rejected; only a successful set makes GetLivePage return true.
            Assert.False(dom.SetLivePage(-1, 3));
            Assert.True(dom.SetLivePage(2, 3));
            Assert.True(dom.GetLivePage(out nLayer, out nPage));
            Assert.Equal(2, nLayer);
            Assert.Equal(3, nPage);
        }

        [Fact]
        public void ResetNavigationInfoByDOMID_ClearsAnotherDocument()
        {
            CXMLparser parser = NewParser();
            parser.ParsingDOM.AddNavElem(NavElemTagName.contentInfo, ContentID);
            // uint.MaxValue is never a valid ID, so the reset fails.
            Assert.False(parser.ResetNavigationInfoByDOMID(uint.MaxValue));
            Assert.True(parser.ResetNavigationInfoByDOMID(parser.ParseDOMID));

            // A copy made by another parser, which nothing has read yet.
            uint unCopyID;
            // A second parser makes the copy, so this parser has never loaded it before resetting
            // it.
            new CXMLparser().DuplicationPresentDOM(parser.ParseDOMID, out unCopyID, "urn:copy");
            Assert.True(parser.ResetNavigationInfoByDOMID(unCopyID));
            // The reset is expected to switch ParsingDOM to the document it cleared.
            CPresentationDOM copy = parser.ParsingDOM;
            Assert.False(copy.NavRootNode.HasChildNodes);
            Assert.Null(copy.FindNavNode(NavElemTagName.contentInfo, "Content" + ContentID));

            Assert.NotNull(copy.AddNavElem(NavElemTagName.contentInfo, ContentID));
            // After the reset, a new content add rebuilds the date tree as the first child of the
            // navigation root.
            Assert.Same(copy.DateInfoRoot, copy.NavRootNode.FirstChild);
        }

        [Fact]
        public void NewAndOpenedDocuments_TakeNavigation()
        {
            // A document built with InitDocument instead of from a template must still accept
            // navigation elements in its own namespace.
            var dom = new CPresentationDOM();
            Assert.True(dom.InitDocument("urn:init"));
            XmlNode node = dom.AddNavElem(NavElemTagName.dayInfo, "20240315");
            Assert.Equal("urn:init", node.NamespaceURI);
            Assert.Same(dom.GetDOMTree().DocumentElement, dom.NavRootNode.ParentNode);
            Assert.True(dom.SetLivePage(2, 3));

            string strPath = Path.GetTempFileName();
            dom.GetDOMTree().Save(strPath);
            // Constructing from a path reopens the saved file, so the navigation tree found here
            // was read from disk.
            var opened = new CPresentationDOM(strPath);
            Assert.NotNull(opened.FindNavNode(NavElemTagName.dayInfo, "Day20240315"));
            // The stored date tree and live page are read back, not created anew.
            Assert.Same(opened.FindNavNode(NavElemTagName.dateInfo, "dateInfo"), opened.DateInfoRoot);
            int nLayer, nPage;
            Assert.True(opened.GetLivePage(out nLayer, out nPage));
        }
    }
}
