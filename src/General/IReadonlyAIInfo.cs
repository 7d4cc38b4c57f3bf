/*
 * Read-only view of an AI deck: its id, name and script name.
 */
using Alralin.Modules.Managers;
using DeckEdit;

namespace General
{
    /// <summary>
    /// AIデッキを表すインターフェイス
    /// </summary>
    public interface IReadonlyAIInfo
    {
        int Id { get; }
        string Name { get; }
        string ScriptName { get; }
    }
}
