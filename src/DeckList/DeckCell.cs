/*
 * Shows one saved deck as a list cell. SetData fills the title, loads the agent's icon and
 * computes a deck total from card values plus a joker value. It then draws one colour bar segment
 * per card colour, with a black filler up to 40 cards. It also marks invalid decks as unusable and
 * swaps button sprites when the drag manager enters or leaves delete or name-edit mode. Selecting
 * the cell hands the deck id to the list controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DeckEdit;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Alralin.Modules.StaticData.Types;

namespace DeckList
{
    public class DeckCell : MonoBehaviour
    {
        /// <summary>
        /// Changed only by ChangeEmptyImage.
        /// </summary>
        public bool isEmpty = false;

        public DeckEdit.UserDeckData deckData { get; private set; }

        [SerializeField]
        private Text deckTitle;
        [SerializeField]
        private Image agentIcon;
        [SerializeField]
        private Text dobText;

        [SerializeField]
        private GameObject deckArea;
        [SerializeField]
        private GameObject empty;
        [SerializeField]
        private GameObject unusable;

        [SerializeField]
        private GameObject colorBar;
        [SerializeField]
        private GameObject colorBarArea;

        [SerializeField]
        private Sprite spriteNormal;

        [SerializeField]
        private Sprite spritePressed;

        public Text DeckTitle
        {
            get
            {
                return deckTitle;
            }
        }

        public Text DOBText
        {
            get
            {
                return dobText;
            }
        }

        public IEnumerator Initialize(UserDeckData data)
        {
             yield return SetData(data);
        }

        public void UpdateDeckTitle(string newTitle)
        {
            deckTitle.text = newTitle;
        }

        public IEnumerator SetData(UserDeckData data)
        {
            deckData = data;
            deckTitle.text = data.DeckName;

            // The result is used without a null check, so data.agentID must resolve to an agent
            // info.
            var agentInfo = UserDataManager.Instance.m_PossesionAgentManager.posessionAgentInfos.GetAgentInfo(data.agentID);

            // Yielding here waits for the icon sprite to load before the remaining setup runs.
            yield return DeckEditHelper.LoadSpriteAsObservable(
                DeckListDefine.deckListIconFilePath,
                agentInfo.agentDeckListIconFileName
            ).StartAsCoroutine(sprite =>
            {
                agentIcon.sprite = sprite;
            });

            var jop = DeckEditHelper.GetJokerJop(data.agentID, data.customID);
            // Each entry adds its card's value times its count, and the joker value is added last.
            // For example, entries of value 3 with 2 copies and value 5 with 1 copy, plus a joker
            // value of 4, give 6 + 5 + 4 = 15.
            var dob =
                data.DeckCardInfos.Sum(info => DeckEditHelper.GetCardOp(info.UserCard.CardId) * info.PossesionCount)
                + jop;

            dobText.text = dob.ToString();

            Dictionary<CardColor, int> structures = SingletonMonoBehaviour<DeckListController>.Instance.GetCardStructureDictionay(data);
            // Adds one bar segment per colour entry, in the dictionary's enumeration order.
            foreach (var structure in structures)
            {
                Color barColor = DeckEditDefine.GetCardElementColor(structure.Key);
                SetColorBar(structure.Value, barColor);
            }
            var carTotalAmount = structures.Select(structure => structure.Value).Sum();
            // For example, colours totalling 35 cards get a black segment of 5. A total of 40 or
            // more adds no filler.
            if (carTotalAmount < 40)
            {
                SetColorBar(40 - carTotalAmount, Color.black);
            }

            // A deck with no Deck object is never marked unusable.
            if (deckData.Deck != null && !deckData.Deck.IsValid)
            {
                unusable.SetActive(true);
            }

            // Both observers emit the current flag at once, so the sprites match the mode as soon
            // as data is set.
            this.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<DeckDragManager>.Instance.isDeleteMode)
                .Subscribe(isSelectingDeck =>
                {
                    SpriteSwap(isSelectingDeck);
                }).AddTo(this);

            this.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<DeckDragManager>.Instance.isEditDeckNameMode)
                .Subscribe(isSelectingDeck =>
                {
                    SpriteSwap(isSelectingDeck);
                }).AddTo(this);
        }

        public void ChangeEmptyImage(bool isActive)
        {
            // The deck area and the empty placeholder are shown as opposites, and isEmpty mirrors
            // the placeholder.
            deckArea.SetActive(!isActive);
            empty.SetActive(isActive);
            isEmpty = isActive;
        }

        public void SelectDeck()
        {
            SingletonMonoBehaviour<DeckListController>.Instance.SelectDeck(deckData.deckID);
        }

        private void SetColorBar(int amount, Color barColor)
        {
            // Each call instantiates a new segment from the colorBar template under colorBarArea.
            // Nothing here removes earlier segments.
            var cb = UnityEx.CreateAddChild(colorBarArea, colorBar);
            cb.GetComponent<Image>().color = barColor;

            var preferredWidth = cb.GetComponent<LayoutElement>().preferredWidth;
            // The template's preferred width is scaled by amount divided by the valid deck size.
            // For example, a width of 400 with 10 cards out of 40 gives a segment 100 wide.
            cb.GetComponent<LayoutElement>().preferredWidth = preferredWidth * ((float)amount / (float)DeckEdit.DeckEditDefine.VALID_CARD_COUNT_IN_DECK);
        }

        private void SpriteSwap(bool isSelectingDeck)
        {
            var ss = new SpriteState();
            // While a mode is active, the pressed sprite is shown both at rest and on highlight.
            ss.highlightedSprite = isSelectingDeck ? spritePressed : spriteNormal;
            ss.pressedSprite = spritePressed;
            ss.disabledSprite = spriteNormal;

            var btn = GetComponent<Button>();
            btn.spriteState = ss;
            btn.image.sprite = isSelectingDeck ? spritePressed : spriteNormal;
        }
    }
}
