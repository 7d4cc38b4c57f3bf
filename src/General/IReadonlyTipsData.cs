using System.Collections.Generic;

namespace General
{
    /// <summary>
    /// Tipsデータの読み出し専用インタフェース
    /// </summary>
    public interface IReadonlyTipsData
    {
        /// <summary>
        /// 管理ID
        /// </summary>
        int Id { get; }

        /// <summary>
        /// 表示場面
        /// </summary>
        string Scene { get; }

        /// <summary>
        /// 対象RANK
        /// </summary>
        List<int> Ranks { get; }
    }
}
