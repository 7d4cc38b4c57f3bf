/*
 * Enumerates the ways a battle can be decided, with KO numbered zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    /// <summary>
    /// 決着の種類
    /// </summary>
    public enum ResultType
    {
        KO = 0,
        RoundLimit,
        Surrender,
        DoubleKO,
        DisConnection,
        TriggerKO,
        TimeOver,
    }
}
