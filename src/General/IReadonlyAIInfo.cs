using Alralin.Modules.Managers;
using DeckEdit;
using Alralin.Modules.Managers.Tutorial;

namespace General
{
    /// <summary>
    /// AIデッキを表すインターフェイス
    /// </summary>
    public interface IReadonlyAIInfo
    {
        /// <summary>
        /// Read-only view of an AI deck.
        /// </summary>
        int Id { get; }
        string Name { get; }
        string ScriptName { get; }
    }
}
