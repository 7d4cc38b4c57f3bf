/*
 * Lists the list animations as in and out pairs for the window, the pack and the card. The six
 * members before MAX mean MAX equals 6.
 */
namespace PackOpen
{
    /// <summary>
    /// リストアニメーションの種別
    /// </summary>
    public enum eLIST_ANIM_TYPE
    {
        WINDOW_IN,
        WINDOW_OUT,

        PACK_IN,
        PACK_OUT,

        CARD_IN,
        CARD_OUT,

        MAX
    }
}
