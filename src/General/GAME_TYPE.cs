/*
 * Tells a normal game apart from a game played only in events.
 */
namespace General
{
    public enum GAME_TYPE
    {
        NORMAL,     //通常のゲーム
        EVENT,      //イベント専用のゲーム
    }
}
