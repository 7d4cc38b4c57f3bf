/*
 * Base behaviour for one filter toggle. Initialize stores the filter data, the element id and the
 * change callback. It then labels the toggle using the helper's name lookup, sets the starting
 * state without notifying, and subscribes to later changes. User clicks and SetToggleStateWithSE
 * both lead to ChangeValue, which reports to the callback first and then, when asked, plays a
 * touch or cancel sound.
 */
using UnityEngine;
using UnityEngine.UI;
using DeckEdit;
using UniRx;
using System.Collections;
using System;
using Alralin.Modules.StaticData.Types;
namespace DeckFilter
{
    /// <summary>
    /// フィルタ要素各トグルのプレハブとして渡すクラス
    /// </summary>
    public abstract class ADeckFilterToggleObject : MonoBehaviour,IDeckFilterToggleObject
    {
        [SerializeField]
        protected Toggle m_Toggle;
        [SerializeField]
        protected Text m_Text;

        /// <summary>
        /// 自身のデッキソートデータ
        /// </summary>
        public IFilterData FilterData{get;protected set;}
        /// <summary>
        /// 自身のデッキソート要素ID
        /// </summary>
        public int ElementId{get;private set;}

        public Toggle Toggle{
            get{
                return m_Toggle;
            }
        }

        /// <summary>
        /// トグルの値が変化したら呼ばれる
        /// トグル要素はコレを呼ぶ前に情報変更されている
        /// </summary>
        protected Action<ADeckFilterToggleObject,bool> OnValueChanged { get; set; }

        /// <summary>
        /// toggle prefab の生成を行う
        /// </summary>
        /// <param name="filterData"> 要素の対象となるソート情報</param>
        /// <param name="elementId"> 自身の要素情報</param>
        /// <param name="defaultIsOn"> 初期状態の値 </param>
        /// <param name="onValueChanged"> toggle の値が変更された時のコールバック</param>
        /// <returns></returns>
        public virtual IEnumerator Initialize(
            IFilterData filterData, 
            int elementId, 
            bool defaultIsOn,
            Action<ADeckFilterToggleObject,bool> onValueChanged
        )
        {
            FilterData = filterData;
            ElementId = elementId;
            OnValueChanged = onValueChanged;

            // 名前設定
            var name = DeckFilterHelper.GetFilterElementName(filterData.FilterType, elementId);
            // When the helper finds no name for this element id, an error is logged and "-" is
            // shown instead, so the label still gets text.
            if( name == null )
            {
				Debug.LogError( "filter element no is invalid : " + elementId );
				name = "-";
            }
            m_Text.text = name;

            //初期値設定
            Toggle.Set(defaultIsOn, false);

            // 値が変わった時の処理
            Toggle
                .OnValueChangedAsObservable()
                .Skip(1)
                .Subscribe(isOn=>{
                    // Every change that reaches this subscription plays a sound effect.
                    ChangeValue(isOn, true);
                })
                .AddTo(this);

            yield break;
        }

        /// <summary>
        /// There are three paths. With no callback, only the state is set. With a callback and no
        /// sound, the state is set silently and ChangeValue is called directly. With both, the
        /// change event is left to fire and reaches the subscription, which calls ChangeValue(isOn,
        /// true). For example, (true, false, true) turns the toggle on silently and reports true
        /// without a sound.
        /// </summary>
        public virtual void SetToggleStateWithSE(bool isOn, bool isPlaySE, bool isSendCallback)
        {
            if(isSendCallback){
                if(!isPlaySE){
                    Toggle.Set(isOn, false);
                    ChangeValue(isOn, isPlaySE);
                } else 
                    Toggle.Set(isOn, true);
            } else {
                Toggle.Set(isOn, false);
            }
        }

        protected virtual void ChangeValue(bool isOn, bool isPlaySE){
            // The callback is invoked with no null check, so Initialize must have stored a
            // non-null callback before any change arrives.
            OnValueChanged(this, isOn);
            
            // SE再生
            if(isPlaySE){
                if(isOn){
                    SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play( General.CommonSEManager.CueId.kTouch );
                }else{
                    SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play( General.CommonSEManager.CueId.kCancele );
                }
            }
        }

    }
}
