/*
 * Picks how the static card list is filtered: no filter, limited-period, PR, or by card id.
 */
namespace General
{
    public enum STATIC_CARD_FILTER_TYPE
    {
        NONE,

        DISCHARGE_VER,          //期間限定フィルター
        PR_RELEASE_VER,         //PRフィルター

        ID,                     //カードIDで指定する場合
    }
}
