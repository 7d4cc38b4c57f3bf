namespace PackOpen
{
    /// <summary>
    /// レア度リスト
    /// </summary>
    public enum eResultRarityList
    {
        /// <summary>
        /// Each rarity is followed by its 箔 variant. Values rise in declaration order from C at 0.
        /// </summary>
        C,      //コモン
        UC,     //アンコモン
        R,      //レア
        RF,     //レア(箔)
        VR,     //ヴェリレア
        VRF,    //ヴェリレア(箔)
        SR,     //スーパレア
        SRF,    //スーパレア(箔)
        PR,     //プレミアムレア
        PRF,    //プレミアムレア(箔)

        /// <summary>
        /// MAX is 10, the number of rarities above it.
        /// </summary>
        MAX
    }
}
