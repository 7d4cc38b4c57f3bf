/*
 * Getter-only view of one CPU opponent, giving its character, joker, joker custom, deck and agent
 * rank ids, plus its joker level, AI script and name.
 */
namespace General
{
    public interface IReadonlyCPUInfo
    {
        int Id { get; }
        int CharacterId { get; }
        int JokerId { get; }
        int JokerCustomId { get; }
        int JokerLv { get; }
        int DeckId { get; }
        string AiScript { get; }
        int AgentRankId { get; }
        string Name { get; }
    }
}
