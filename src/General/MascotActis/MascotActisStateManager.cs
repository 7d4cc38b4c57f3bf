/*
 * Holds the mascot's single shared state as a reactive property that other components watch and
 * change. It starts as INOPERABLE, and StateChange logs and sets a new value. Subscribers of
 * StateChangeAsObservable get the current value on subscribing and then each change, while setting
 * the state it already has emits nothing.
 */
using System;
using UnityEngine;
using UniRx;

namespace General.MascotActis
{
    public class MascotActisStateManager : SingletonMonoBehaviour<MascotActisStateManager>
    {
        public enum ACTIS_STATE
        {
            INOPERABLE, // 操作不可(モデル読込中・シーン変更中) 
            HIDE, // 非表示(操作不可) 
            SHOW, // 表示中(操作不可) 
            OPERABLE, // 操作可 
            MESSAGESKIP, // メッセージスキップ中 
            SCENECHANGE, // シーン変更中(操作不可) 
        }

        ReactiveProperty<ACTIS_STATE> State = new ReactiveProperty<ACTIS_STATE>(ACTIS_STATE.INOPERABLE);

        public IObservable<ACTIS_STATE> StateChangeAsObservable()
        {
            return State.AsObservable();
        }

        public void StateChange(ACTIS_STATE newState)
        {
            Debug.Log($"Chage State at {newState.ToString()}");
            State.Value = newState;
        }

        public ACTIS_STATE GetState()
        {
            return State.Value;
        }
    }
}
