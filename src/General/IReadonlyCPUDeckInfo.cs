/*
 * Getter-only view of a CPU deck, giving its id, name and list of card ids.
 */
using System.Collections.Generic;

namespace General
{
    public interface IReadonlyCPUDeckInfo
    {
        int Id { get; }
        string Name { get; }
        List<CardID> CardIds { get; }
    }
}
