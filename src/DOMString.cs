/*
 * Names used for navigation-info XML elements, the type prefixes of navigation node IDs, and
 * navigation attribute names.
 */
using ApplicationDoc;
using Loader;

namespace BDJApplicationDOMCore
{
    public enum NavElemTagName
    {
        /// <summary>
        /// ToString() on a member returns exactly its spelling, so NavElemTagName.livePage gives
        /// "livePage".
        /// </summary>
        navigationInfo,
        dateInfo,

        yearInfo,
        monthInfo,
        dayInfo,

        contentInfo,
        titlesInfo,
        titleInfo,
        chapterInfo,
        resourcesInfo,
        resource,
        livePage
    };

    //type prefix of navigation node id
    public enum NavElemIDPrefix
    {
        CalendarPage,
        Year,
        Month,
        Day,
        Content,
        Title,
        Chapter,
        ResourcesInfo,
        LivePage
    };

    public enum NavElemAttributesName
    {
        livepageid,
        trackid,
        activeLayer,
        activePage,
        titleInfoID
    }
}
