/*
 * Two-value enum: Added is 0 and Removed is 1.
 */
namespace Alralin.Modules.Friend.Data
{
    public enum FriendChangeType
    {
        Added,
        Removed
    }
}
