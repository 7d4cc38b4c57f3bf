using System.Collections.Generic;

namespace General
{
    /// <summary>
    /// 引数で渡されたデッキが何かしらの規制情報に引っかかっているかをチェックするインターフェース
    /// </summary>
    public interface IDeckRegulationChecker
    {
        /// <summary>
        /// 規制状態を取得
        /// </summary>
        /// <param name="targetDeck">規制情報を参照したい対象のデッキ中のカード一覧</param>
        DeckRegulationState Check(IEnumerable<int> targetDeck);
    }
}
