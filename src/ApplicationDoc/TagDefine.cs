namespace ApplicationDoc
{
    /// <summary>
    /// Tag names of the application documents. Member names are the XML names written and matched,
    /// so they must keep their exact spelling and case.
    /// </summary>
    public class TagDefine
    {
        public enum TagAttribute
        {
            ID,
            DISPLAYORDER,
            EARLIEST_TIMESTAMP,
            LATEST_TIMESTAMP,
            WEEKDAY,
            TOTALDAY,
            REPNAME,
            STARTTIME
        }

        public enum TagValue
        {
            FRAMES,
            NUMTRACK
        }

        public enum TagNode
        {
            presentation,
            monthInfo,
            dayInfo,
            contentInfo,
            monthLoc,
            dayLoc,
            localizedDatabase
        }
    }
}
