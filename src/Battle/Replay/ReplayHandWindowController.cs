/*
 * Shows a copy of the local player's hand during replay. Awake collects the blank slot transforms
 * and caches the player from the battle context. Start ties the cemetery count display to the
 * player's cemetery. Open shows the window and builds one card object per hand card, each placed
 * on the next blank slot. Close deactivates those cards, drops them from the list and hides the
 * window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Events.Custom;
using Alralin.Modules.Game.Network;
using UnityEngine.EventSystems;

namespace Battle.Replay
{
    /// <summary>
    /// リプレイ時の手札表示.
    /// </summary>
    public class ReplayHandWindowController : MonoBehaviour
    {
        static readonly string ObjPath_CardBlankRoot = ("CardBlanks");
        static readonly string ObjPath_CemeteryCount = ("CemeteryCount");

        static readonly float CardScale = 1f;

        private HandCardInstantiatorController m_InstantiatorController;

        private PlayerController m_Player;

        private List<Transform> m_CardBlanks = new List<Transform>();
        private List<HandCardController> m_HandCards = new List<HandCardController>();

        private void Awake()
        {
            m_InstantiatorController = transform.SafeGetComponent<HandCardInstantiatorController>();

            var blankRoot = transform.FindChild(ObjPath_CardBlankRoot);
            // Every direct child of the blank root becomes a slot, in hierarchy order.
            foreach (Transform blank in blankRoot) {
                m_CardBlanks.Add(blank);
            }

            m_Player = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf;
        }

        // Use this for initialization
        void Start()
        {
            m_Player.Cemetery.AddEvent(transform.FindChild(ObjPath_CemeteryCount).GetComponent<General.SimpleNumberViewer>().OnValueChange);
        }

        public void Open()
        {
            gameObject.SetActive(true);

            // 手札情報取得
            var playerHands = m_Player.Hands;
            for (int i = 0; i < playerHands.HandCount; i++)
            {
                CardInfo card = new CardInfo();
                // A new CardInfo is filled through Copy, so the flags AddCard sets land on this
                // new object.
                card.Copy(playerHands.Hands[i].CardInfo);
                AddCard(card);
            }
        }

        public void Close()
        {
            foreach (var card in m_HandCards) {
                card.ObjectActivateChange(false);
            }
            // Clearing the list resets the slot index that AddCard uses, so the next Open starts
            // again at the first blank.
            m_HandCards.Clear();

            gameObject.SetActive(false);
        }

        private HandCardController AddCard(CardInfo cardInfo)
        {
            cardInfo.SetIsUse(true);
            // The slot is chosen by the current card count, so the n-th card goes to the n-th
            // blank. This needs at least as many blanks as hand cards.
            var blankTs = m_CardBlanks[m_HandCards.Count];

            var newControl = m_InstantiatorController.Instantiate(false);
            newControl.Initialize(cardInfo);
            newControl.ParameterUpdate(cardInfo);
            newControl.SetNumberVisible(true);
            newControl.SetIsMove(false);

            newControl.transform.position = blankTs.position;
            newControl.SetScale(CardScale);

            newControl.gameObject.SetActive(true);

            m_HandCards.Add(newControl);

            return newControl;
        }
    }
}
