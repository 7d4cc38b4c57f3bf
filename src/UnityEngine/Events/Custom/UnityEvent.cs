/*
 * Concrete, serializable UnityEvent subclasses, one per parameter list, so these events can be
 * declared as fields and wired in the Inspector. Some carry plain ints, int pairs or an int array,
 * and others carry types from the Battle namespaces.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using Battle;
using Battle.Network;

namespace UnityEngine.Events.Custom
{
    /// <summary>
    /// GameObject型のイベント
    /// </summary>
    [Serializable]
    public class UnityEventGameObject : UnityEvent<GameObject>
    {
    }
    [Serializable]
    public class UnityEventCustom<T>: UnityEvent<T>
    {
    }
    [Serializable]
    public class UnityEventInt: UnityEvent<int>
    {
    }
    /// <summary>
    /// Same two-int signature as UnitOverrideEvent; separate types keep the fields distinct.
    /// </summary>
    [Serializable]
    public class UnitEvoluteEvent : UnityEvent<int,int>
    {
    }
    [Serializable]
    public class UnitOverrideEvent : UnityEvent<int,int>
    {
    }
    [Serializable]
    public class AttackedFromOpponentEvent : UnityEvent<int>
    {
    }
    [Serializable]
    public class BlockedOpponentEvent : UnityEvent<int>
    {
    }
    /// <summary>
    /// Takes no arguments, unlike the other opponent events.
    /// </summary>
    [Serializable]
    public class UnBlockedOpponentEvent : UnityEvent{
    }
    [Serializable]
    public class UnitDrivedOpponentEvent : UnityEvent<int>{
    }
    [Serializable]
    public class DrawedCardFromLibraryOpponentEvent : UnityEvent<int>{
    }
    [Serializable]
    public class SettedTriggerOpponentEvent : UnityEvent<int>{
    }
    [Serializable]
    public class WithdrawnUnitOpponentEvent : UnityEvent<int>{
    }
    [Serializable]
    public class MatchingInfoEvent : UnityEvent<SyncBattleStartInfo> { 
    }
    [Serializable]
    public class UnitEvent : UnityEvent<Unit> {
    }
    /// <summary>
    /// Passes an array, so every listener receives the same array instance.
    /// </summary>
    [Serializable]
    public class DamageFromOpponentEvent : UnityEvent<int[]>
    {
    }
}
