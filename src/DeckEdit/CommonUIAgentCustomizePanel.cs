/*
 * Displays the deck's agent: its portrait, and the ability name, CP cost and OP value of the
 * agent's joker for the current custom id. Initialize stores the deck data and starts per-frame
 * watches on agentID and customID. Any change calls ChangeAgent, which fills the texts at once and
 * starts InitializeImage as a coroutine. InitializeImage loads a material and then a sprite from
 * the same path and assigns both together. It keeps the pending loads in disposables so that a
 * newer change can cancel an older one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;
using UniRx;


namespace DeckEdit
{
    /// <summary>
    /// デッキ編集 エージェント部分
    /// </summary>
    public class CommonUIAgentCustomizePanel : MonoBehaviour
    {
        /// <summary>
        /// エージェント画像
        /// </summary>
        [SerializeField]
        Image m_ImgAgent;
        /// <summary>
        /// Shows the name of the ability tied to the current joker.
        /// </summary>
        [SerializeField]
        Text m_TxtAbilityName;
        /// <summary>
        /// エージェントの消費CP
        /// </summary>
        [SerializeField]
        Text m_TxtCP;
        /// <summary>
        /// エージェントの消費OP
        /// </summary>
        [SerializeField]
        Text m_TxtOP;
        /// <summary>
        /// 要素ゲージパネルのボタン
        /// </summary>
        [SerializeField]
        Button m_ButtonPanel;
        /// <summary>
        /// 要素ゲージボタン
        /// </summary>
        [SerializeField]
        Button m_Button;
        /// <summary>
        /// Set by the owner; both m_Button and m_ButtonPanel invoke it, and when it is null their
        /// clicks do nothing.
        /// </summary>
        public UnityEngine.Events.UnityAction EventOnClick { get; set; }
        /// <summary>
        /// デッキデータ
        /// </summary>
        UserDeckData DeckData { get; set; }
        PosessionAgentInfo PosessionAgentInfo { get; set; }
        /// <summary>
        /// Subscription to the running InitializeImage coroutine; ChangeAgent disposes it before
        /// starting the next one.
        /// </summary>
        IDisposable Disposablse { get; set; }
        IDisposable DisposableSprite { get; set; }
        /// <summary>
        /// Pending material load. Disposing it before the material arrives also means the sprite
        /// load never starts, because that load is requested from inside the material callback.
        /// </summary>
        IDisposable DisposableMaterial { get; set; }
        /// <summary>
        /// エージェント変更が行われているか
        /// </summary>
        bool IsChangingAgent { get; set; }

        /// <summary>
        /// エージェント変更ボタンを無効化する
        /// </summary>
        public void DisabledUI()
        {
            m_Button.gameObject.SetActive(false);
            // Turning off raycastTarget on the panel's Image stops that Image from receiving
            // clicks for m_ButtonPanel.
            m_ButtonPanel.GetComponent<Image>().raycastTarget = false;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="deckData"></param>
        /// <returns></returns>
        public IEnumerator Initialize(UserDeckData deckData)
        {
            DeckData = deckData;
            // ObserveEveryValueChanged emits the current ids on its first check, so the starting
            // agent is drawn without a separate call.
            RegisterRelation(DeckData);
            yield break;
        }
        
        public IEnumerator InitializeImage(int agentId, int customId)
        {
            // Example: agentId 3 gives the path
            // Textures/DeckEdit/UI/userROM/atlas_deckEdit_pc_03/atlas_deckEdit_pc_03_00/atlas_deckEdit_pc_03_00
            // and the sprite name pc_03_00_01.
            var name = "atlas_deckEdit_pc_0" + agentId;
            var path = "Textures/DeckEdit/UI/userROM/" + name + "/" + name + "_00/" + name + "_00";
            // 前回のデータを破棄する
            if (DisposableMaterial != null)
            {
                DisposableMaterial.Dispose();
                DisposableMaterial = null;
            }

            // 画像読み込み
            DisposableMaterial = DeckEditHelper.LoadMaterialAsObservable(path)
                .Subscribe(material =>
                {
                    // 前回のデータを破棄する
                    if (DisposableSprite != null)
                    {
                        DisposableSprite.Dispose();
                        DisposableSprite = null;
                    }
                    // 画像読み込み
                    DisposableSprite = DeckEditHelper.LoadSpriteAsObservable(path, "pc_0" + agentId + "_00_01")
                        .Subscribe(sprite =>
                        {
                            // 読み込んだデータを適応させる
                            m_ImgAgent.sprite = sprite;
                            m_ImgAgent.material = material;
                            // The busy flag clears only when the sprite arrives. Until then,
                            // ChangeAgent cancels the pending sprite load before starting a new one.
                            IsChangingAgent = false;

                        })
                        .AddTo(this);
                })
                .AddTo(this);
            // Yields one frame and ends; the loads continue through their own subscriptions, so
            // the end of this coroutine does not mean the image has been applied.
            yield return null;
        }

        void RegisterRelation(UserDeckData deckData)
        {
            // Both watchers emit on their first check, so initialization calls ChangeAgent twice;
            // changing both ids in the same frame also triggers it twice.
            this.ObserveEveryValueChanged(_ => deckData.agentID)
                .Subscribe(id =>
                {
                    // The other id is read live from deckData, so each call uses both current
                    // values.
                    ChangeAgent(id, deckData.customID);
                })
                .AddTo(this);

            this.ObserveEveryValueChanged(_ => deckData.customID)
                .Subscribe(id =>
                {
                    ChangeAgent(deckData.agentID, id);
                })
                .AddTo(this);
            
            m_Button.OnClickAsObservable().Subscribe(_ =>
            {
                if (EventOnClick != null) EventOnClick();
            })
            .AddTo(this);
            m_ButtonPanel.OnClickAsObservable().Subscribe(_ =>
            {
                if (EventOnClick != null) EventOnClick();
            })
            .AddTo(this);
        }

        void ChangeAgent(int agentID, int customID)
        {
            // Changes that arrive while a load is pending replace it; the pending loads are cancelled.
            if (IsChangingAgent && DisposableSprite != null)
            {
                DisposableSprite.Dispose();
                DisposableSprite = null;
            }
            IsChangingAgent = true;
            // The texts below are set synchronously, so they can show the new agent before its
            // portrait has finished loading.
            PosessionAgentInfo = PossesionAgentManager.Instance.GetPosessionAgentInfo(agentID);
            if(Disposablse != null) Disposablse.Dispose();
            Disposablse = Observable.FromCoroutine(() => InitializeImage(agentID, customID))
                .Subscribe()
                .AddTo(this);
            // The joker is found from the owned agent's jokerID and the custom id; CP shows its
            // Cost, and OP comes from GetJokerJop for the same joker and custom id.
            var joker = StaticDataManager.Instance.GetJoker(PosessionAgentInfo.jokerID, customID);
            m_TxtAbilityName.text = StaticDataManager.Instance.GetAbility(joker.AbilityId).Name;
            m_TxtCP.text = joker.Cost.ToString();
            m_TxtOP.text = DeckEditHelper.GetJokerJop(joker.JokerId, joker.CustomId).ToString();
        }

    }
}
