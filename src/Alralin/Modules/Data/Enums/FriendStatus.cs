/*
 * What a friend is doing, from Starting (0) to Other (9), read through IFriendState.Status.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum FriendStatus
    {
        Starting = 0,
        DeckEdit = 1,
        Battle = 2,
        WatchingBattle = 3,
        Story = 4,
        Replay = 5,
        Shop = 6,
        PackOpen = 7,
        Movie = 8,
        Other = 9,
    }
}
