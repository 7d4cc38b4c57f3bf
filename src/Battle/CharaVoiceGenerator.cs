/*
 * Turns an agent id into a character voice bank name and passes it to CharaVoiceManager.Create.
 */
using UnityEngine;

namespace Battle
{
public class CharaVoiceGenerator : MonoBehaviour
{
    /// <summary>
    /// Indexed directly by agentId, so the valid ids are 0 to 7. Ids 0 and 1 share one bank.
    /// </summary>
    static readonly string[] BankNames = new string[8]
    {
        "BANK_BATTLE_JIN",
        "BANK_BATTLE_JIN",
        "BANK_BATTLE_AYAKA",
        "BANK_BATTLE_KOUHEI",
        "BANK_BATTLE_MARINE",
        "BANK_BATTLE_GUNJI",
        "BANK_BATTLE_SAYA",
        "BANK_BATTLE_TOKIYA",
    };

    public static CharaVoiceManager Create(int agentId)
    {
        return CharaVoiceManager.Create(BankNames[agentId]);
    }
}
}
