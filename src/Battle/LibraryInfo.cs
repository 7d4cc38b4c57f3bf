/*
 * Tracks a player's library only as counts: cards remaining, and library cards now in the
 * exclusion zone. No card objects are kept, so Copy and Convert just transfer these two integers
 * from another instance or a server snapshot.
 */
namespace Battle
{
    public class LibraryInfo
    {
        //=================================================================================
        // 変数宣言
        //=================================================================================
        int m_Num = 0;          // 残りの枚数
        /// <summary>
        /// Counted separately from Num; nothing here keeps the two consistent with each other or
        /// non-negative.
        /// </summary>
        int m_ExclusionNum = 0; // 除外ゾーンに存在するライブラリのカードの枚数

        //=================================================================================
        // プロパティ
        //=================================================================================
        /// <summary>
        /// 残りの枚数を設定
        /// </summary>
        public void SetNum(int value)
        {
            m_Num = value;
        }
        /// <summary>
        /// 残りの枚数を取得
        /// </summary>
        public int Num
        {
            get { return m_Num; }
        }

        /// <summary>
        /// 除外ゾーンに存在するライブラリのカードの枚数を設定
        /// </summary>
        public void SetExclusionNum(int value)
        {
            m_ExclusionNum = value;
        }
        /// <summary>
        /// 除外ゾーンに存在するライブラリのカードの枚数を取得
        /// </summary>
        public int ExclusionNum
        {
            get { return m_ExclusionNum; }
        }

        //=================================================================================
        // 外部API
        //=================================================================================
        public void Copy(LibraryInfo param)
        {
            SetNum(param.Num);
            SetExclusionNum(param.ExclusionNum);
        }
        public void Convert(Server.ServerLibraryInfo param)
        {
            // Unlike the card zones there is nothing to match by Index, so both values are simply
            // overwritten.
            SetNum(param.Num);
            SetExclusionNum(param.ExclusionNum);
        }
    }
}
