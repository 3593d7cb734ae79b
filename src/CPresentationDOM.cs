/*
 * Builds and maintains the navigation section of a presentation XML document: a navigationInfo
 * element under the document element that holds dateInfo, titlesInfo, livePage and resourcesInfo
 * roots. The root properties find these elements lazily, create them when absent and cache them;
 * with editing disabled, the titles, live-page and resources roots are removed and read as null.
 * AddNavElem turns a digit identifier into nested year, month, day and content elements, creating
 * missing ancestors by recursion and stamping calendar attributes. SortAllNavigationNodes then
 * reorders the date tree by ID and rolls frame, track and timestamp totals up to each parent.
 */
using System;
using System.Xml;
using System.Windows;
using System.Globalization;
using System.Collections;
using ApplicationDoc;

namespace BDJApplicationDOMCore
{
    /// <summary>
    /// Implements an xml comparer for sorting the xmlnodes list by 
    /// the comparing of "ID" channel in the coordinates format of argument
    /// type can effienctly be specified for specialized sorting purpose.
    /// </summary>
    public class XmlNodeIDComparer : IComparer
    {
        /// <summary>
        /// Orders two XmlNodes by the text of their ID attributes, ignoring case. Both nodes must
        /// carry an ID attribute, because its Value is read directly. When either argument is not
        /// an XmlNode, the result is Int32.MaxValue, which ranks x after y.
        /// </summary>
        int IComparer.Compare(object x, object y){
            XmlNode node_x = x as XmlNode;
            XmlNode node_y = y as XmlNode;
            if(node_x == null || node_y == null)
            {
                return Int32.MaxValue;
            }
            else
            {
                return (new CaseInsensitiveComparer().Compare(node_x.Attributes[TagDefine.TagAttribute.ID.ToString()].Value,
                                node_y.Attributes[TagDefine.TagAttribute.ID.ToString()].Value));
            }
		}
    }

    /// <summary>
    /// Implements presentation document object files.
    /// </summary>
    public class CPresentationDOM : AppDocument
    {
        #region Private data

        /// <summary>
        /// Template registry key, copied from the source by both presentation-to-presentation copy
        /// constructors.
        /// </summary>
        private uint m_unTemplateID;
        private uint m_unHandleID;
        private bool m_bEnableHighlight;
        /// <summary>
        /// The node fields below are caches filled lazily by the matching properties;
        /// ResetNavigationInfoChildNodes clears every one of them except this navigationInfo cache.
        /// </summary>
        private XmlNode m_NavRootNode;
        private XmlNode m_DateInfoRootNode;
        private XmlNode m_TitlesInfoRootNode;
        private XmlNode m_LivePageNode;
        private XmlNode m_ResourcesInfoRoot;

        #endregion

        #region Public properties

        public uint TemplateID
        {
            get { return m_unTemplateID; }
            set { m_unTemplateID = value; }
        }

        public uint HandleID
        {
            get { return m_unHandleID; }
            set { m_unHandleID = value; }
        }

        public bool ENABLEHIGHLIGHT
        {
            get { return m_bEnableHighlight; }
            set { m_bEnableHighlight = value;}
        }

        /// <summary>
        /// Scans the document element's direct children for navigationInfo; the loop does not stop
        /// early, so the last match is kept when several exist. If none is found, a new one is
        /// appended and given an ID equal to its tag name. The result stays cached, and the
        /// property returns null while GetDOMTree gives null.
        /// </summary>
        public XmlNode NavRootNode
        {
            get
            {
                if (m_NavRootNode == null && (GetDOMTree() != null))
                {
                    foreach (XmlNode node in GetDOMTree().DocumentElement.ChildNodes)
                    {
                        if (node.LocalName == NavElemTagName.navigationInfo.ToString())
                        {
                            m_NavRootNode = node;
                        }
                    }

                    if (m_NavRootNode == null)
                    {
                        m_NavRootNode = CreateXmlElement(NavElemTagName.navigationInfo.ToString());
                        AddChildNode(GetDOMTree().DocumentElement, m_NavRootNode);
                        SetNavElemAttribute(m_NavRootNode, TagDefine.TagAttribute.ID.ToString(), NavElemTagName.navigationInfo.ToString());
                    }
                }

                return (m_NavRootNode);
            }
        }

        /// <summary>
        /// The first read takes the dateInfo child of NavRootNode, or appends a new one when there
        /// is none. Later reads return the cached node.
        /// </summary>
        public XmlNode DateInfoRoot
        {
            get
            {
                if (m_DateInfoRootNode == null && NavRootNode != null)
                    m_DateInfoRootNode = _FindNavRootChild(NavElemTagName.dateInfo);
                if (m_DateInfoRootNode == null && NavRootNode != null)
                {
                    m_DateInfoRootNode = CreateXmlElement(NavElemTagName.dateInfo.ToString());
                    AddChildNode(this.NavRootNode, m_DateInfoRootNode);
                    SetNavElemAttribute(m_DateInfoRootNode, TagDefine.TagAttribute.ID.ToString(), NavElemTagName.dateInfo.ToString());
                }
                return (m_DateInfoRootNode);
            }
        }

        /// <summary>
        /// Exists only while editing is enabled, taken from NavRootNode's titlesInfo child or else
        /// appended. With editing disabled, the getter removes any node it holds and returns null,
        /// so callers must check for null.
        /// </summary>
        public XmlNode TitlesInfoRoot
        {
            get
            {
                if (m_bEnableEditingDOMItem)
                {
                    if (m_TitlesInfoRootNode == null && NavRootNode != null)
                        m_TitlesInfoRootNode = _FindNavRootChild(NavElemTagName.titlesInfo);
                    if (m_TitlesInfoRootNode == null && NavRootNode != null)
                    {
                        m_TitlesInfoRootNode = CreateXmlElement(NavElemTagName.titlesInfo.ToString());
                        AddChildNode(NavRootNode, m_TitlesInfoRootNode);
                        SetNavElemAttribute(m_TitlesInfoRootNode, TagDefine.TagAttribute.ID.ToString(), NavElemTagName.titlesInfo.ToString());
                    }
                }
                else
                {
                    if (m_TitlesInfoRootNode != null)
                    {
                        m_TitlesInfoRootNode.RemoveAll();
                        this.NavRootNode.RemoveChild(m_TitlesInfoRootNode);
                        m_TitlesInfoRootNode = null;
                    }
                }
                return (m_TitlesInfoRootNode);
            }
        }

        /// <summary>
        /// Follows the same editing rule as TitlesInfoRoot: null when editing is disabled. A stored
        /// livePage child of NavRootNode is taken before a new one is appended.
        /// </summary>
        public XmlNode LivePageNode
        {
            get
            {
                if (m_bEnableEditingDOMItem)
                {
                    if (m_LivePageNode == null && NavRootNode != null)
                        m_LivePageNode = _FindNavRootChild(NavElemTagName.livePage);
                    if (m_LivePageNode == null && NavRootNode != null)
                    {
                        m_LivePageNode = CreateXmlElement(NavElemTagName.livePage.ToString());
                        AddChildNode(NavRootNode, m_LivePageNode);
                        // A new livePage starts with both activeLayer and activePage at -1, the
                        // value GetLivePage treats as unset.
                        int nInitValue = -1;
                        SetNavElemAttribute(m_LivePageNode, NavElemAttributesName.activeLayer.ToString(),
                            nInitValue.ToString());
                        SetNavElemAttribute(m_LivePageNode, NavElemAttributesName.activePage.ToString(),
                            nInitValue.ToString());
                    }
                }
                else
                {
                    if (m_LivePageNode != null)
                    {
                        m_LivePageNode.RemoveAll();
                        NavRootNode.RemoveChild(m_LivePageNode);
                        m_LivePageNode = null;
                    }
                }
                return (m_LivePageNode);
            }
        }

        /// <summary>
        /// Follows the same editing rule as TitlesInfoRoot. While editing is enabled, the stored
        /// resourcesInfo child is reused or a new one is appended. Otherwise any held node is
        /// emptied and detached, and null is returned.
        /// </summary>
        public XmlNode ResourcesInfoRoot
        {
            get
            {
                if (m_bEnableEditingDOMItem)
                {
                    if (m_ResourcesInfoRoot == null && NavRootNode != null)
                        m_ResourcesInfoRoot = _FindNavRootChild(NavElemTagName.resourcesInfo);
                    if (m_ResourcesInfoRoot == null && NavRootNode != null)
                    {
                        m_ResourcesInfoRoot = CreateXmlElement(NavElemTagName.resourcesInfo.ToString());
                        AddChildNode(NavRootNode, m_ResourcesInfoRoot);
                        SetNavElemAttribute(
                            m_ResourcesInfoRoot,
                            TagDefine.TagAttribute.ID.ToString(),
                            NavElemTagName.resourcesInfo.ToString());
                    }
                }
                else
                {
                    if (m_ResourcesInfoRoot != null)
                    {
                        m_ResourcesInfoRoot.RemoveAll();
                        NavRootNode.RemoveChild(m_ResourcesInfoRoot);
                        m_ResourcesInfoRoot = null;
                    }
                }
                return (m_ResourcesInfoRoot);
            }
        }
        #endregion

        #region Construction and Initialization Logic

        // record whether this DOM is a copy or not
        private bool m_bEnableEditingDOMItem = true;

        public CPresentationDOM()
        {
        }

        /// <summary>
        /// Initiates presentation DOM with valid xml file path.
        /// </summary>
        /// <param name="strXmlFilePath">Xml document file path.</param>
        public CPresentationDOM(string strXmlFilePath)
        {
            // Editing stays enabled on this path, so the navigation roots are found or created on
            // their first read.
            LoadXMLFile(strXmlFilePath);
        }

/// <summary>
/// A copy constructor to initialize presentation DOM from template DOM.
/// </summary>
/// <param name="srcDOM">Multimedia template DOM object.</param>
        public CPresentationDOM(CTemplateDOM srcDOM)
            :
            base(srcDOM, null)
        {
        }

        /// <summary>
        /// A copy constructor to copy from other existed presentation DOM object.
        /// </summary>
        /// <param name="srcDOM">Existed presentation DOM object.</param>
        /// <param name="strNameSpace">New namespace of forthcoming DOM</param>
        public CPresentationDOM(CPresentationDOM srcDOM, string strNameSpace)
            :
            base(srcDOM, strNameSpace)
        {
            // Editing keeps its default of enabled here, so the copied titles, live-page and
            // resources roots stay reachable through the properties.
            this.TemplateID = srcDOM.TemplateID;
            this.ENABLEHIGHLIGHT = srcDOM.ENABLEHIGHLIGHT;
        }

        /// <summary>
        /// An enhanced copy constructor to copy from other existed presentation DOM object with
        /// the differing of neither layers nor tracks were allowed to modified.
        /// </summary>
        /// <param name="srcDOM">Existing presentation DOM object.</param>
        /// <param name="bEnableEditingDOMItem">Enable modifications on layer and track objects.</param>
        /// <param name="strNameSpace">Namespace of xml document</param>
        public CPresentationDOM(CPresentationDOM srcDOM, bool bEnableEditingDOMItem, string strNameSpace)
            :
            base(srcDOM, strNameSpace)
        {
            // With bEnableEditingDOMItem false, the copied titles, live-page and resources roots are
            // removed, and all read as null on this copy.
            this.TemplateID = srcDOM.TemplateID;
            // The flag is stored first so that every later read of a sub-root property on this
            // copy follows the disabled rule.
            m_bEnableEditingDOMItem = bEnableEditingDOMItem;
            m_bEnableHighlight = srcDOM.ENABLEHIGHLIGHT;
            // Reading NavRootNode here also fills m_NavRootNode, which the RemoveChild calls below
            // use directly.
            if (!m_bEnableEditingDOMItem && NavRootNode != null)
            {
                // The lookups go through _FindNavRootChild rather than the properties, because
                // with editing off the properties return their null caches without searching the
                // tree.
                m_LivePageNode = _FindNavRootChild(NavElemTagName.livePage);
                m_ResourcesInfoRoot = _FindNavRootChild(NavElemTagName.resourcesInfo);
                m_TitlesInfoRootNode = _FindNavRootChild(NavElemTagName.titlesInfo);
                if (m_LivePageNode != null)
                {
                    m_LivePageNode.RemoveAll();
                    m_NavRootNode.RemoveChild(m_LivePageNode);
                    m_LivePageNode = null;
                }

                if (m_ResourcesInfoRoot != null)
                {
                    m_ResourcesInfoRoot.RemoveAll();
                    m_NavRootNode.RemoveChild(m_ResourcesInfoRoot);
                    m_ResourcesInfoRoot = null;
                }

                if (m_TitlesInfoRootNode != null)
                {
                    m_TitlesInfoRootNode.RemoveAll();
                    m_NavRootNode.RemoveChild(m_TitlesInfoRootNode);
                    m_TitlesInfoRootNode = null;
                }
            }
        }

        /// <summary>
        /// Creats initial presentation DOM objects.
        /// </summary>
        /// <param name="strNameSpace">Namespace of forthcoming xml document.</param>
        /// <returns>Return "true" when creation is successful, otherwire "false".</returns>
        public bool InitDocument(string strNameSpace)
        {
            // Runs the base initialisation first. It then creates the namespace manager from the
            // tree's name table when none exists yet, and maps the s_NameSpace prefix to
            // strNameSpace whatever the base result was.
            bool bResult = base.InitDocument(strNameSpace);
            if (m_nsmgr == null)
            {
                m_nsmgr = new XmlNamespaceManager(m_DOMTree.NameTable);
            }

            m_nsmgr.AddNamespace(s_NameSpace, strNameSpace);
            return (bResult);
        }
        #endregion

        #region navigation node manipulation

        /// <summary>
        /// Always appends a new element, even when a sibling already carries the same ID. A null
        /// parent leaves the element detached, but it is still returned.
        /// </summary>
        private XmlNode _CreateResourceElem(XmlNode parentnode, string tagName, string NavID)
        {
            XmlElement newnode = null;
            newnode = CreateXmlElement(tagName);
            if (newnode != null)
            {
                SetNavElemAttribute(newnode, TagDefine.TagAttribute.ID.ToString(), NavID);
                if (parentnode != null)
                    AddChildNode(parentnode, newnode);
            }

            return (newnode);
        }

        /// <summary>
        /// Returns the existing direct child whose ID equals NavID, whatever its tag, so repeated
        /// calls with one ID give back the same node. Only when no such child exists is a new
        /// element created, given that ID and appended. parentnode must be non-null, because the
        /// lookup reads its children first.
        /// </summary>
        private XmlNode _CreateNavElem(XmlNode parentnode, string tagName, string NavID)
        {
            XmlElement newnode = null;
            if ((newnode = _FindCurNavChildNode(parentnode, NavID) as XmlElement) == null)
            {
                newnode = CreateXmlElement(tagName);
                if (newnode != null)
                {
                    SetNavElemAttribute(newnode, TagDefine.TagAttribute.ID.ToString(), NavID);
                    if (parentnode != null)
                        AddChildNode(parentnode, newnode);
                }
            }
            return (newnode);
        }

        /// <summary>
        /// Splits tagName into three two-character pieces plus the rest and nests one element per
        /// piece, each with tag and ID equal to that piece: "abcdefgh" yields ab &gt; cd &gt; ef
        /// &gt; gh. Existing levels are reused through _CreateNavElem. A tagName shorter than six
        /// characters throws ArgumentOutOfRangeException.
        /// </summary>
        private XmlNode _CreateSortingElem(XmlNode parentnode, string tagName)
        {
            XmlNode newnode = null;
            newnode = this._CreateNavElem(parentnode, tagName.Substring(0, 2), tagName.Substring(0, 2));
            if (newnode != null)
            {
                newnode = this._CreateNavElem(newnode, tagName.Substring(2, 2), tagName.Substring(2, 2));
            }
            if (newnode != null)
            {
                newnode = this._CreateNavElem(newnode, tagName.Substring(4, 2), tagName.Substring(4, 2));
            }
            if (newnode != null)
            {
                newnode = this._CreateNavElem(newnode, tagName.Substring(6), tagName.Substring(6));
            }
            return (newnode);
        }

        /// <summary>
        /// Adds a navigation navigation element.
        /// </summary>
        /// <param name="enNavElem">Specified navigation element name object</param>
        /// <param name="identifier">identifier of eacho navigation elements</param>
        /// <returns>A pointer to added navigation element.</returns>
        public virtual XmlNode AddNavElem(NavElemTagName enNavElem, string identifier)
        {
            XmlNode node = null;
            // Titles hang under TitlesInfoRoot, so with editing disabled no title is created and
            // null is returned.
            if (enNavElem == NavElemTagName.titleInfo)
            {
                if (this.TitlesInfoRoot != null)
                    node = _CreateNavElem(this.TitlesInfoRoot, enNavElem.ToString(), identifier);
            }
            else if (enNavElem == NavElemTagName.chapterInfo)
            {
                // A chapter identifier is its title identifier plus ten trailing characters; for a
                // 14-character identifier, the first 4 name the title, which is created or reused
                // first. An identifier shorter than ten characters throws.
                string strParent = identifier.Substring(0, identifier.Length - 10);
                XmlNode parent = AddNavElem(NavElemTagName.titleInfo, strParent);
                if (parent != null)
                {
                    node = this._CreateNavElem(parent, enNavElem.ToString(), identifier);
                    // DISPLAYORDER is the last two characters read as a number, minus one, so a
                    // chapter ending in 03 gets 2.
                    SetNavElemAttribute(node, TagDefine.TagAttribute.DISPLAYORDER.ToString(), (Convert.ToInt32(identifier.Substring(identifier.Length - 2)) - 1).ToString());
                }
            }
            else if (enNavElem == NavElemTagName.resource)
            {
                // Resources are not deduplicated: each call appends another element, and null
                // comes back while editing is disabled.
                XmlNode parent = this.ResourcesInfoRoot;
                if (parent != null)
                    node = this._CreateResourceElem(parent, enNavElem.ToString(), identifier);
            }
            else
            {
                // Other kinds are chosen by identifier length, which also fixes the date level: 4
                // characters for a year, 6 for year plus month, 8 for year, month and day, and
                // longer ones for content. A tag that does not match its length, such as monthInfo
                // with 8 characters, creates nothing and returns null.
                switch (identifier.Length)
                {
                    case 4:
                        {
                            if (enNavElem == NavElemTagName.yearInfo)
                            {
                                if (this.DateInfoRoot != null)
                                {
                                    // Year IDs carry the Year prefix before the digits, while
                                    // REPNAME keeps the bare four digits, because
                                    // _SetSpecialTimeAttributes writes nothing for year nodes.
                                    node = this._CreateNavElem(this.DateInfoRoot, enNavElem.ToString(), NavElemIDPrefix.Year.ToString() + identifier);
                                    SetNavElemAttribute(node, TagDefine.TagAttribute.REPNAME.ToString(), identifier);
                                }
                            }
                        }
                        break;

                    case 6:
                        if (enNavElem == NavElemTagName.monthInfo)
                        {
                            // Ensures the year ancestor exists first; the recursion reuses it when
                            // it is already present.
                            XmlNode parent = AddNavElem(NavElemTagName.yearInfo, identifier.Substring(0, 4));
                            if (parent != null)
                            {
                                node = this._CreateNavElem(parent, enNavElem.ToString(), NavElemIDPrefix.Month.ToString() + identifier);
                                // Month attributes are computed for day 1 of that month. Non-digit
                                // text throws FormatException, and a month outside 1 to 12 throws
                                // from the DateTime constructor.
                                this._SetSpecialTimeAttributes(node, Convert.ToInt32(identifier.Substring(0, 4)), Convert.ToInt32(identifier.Substring(4)), 1);
                                // DISPLAYORDER is the month minus one, so an identifier ending in
                                // 07 gives 6.
                                SetNavElemAttribute(node, TagDefine.TagAttribute.DISPLAYORDER.ToString(), (Convert.ToInt32(identifier.Substring(identifier.Length - 2)) - 1).ToString());
                            }
                        }
                        break;

                    case 8:
                        if (enNavElem == NavElemTagName.dayInfo)
                        {
                            // Creates or reuses the month, and through it the year, before the day
                            // is added, so one call can build the whole chain.
                            XmlNode parent = AddNavElem(NavElemTagName.monthInfo, identifier.Substring(0, 6));
                            if (parent != null)
                            {
                                node = this._CreateNavElem(parent, enNavElem.ToString(), NavElemIDPrefix.Day.ToString() + identifier);
                                this._SetSpecialTimeAttributes(node, Convert.ToInt32(identifier.Substring(0, 4)), Convert.ToInt32(identifier.Substring(4, 2)), Convert.ToInt32(identifier.Substring(6)));
                                // A day ending in 09 gets DISPLAYORDER 8. Content nodes get no
                                // DISPLAYORDER here; sorting assigns theirs.
                                SetNavElemAttribute(node, TagDefine.TagAttribute.DISPLAYORDER.ToString(), (Convert.ToInt32(identifier.Substring(identifier.Length - 2)) - 1).ToString());
                            }
                        }
                        break;

                    default:
                        if (identifier.Length > 8)
                        {
                            if (enNavElem == NavElemTagName.contentInfo)
                            {
                                XmlNode parent = AddNavElem(NavElemTagName.dayInfo, identifier.Substring(0, 8));
                                if (parent != null)
                                {
                                    string strNonCollisionID;
                                    // An existing content ID is not reused. The part from index 17
                                    // is read as a hexadecimal counter and bumped until the
                                    // Content-prefixed ID is free: a tail of 0000000a first tries
                                    // 0000000b, then 0000000c. The identifier must then have more
                                    // than 17 characters and a hex tail.
                                    if ((this._FindCurNavChildNode(parent, NavElemIDPrefix.Content.ToString() + identifier)) != null)
                                    {
                                        int nCounter = 1;
                                        do
                                        {
                                            UInt32 nStartOffset = Convert.ToUInt32(identifier.Substring(17), 16);
                                            // The first 17 characters are kept, and the counter is
                                            // written as at least eight lowercase hex digits.
                                            strNonCollisionID = String.Format("{0}{1:x8}", identifier.Substring(0, 17), nStartOffset + (ulong)nCounter++);
                                        }
                                        while ((this._FindCurNavChildNode(parent, NavElemIDPrefix.Content.ToString() + strNonCollisionID)) != null);
                                    }
                                    else
                                    {
                                        strNonCollisionID = identifier;
                                    }
                                    node = this._CreateNavElem(parent, enNavElem.ToString(), NavElemIDPrefix.Content.ToString() + strNonCollisionID);
                                    // The date attributes come from the original identifier, so a
                                    // renumbered duplicate shares its day's REPNAME and STARTTIME.
                                    this._SetSpecialTimeAttributes(node, Convert.ToInt32(identifier.Substring(0, 4)), Convert.ToInt32(identifier.Substring(4, 2)), Convert.ToInt32(identifier.Substring(6, 2)));
                                }
                            }
                        }
                        break;
                }
            }
            return (node);
        }

        /// <summary>
        /// Returns true only when a new attribute was appended. A null node, or overwriting an
        /// existing value, gives false, so for updates false does not mean the value was left
        /// unchanged.
        /// </summary>
        public virtual bool SetNavElemAttribute(XmlNode node, string strAttName, string rvalue)
        {
            bool bResult = false;
            if (node == null || node.Attributes == null)
                return (bResult);

            if (node.Attributes[strAttName] == null)
            {
                XmlAttribute attribute = CreateXmlAttribute(strAttName, rvalue);
                if (attribute == null)
                    return (bResult);
                XmlAttributeCollection attributes = node.Attributes;
                attributes.Append(attribute);
                bResult = true;
            }
            else
                node.Attributes[strAttName].Value = rvalue;
            return (bResult);
        }

        /// <summary>
        /// Checks direct children only and returns the first whose ID attribute equals ID by
        /// case-sensitive comparison. Children with no ID attribute are passed over.
        /// </summary>
        private XmlNode _FindCurNavChildNode(XmlNode currentnode, string ID)
        {
            if (!currentnode.HasChildNodes)
            {
                return (null);
            }
            else if (currentnode.HasChildNodes)
            {
                foreach (XmlNode childnode in currentnode.ChildNodes)
                {
                    var attribute = childnode.Attributes[TagDefine.TagAttribute.ID.ToString()];
                    if (attribute != null && ID == attribute.Value)
                    {
                        return (childnode);
                    }
                }
            }
            return (null);
        }

        /// <summary>
        /// Finds the first direct child of NavRootNode with the tag name, so roots stored in a
        /// loaded or copied tree are reused; null when there is none.
        /// </summary>
        private XmlNode _FindNavRootChild(NavElemTagName enTagName)
        {
            foreach (XmlNode node in NavRootNode.ChildNodes)
            {
                if (node.LocalName == enTagName.ToString())
                    return (node);
            }
            return (null);
        }

        /// <summary>
        /// Searches depth-first and tests a node's descendants before the node itself, so a
        /// matching descendant wins over a matching ancestor. Among siblings, document order
        /// applies, and the first hit ends the search.
        /// </summary>
        private XmlNode _FindNavChildNode(XmlNode currentnode, string ID)
        {
            XmlNode object_node;
            if (currentnode.HasChildNodes)
            {
                foreach (XmlNode childnode in currentnode.ChildNodes)
                {
                    object_node = _FindNavChildNode(childnode, ID);
                    if (object_node != null)
                    {
                        return (object_node);
                    }
                }
            }

            foreach (XmlAttribute attribute in currentnode.Attributes)
            {
                if (attribute.LocalName == TagDefine.TagAttribute.ID.ToString() && ID == attribute.Value)
                {
                    return (currentnode);
                }
            }
            return (null);
        }

        /// <summary>
        /// Finds a navigation element node in specified navigation info root.
        /// </summary>
        /// <param name="enNavElem"> the type of enum NavElemTagName for searching
        /// </param>
        /// <param name="NavID"> the considered navigation element ID tag
        /// </param>
        /// the search return value is a pointer to the navigation element node
        /// specified in enNavElem.
        public virtual XmlNode FindNavNode(NavElemTagName enNavElem, string NavID)
        {
            // Matches the ID alone anywhere within navigationInfo, including the root itself. IDs
            // must be passed as stored, with their Year, Month, Day or Content prefix.
            if (GetDOMTree() != null && NavRootNode != null)
            {
                XmlNode object_node = _FindNavChildNode(NavRootNode, NavID);
                if (object_node != null)
                    return (object_node);
            }
            return (null);
        }

        /// <summary>
        /// Sorts all the internal navigation element node recursively .
        /// </summary>
        public bool SortAllNavigationNodes()
        {
            // Only the dateInfo branch is sorted; titles, resources and the live page keep their
            // order. Returns false only when no navigation root can be obtained.
            if (DateInfoRoot != null)
                return (this._SortNavNodesBody(DateInfoRoot));
            else
                return (false);
        }

        /// <summary>
        /// Works bottom-up: each child's subtree is sorted before the child is detached, so the
        /// totals computed for a child are already on it when its parent sums them. Children are
        /// moved into a list, sorted by ID and appended back in that order.
        /// </summary>
        private bool _SortNavNodesBody(XmlNode parentnode)
        {
            if (!parentnode.HasChildNodes)
            {
                return (true);
            }
            else
            {
                var vtrNodes = new ArrayList();
                XmlNode vcurnode = parentnode.FirstChild;
                while (vcurnode != null)
                {
                    this._SortNavNodesBody(vcurnode);

                    // Detaching the child is what advances the loop to the next FirstChild, and
                    // every child ends up in the list.
                    parentnode.RemoveChild(vcurnode);
                    vtrNodes.Add(vcurnode);

                    vcurnode = parentnode.FirstChild;
                }
                vcurnode = null;
                
                IComparer cmp = new XmlNodeIDComparer();
                // Order is by ID text; with fixed-width digit identifiers, text order matches
                // numeric order.
                vtrNodes.Sort(cmp);
                bool bAddDisplayOrderFlag = false;
                int nCounter = 0;
                // Only a dayInfo parent renumbers DISPLAYORDER, so the content nodes under a day
                // get 0, 1, 2 in sorted order. Year and month children keep the values AddNavElem
                // gave them.
                if(parentnode.LocalName.CompareTo(TagDefine.TagNode.dayInfo.ToString()) == 0)
                    bAddDisplayOrderFlag = true;

                int nTotalTracks = 0;
                int nTotalFrames = 0;
                foreach (object obj in vtrNodes)
                {
                    XmlElement node = obj as XmlElement;
                    if (bAddDisplayOrderFlag)
                    {
                        SetNavElemAttribute(node, TagDefine.TagAttribute.DISPLAYORDER.ToString(), nCounter.ToString());
                        nCounter ++;
                    }
                    // Frame and track counts are summed over direct children, so FRAMES of 10 and
                    // 25 give the parent 35. Each value must parse as Int32.
                    if (node.Attributes[TagDefine.TagValue.FRAMES.ToString()] != null)
                    {
                        nTotalFrames += System.Convert.ToInt32(node.Attributes[TagDefine.TagValue.FRAMES.ToString()].Value);
                    }
                    if (node.Attributes[TagDefine.TagValue.NUMTRACK.ToString()] != null)
                    {
                        nTotalTracks += System.Convert.ToInt32(node.Attributes[TagDefine.TagValue.NUMTRACK.ToString()].Value);
                    }
                    parentnode.AppendChild(node);
                }
                vtrNodes.Clear();
                // append total attributes for this node
                if (nTotalTracks > 0)
                    SetNavElemAttribute(parentnode, TagDefine.TagValue.NUMTRACK.ToString(), nTotalTracks.ToString());
                // A zero total writes nothing, so a parent keeps any earlier FRAMES or NUMTRACK
                // value when its children carry none.
                if (nTotalFrames > 0)
                    SetNavElemAttribute(parentnode, TagDefine.TagValue.FRAMES.ToString(), nTotalFrames.ToString());

                // append start date and end date attributes for this node
                if (parentnode != DateInfoRoot)
                {
                    {
                        // The parent spans the children that have EARLIEST_TIMESTAMP: the smallest
                        // EARLIEST_TIMESTAMP and the largest LATEST_TIMESTAMP, a missing one counting
                        // as 0. Without such a child, the parent keeps what it had.
                        long lEarliest = long.MaxValue;
                        long lLatest = long.MinValue;
                        for (XmlNode curchild = parentnode.FirstChild; curchild != null; curchild = curchild.NextSibling)
                        {
                            if (curchild.Attributes[TagDefine.TagAttribute.EARLIEST_TIMESTAMP.ToString()] != null)
                            {
                                lEarliest = Math.Min(lEarliest, Convert.ToInt64(
                                    curchild.Attributes[TagDefine.TagAttribute.EARLIEST_TIMESTAMP.ToString()].Value));
                                if (curchild.Attributes[TagDefine.TagAttribute.LATEST_TIMESTAMP.ToString()] != null)
                                {
                                    lLatest = Math.Max(lLatest, Convert.ToInt64(
                                        curchild.Attributes[TagDefine.TagAttribute.LATEST_TIMESTAMP.ToString()].Value));
                                }
                                else
                                {
                                    lLatest = Math.Max(lLatest, 0);
                                }
                            }
                        }
                        if (lEarliest != long.MaxValue)
                        {
                            SetNavElemAttribute(parentnode, TagDefine.TagAttribute.EARLIEST_TIMESTAMP.ToString(), lEarliest.ToString());
                            SetNavElemAttribute(parentnode, TagDefine.TagAttribute.LATEST_TIMESTAMP.ToString(), lLatest.ToString());
                        }
                    }
                }
                cmp = null;
                vtrNodes = null;
            return (true);
            }
        }

        /// <summary>
        /// Sets specified attributes for month navigation element node
        /// </summary>
        /// <param name="monthnode"> Specified month navigation node.</param>
        /// <param name="nYear"> Year channel.</param>
        /// <param name="nMonth"> Month channel.</param>
        /// <returns> A return value is "true" for successful operation, otherwire "false"</returns>
        private bool _SetMonthSpecialAttributes(XmlNode monthnode, int nYear, int nMonth)
        {
            // WEEKDAY and TOTALDAY are written only when missing, so a month node keeps its first
            // values. WEEKDAY is the DayOfWeek number of the 1st, from 0 for Sunday to 6 for
            // Saturday. TOTALDAY is the Gregorian month length, for example 29 for February in a
            // leap year.
            if (monthnode == null)
                return (false);

            DateTime rDateTime = new DateTime(nYear, nMonth, 1, new GregorianCalendar());
            var myCalendar = new GregorianCalendar();

            if (monthnode.Attributes[TagDefine.TagAttribute.WEEKDAY.ToString()] == null)
                SetNavElemAttribute(monthnode, TagDefine.TagAttribute.WEEKDAY.ToString(),
                    Convert.ToInt32(myCalendar.GetDayOfWeek(rDateTime)).ToString());

            if (monthnode.Attributes[TagDefine.TagAttribute.TOTALDAY.ToString()] == null)
                SetNavElemAttribute(monthnode, TagDefine.TagAttribute.TOTALDAY.ToString(),
                    myCalendar.GetDaysInMonth(nYear, nMonth).ToString());
            return (true);
        }

        /// <summary>
        /// Sets representation names for year, month, day and ticks info for navigation elements.
        /// </summary>
        /// <param name="node"> Specified navigation node.</param>
        /// <param name="nYear"> Year channel.</param>
        /// <param name="nMonth"> Month channel.</param>
        /// <param name="nDay"> Day channel.</param>
        /// <returns> A return value is "true" for sucessful operation, otherwire "false"</returns>
        private bool _SetSpecialTimeAttributes(XmlNode node, int nYear, int nMonth, int nDay)
        {
            // Only month, day and content nodes are handled; any other tag returns false with
            // nothing written, including no STARTTIME.
            if (node == null)
                return (false);

            string strRepName = null;
            if (node.LocalName.CompareTo(TagDefine.TagNode.monthInfo.ToString()) == 0)
            {
                // An empty localised word falls back to a fixed English label.
                strRepName = this._LoadLocString(TagDefine.TagNode.monthLoc);

                if (strRepName.CompareTo(string.Empty) == 0)
                    strRepName = "Month";

                // appends additional month atts info
                this._SetMonthSpecialAttributes(node, nYear, nMonth);

                // appends repnames
                SetNavElemAttribute(node, TagDefine.TagAttribute.REPNAME.ToString(),
                    string.Format("{0} {1}/{2}", strRepName, nYear, nMonth));
            }
            else if (
                node.LocalName.CompareTo(TagDefine.TagNode.dayInfo.ToString()) == 0 ||
                node.LocalName.CompareTo(TagDefine.TagNode.contentInfo.ToString()) == 0)
            {
                strRepName = this._LoadLocString(TagDefine.TagNode.dayLoc);

                if (strRepName.CompareTo(string.Empty) == 0)
                    strRepName = "Day";

                // REPNAME is rewritten on every call and uses unpadded numbers, so month 3, day 7
                // shows as "Day <year>/3/7".
                SetNavElemAttribute(node, TagDefine.TagAttribute.REPNAME.ToString(),
                    string.Format("{0} {1}/{2}/{3}", strRepName, nYear, nMonth, nDay));
            }
            else
            {
                return (false);
            }

            // STARTTIME is the tick count of midnight on that date. It is set only once and is
            // never refreshed by later calls.
            var rDateTime = new DateTime(nYear, nMonth, nDay, new GregorianCalendar());
            if (node.Attributes[TagDefine.TagAttribute.STARTTIME.ToString()] == null)
                SetNavElemAttribute(node, TagDefine.TagAttribute.STARTTIME.ToString(), rDateTime.Ticks.ToString());

            return (true);
        }

        /// <summary>
        /// Looks for a localizedDatabase element at the document element or among its following
        /// siblings. It then returns the REPNAME of the first child whose tag is nodeName and that
        /// has REPNAME. Every miss, including a missing localisation tree, yields an empty string.
        /// </summary>
        private string _LoadLocString(TagDefine.TagNode nodeName)
        {
            if (m_LocalizationDOMTree == null || m_LocalizationDOMTree.DocumentElement == null)
                return (string.Empty);
            else
            {
                XmlNode localdatabase = m_LocalizationDOMTree.DocumentElement;
                for (; localdatabase != null; localdatabase = localdatabase.NextSibling)
                {
                    if (localdatabase.LocalName.CompareTo(TagDefine.TagNode.localizedDatabase.ToString()) == 0)
                        break;
                }

                if (localdatabase == null || localdatabase.ChildNodes.Count <= 0)
                {
                    return (string.Empty);
                }
                else
                {
                    foreach (XmlNode lo in localdatabase.ChildNodes)
                    {
                        if (lo.LocalName.CompareTo(nodeName.ToString()) == 0
                            && lo.Attributes[TagDefine.TagAttribute.REPNAME.ToString()] != null)
                        {
                            return (lo.Attributes[TagDefine.TagAttribute.REPNAME.ToString()].Value);
                        }
                    }
                    return (string.Empty);
                }
            }
        }

        public bool SetLivePage(int nLayerIdx, int nPageIdx)
        {
            // Only -1 is rejected; other negative indices are stored as given. Nothing is stored
            // while LivePageNode is null (editing disabled).
            if (nLayerIdx == -1 || nPageIdx == -1 || LivePageNode == null)
                return (false);
			SetNavElemAttribute(LivePageNode, NavElemAttributesName.activeLayer.ToString(), nLayerIdx.ToString());
			SetNavElemAttribute(LivePageNode, NavElemAttributesName.activePage.ToString(), nPageIdx.ToString());
            return (true);
        }

        public bool GetLivePage(out int nLayerIdx, out int nPageIdx)
        {
            nLayerIdx = -1;
            nPageIdx = -1;
            // With editing disabled LivePageNode is null, and this returns false. A fresh node
            // holds -1, so this returns false until SetLivePage runs.
            if (LivePageNode == null)
                return (false);
            // A missing attribute leaves the -1 default, and non-numeric text throws
            // FormatException.
            if(LivePageNode.Attributes[NavElemAttributesName.activeLayer.ToString()] != null)
                nLayerIdx = System.Convert.ToInt32(LivePageNode.Attributes[NavElemAttributesName.activeLayer.ToString()].Value);
            if (LivePageNode.Attributes[NavElemAttributesName.activePage.ToString()] != null)
                nPageIdx = System.Convert.ToInt32(LivePageNode.Attributes[NavElemAttributesName.activePage.ToString()].Value);

            if (nLayerIdx == -1 || nPageIdx == -1)
                return (false);
            else
                return (true);

        }

        public bool ResetNavigationInfoChildNodes()
        {
            bool bResult = false;

            // RemoveAll also drops the navigationInfo ID attribute. The cleared sub-roots are
            // rebuilt on their next read.
            NavRootNode.RemoveAll();
   
            // The cached navigationInfo node is kept and reused; only the sub-root caches are
            // dropped, because their nodes were just detached. The method always returns true.
            m_DateInfoRootNode = null;
            m_LivePageNode = null;
            m_ResourcesInfoRoot = null;
            m_TitlesInfoRootNode = null;
            bResult = true;
            
            return (bResult);
        }
        #endregion
    }
}
