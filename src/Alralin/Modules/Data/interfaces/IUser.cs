/*
 * Read-only user profile: name, description, birth date, avatar, Rank, Ap, Rp, Stone, monthly shop
 * spend and id, and several flags, with OnChanged for change notice. No property has a setter, so
 * through this interface values change only by the Set and Inc methods, each of which takes an
 * Action<Exception> callback; SetHoneypot and IncCheatRanking take nothing but that callback.
 */
using System;

namespace Alralin.Modules.Data.interfaces
{
    public interface IUser
    {
        event EventHandler OnChanged;

        string Name { get; }
        string Description { get; }
        DateTime DateOfBirth { get; }
        int AvatarId { get; }
        int Rank { get; }
        int Ap { get; }
        int Rp { get; }
        int Stone { get; }
        bool IsHoneypot { get; }
        int CheatRanking { get; }
        bool HasDorbetorKey { get; }
        int ShopMonthSpent { get; }
        string ShopMonthId { get; }

        void SetName(string name, Action<Exception> callback);
        void SetDescription(string description, Action<Exception> callback);
        void SetDateOfBirth(DateTime dateOfBirth, Action<Exception> callback);
        void SetAvatarId(int avatarid, Action<Exception> callback);
        void SetHoneypot(Action<Exception> callback);
        void IncCheatRanking(Action<Exception> callback);
    }
}
