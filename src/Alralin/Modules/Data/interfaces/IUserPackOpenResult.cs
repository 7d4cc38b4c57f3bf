/*
 * Result of opening one pack: its id, two int-to-int maps named Cards and DustedCards, one bonus
 * entry, and read-only RP and Stone lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Alralin.Modules.Data.interfaces
{
    public interface IUserPackOpenResult
    {
        int PackId { get; }
        Dictionary<int, int> Cards { get; }
        Dictionary<int, int> DustedCards { get; }
        IUserPackOpenResultBonus BonusCards { get; }
        ReadOnlyCollection<int> RP { get; }
        ReadOnlyCollection<int> Stone { get; }
    }
}
