namespace PackOpen
{
    /// <summary>
    /// 開封モード
    /// </summary>
    public enum eOpenMode
    {
        OPEN_SINGLE,        //単発
        OPEN_BUNCH,         //複数個
        OPEN_ALL,           //全開封

        /// <summary>
        /// MAX is 3, the number of open modes above it.
        /// </summary>
        MAX
    }
}
