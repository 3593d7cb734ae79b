/*
 * Carries a read-only payload for a track-buffer event: an allocation flag, a track identifier
 * string, a WPF Rect region and an unsigned start position. All four are set once in the
 * constructor and exposed through getter-only properties, so handlers cannot change them.
 */
using System.Windows;

namespace BDJApplicationDOMCore
{
    public class TBEventArgs : System.EventArgs
    {
        #region Public Properties

        public string TRACKGUID { get { return m_strTrackBufferUUID;} }
        public System.Windows.Rect COORDINATE { get { return m_Coordinate;} }
        public ulong STARTPOSITION { get { return m_unStartPosition;} } 
        public bool ALLOCBUFF { get {return m_bAllocateBuffer;} } 

        #endregion

        #region Private Data

        private string m_strTrackBufferUUID;
        private Rect m_Coordinate;
        private ulong m_unStartPosition;
        private bool m_bAllocateBuffer;

        #endregion

        #region Construct

        public TBEventArgs(bool bAlloc, string strTrackUUID, Rect bufRect, ulong nStartPos)
        {
            m_bAllocateBuffer = bAlloc;
            m_strTrackBufferUUID = strTrackUUID;
            m_Coordinate = bufRect;
            m_unStartPosition = nStartPos;
        }
        
        #endregion
    }
}
