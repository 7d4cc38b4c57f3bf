/*
 * A debug card picker panel. In Awake it binds filter buttons found under fixed child paths:
 * element, category, rarity, version, race, gold/foil/token toggles and levels 1–3. It also builds
 * a fixed pool of list buttons sized to fill the list area and copies the non-null enabled cards
 * into a base list. Each filter setter stores its value and fades the unselected buttons to alpha
 * 0.3; the element, category, rarity, version and race setters also call CardListUpdate, which
 * rebuilds the filtered list and redraws from the first page. PageUpdate maps the window starting
 * at m_Index onto the pooled buttons, and a click reports the card id plus the current level and
 * gold/foil/token flags through the callback set by SetCallBack.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

using Alralin.Modules.StaticData;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;

namespace Battle.Dbg
{
	/// <summary>
	/// Cardselect.
	/// </summary>
	public class CardScrollView : MonoBehaviour
	{
		/// <summary>
		/// Signature of m_CallBack: card id, selected level, then the gold, foil and token flags,
		/// in that order.
		/// </summary>
		public delegate void UnityAction<T0, T1, T2, T3, T4>(T0 arg0, T1 arg1, T2 arg2, T3 arg3, T4 arg4);

		private static readonly string ObjPath_ButtonRoot	= "ListArea";
		private static readonly string ObjPath_LvButton 	= "Lv/ButtonLv";
		private static readonly string ObjPath_FilterArea	= "FilterArea/";
		
		private static readonly string ObjPath_TypeArea		= "TypeArea/";
		/// <summary>
		/// Entry i is bound to (CardColor)i in Awake, so the order here must follow the enum's
		/// numeric values.
		/// </summary>
		private static readonly string[] ObjPath_FiliterElement =
		{
			"FilterElement/ButtonAll",
			"FilterElement/ButtonRed",
			"FilterElement/ButtonYellow",
			"FilterElement/ButtonBlue",
			"FilterElement/ButtonGreen",
			"FilterElement/ButtonNone",			
		};
		/// <summary>
		/// Entry i is bound to (CardCategory)i; a path with no matching child is still registered,
		/// with a null image that the highlight loop skips.
		/// </summary>
		private static readonly string[] ObjPath_FiliterCategory =
		{
			"FilterCategory/All",
		    "FilterCategory/Monster",
		    "FilterCategory/Evolve",
		    "FilterCategory/Trigger",
		    "FilterCategory/Tacticse",
		    "FilterCategory/Intercept",
		    "FilterCategory/Joker",
		    "FilterCategory/Virus",
		};
		/// <summary>
		/// Entry i is bound to (CardRarity)i, so the order must follow that enum's numeric values.
		/// </summary>
		private static readonly string[] ObjPath_FiliterRarity =
		{
			"FilterRarity/All",
			"FilterRarity/C",
			"FilterRarity/UC",
			"FilterRarity/R",
			"FilterRarity/VR",
			"FilterRarity/SR",
			"FilterRarity/LR",
			"FilterRarity/Dummy_R1",
			"FilterRarity/Dummy_R2",
			"FilterRarity/PR"
		};
		/// <summary>
		/// Versions are not cast from the index: path i in ObjPath_FiliterVersion is bound to entry
		/// i here, so both arrays must keep the same order and length (nine each).
		/// </summary>
		private static readonly List<CardVersion> OriginalVersionList = new List<Alralin.Modules.StaticData.Types.CardVersion>
		{
			CardVersion.DUMMY,
			CardVersion.Ver1_0,
			CardVersion.Ver1_1,
			CardVersion.Ver1_2,
			CardVersion.Ver1_2EX,
			CardVersion.Ver1_3,
			CardVersion.Ver1_3EX1,
			CardVersion.Ver1_4,
			CardVersion.Ver1_4EX2
		};
		private static readonly string[] ObjPath_FiliterVersion =
		{
			"FilterVersion/All",
			"FilterVersion/v1_0",
			"FilterVersion/v1_1",
			"FilterVersion/v1_2",
			"FilterVersion/v1_2EX",
			"FilterVersion/v1_3",
			"FilterVersion/v1_3EX1",
			"FilterVersion/v1_4",
			"FilterVersion/v1_4EX2"
		};
		
		/// <summary>
		/// Awake appends the numbers 1 to 25 to this path to find each race button.
		/// </summary>
		private static readonly string ObjPath_FilterRace		= "FilterRace/Race";
		private static readonly string ObjPath_CardTypeButton	= "TextureType/ButtonGold";
		private static readonly string ObjPath_FoilTypeButton	= "FoilType/ButtonFoil";
		private static readonly string ObjPath_TokenTypeButton	= "TokenType/ButtonToken";

		private RectTransform	m_PrefabButton;
		private GameObject		m_ListArea;
		private Vector2			m_ContentSize;
		private Vector2			m_ButtonSize;

		/// <summary>
		/// Pool size, which is also the page size used by OnPageButton.
		/// </summary>
		private int				m_ButtonNum;
		/// <summary>
		/// Position in m_UseCardList of the card shown on the first pooled button.
		/// </summary>
		private int				m_Index;

		/// <summary>
		/// Filled once in Awake and never filtered; m_UseCardList is rebuilt from it on every
		/// filter change.
		/// </summary>
		private List<Card>		m_BaseCardList	= new List<Card>();
		private List<Card>		m_UseCardList	= new List<Card>();
		private List<Button>	m_Buttons		= new List<Button>();

		private Dictionary<CardColor, Image>	m_FilterElementButton	= new Dictionary<CardColor, Image>();
		private Dictionary<CardCategory, Image>	m_FilterCategoryButton	= new Dictionary<CardCategory, Image>();
		private Dictionary<CardRarity, Image>	m_FilterRarityButton	= new Dictionary<CardRarity, Image>();
		private Dictionary<CardVersion, Image>	m_FilterVersionButton	= new Dictionary<CardVersion, Image>();
		private Dictionary<CardRace, Image>		m_FilterRaceButton		= new Dictionary<CardRace, Image>();
		private Dictionary<int, Image>			m_LvButton				= new Dictionary<int, Image>();

		private Image	m_GoldButton;
		private Image	m_FoilButton;
		private Image	m_TokenButton;

		/// <summary>
		/// Stays null until SetCallBack; while it is null, AddCallBack leaves list buttons with no
		/// listener.
		/// </summary>
		private UnityAction<int, int, bool, bool, bool>	m_CallBack;

		// filter
		private bool				m_IsUnit;
		private CardColor			m_FilterElement;
		private CardCategory		m_FilterCategory;
		private CardRarity			m_FilterRarity;
		private CardVersion			m_FilterVersion;
		private CardRace			m_FilterRace;
		private bool				m_GoldType;
		private bool				m_FoilType;
		private bool				m_TokenType;
		private int					m_Lv;
		
		void Awake()
		{
			// The prefab's LayoutElement minimum size later sets the row size used to compute the
			// pool size.
			m_PrefabButton			= ResourceManager<DebugResource.ERes, GameObject>.Get(DebugResource.ERes.ListCardButton).GetComponent<RectTransform>();
			m_ListArea				= transform.FindChild(ObjPath_ButtonRoot).gameObject;

			// filter create.
			// 属性
			for (int i = 0 ; i < ObjPath_FiliterElement.Length ; ++ i)
			{
				Image image	= transform.FindChild(ObjPath_FilterArea + ObjPath_FiliterElement[i]).GetComponent<Image>();
				// Copied so each lambda captures its own value rather than the shared loop
				// variable.
				var index	= i;
				image.GetComponent<Button>().onClick.AddListener
				(
					() =>
					{
						SetElement((CardColor)index);
					}
				);
				
				m_FilterElementButton.Add((CardColor)i, image);
			}
			// 種類
			for (int i = 0 ; i < ObjPath_FiliterCategory.Length ; ++ i)
			{
				Image image	= null;
				// The category, rarity, version and race buttons may be absent; missing ones are
				// still added with a null image.
				var tran	= transform.FindChild(ObjPath_FilterArea + ObjPath_FiliterCategory[i]);
				if (tran != null)
				{
					image		= tran.GetComponent<Image>();
					var index	= i;
					image.GetComponent<Button>().onClick.AddListener
					(
						() =>
						{
							SetCategory((CardCategory)index);
						}
					);
				}
				
				m_FilterCategoryButton.Add((CardCategory)i, image);
			}
			// レアリティ
			for (int i = 0 ; i < ObjPath_FiliterRarity.Length ; ++ i)
			{
				Image image = null;
				var tran	= transform.FindChild(ObjPath_FilterArea + ObjPath_FiliterRarity[i]);
				if (tran != null)
				{
					image		= tran.GetComponent<Image>();
					var index	= i;
					image.GetComponent<Button>().onClick.AddListener
					(
						() =>
						{
							SetRarity((CardRarity)index);
						}
					);
				}
				
				m_FilterRarityButton.Add((CardRarity)i, image);
			}
			// バージョン
			for (int i = 0 ; i < ObjPath_FiliterVersion.Length ; ++ i)
			{
				Image image = null;
				var tran	= transform.FindChild(ObjPath_FilterArea + ObjPath_FiliterVersion[i]);
				if (tran != null)
				{
					image		= tran.GetComponent<Image>();
					var index	= i;
					image.GetComponent<Button>().onClick.AddListener
					(
						() =>
						{
							// A click maps the button index through OriginalVersionList to get the
							// version.
							SetVersion(OriginalVersionList[index]);
						}
					);
				}
				
				m_FilterVersionButton.Add(OriginalVersionList[i], image);
			}
			// 種族
			for (int i = 1 ; i < 26 ; ++ i)
			{
				Image image	= null;
				var tran	= transform.FindChild(ObjPath_FilterArea + ObjPath_FilterRace + i.ToString());
				if (tran != null)
				{
					image		= tran.GetComponent<Image>();
					var index	= i;
					image.GetComponent<Button>().onClick.AddListener
					(
						() =>
						{
							SetRace((CardRace)index);
						}
					);
				}
				
				m_FilterRaceButton.Add((CardRace)i, image);
			}
			
			m_GoldButton = transform.FindChild(ObjPath_TypeArea + ObjPath_CardTypeButton).GetComponent<Image>();
			m_GoldButton.GetComponent<Button>().onClick.AddListener
			(
				() =>
				{
					SetGold();
				}
			);
			
			m_FoilButton = transform.FindChild(ObjPath_TypeArea + ObjPath_FoilTypeButton).GetComponent<Image>();
			m_FoilButton.GetComponent<Button>().onClick.AddListener
			(
				() =>
				{
					SetFoil();
				}
			);
			
			m_TokenButton = transform.FindChild(ObjPath_TypeArea + ObjPath_TokenTypeButton).GetComponent<Image>();
			m_TokenButton.GetComponent<Button>().onClick.AddListener
			(
				() =>
				{
					SetToken();
				}
			);
			
			for (int i = 0 ; i < 3 ; ++i)
			{
				var level	= i + 1;
				// Builds paths such as "TypeArea/Lv/ButtonLv1", keyed by level 1 to 3.
				Image image	= transform.FindChild(ObjPath_TypeArea + ObjPath_LvButton + level).GetComponent<Image>();
				image.GetComponent<Button>().onClick.AddListener
				(
					() =>
					{
						SetLv(level);
					}
				);

				m_LvButton.Add(level, image);
			}

			m_ContentSize	= m_ListArea.GetComponent<RectTransform>().sizeDelta;
			
			m_ButtonSize	= new Vector2(m_PrefabButton.GetComponent<LayoutElement>().minWidth, m_PrefabButton.GetComponent<LayoutElement>().minHeight);
			// Rounds up so a partly visible last row is covered, e.g. height 500 with rows of 60
			// gives 8.33, so 9 buttons.
			m_ButtonNum		= (int)System.Math.Ceiling(m_ContentSize.y / m_ButtonSize.y);
			
			for (int i = 0 ; i < m_ButtonNum ; ++i)
			{
				Button button	= null;
				RectTransform buttonobj = UnityEx.CreateAddChildUGUI(m_ListArea, m_PrefabButton);
				
				button	= buttonobj.SafeGetComponent<Button>();
				// Placeholder label, overwritten by PageUpdate whenever the button shows a card.
				button.transform.GetChild(0).GetComponent<Text>().text = i.ToString();
				
				m_Buttons.Add(button);
			}
			
			// Unit mode is the default, so only monster-type cards are listed at start.
			m_IsUnit	= true;
			
			var card_db = new List<Card>(General.BaseCardInfoDB.EnableDataList());
			for (int i = 0, size = card_db.Count ; i < size ; ++ i)
			{
				var card = card_db[i];
				if(card != null)
				{
					m_BaseCardList.Add(card);
				}
			}
			
			// Init calls each filter setter, and most of them rebuild the list, so the list is
			// built several times here.
			Init();
			PageUpdate();
		}
		
		public void Init()
		{
			// Resets the page and every filter. SetRace(Dummy) always yields Dummy, because its
			// toggle also clears to Dummy when the value is equal.
			m_Index = 0;
			
			// 絞り込みリセット.
			SetElement(CardColor.Dummy);
			SetCategory(CardCategory.Dummy);
			SetRarity(CardRarity.Dummy);
			SetVersion(CardVersion.DUMMY);
			SetRace(CardRace.Dummy);
			SetGold(0);
			SetFoil(0);
			// Token defaults to on, and gold and foil to off.
			SetToken(1);
			SetLv(1);
		}
		
		/// <summary>
		/// Moves the window by value and clamps it. For example, with 25 cards and 9 buttons, an
		/// index of 12 becomes 16, so the last page shows cards 16–24; with fewer cards than
		/// buttons it stays 0.
		/// </summary>
		public void OnPageButton(int value)
		{
			m_Index += value;

			if(m_Index < 0)
			{
				m_Index = 0;
			}
			if(m_Index + m_ButtonNum > m_UseCardList.Count)
			{
				m_Index = System.Math.Max(0, m_UseCardList.Count - m_ButtonNum);
			}
			
			PageUpdate();
		}
		
		public void SetUnitSummons()
		{
			m_IsUnit	= true;
			
			// ユニットは属性指定なし
			m_FilterElement	= CardColor.Dummy;

			CardListUpdate();
		}
		
		public void SetCardDraw()
		{
			m_IsUnit	= false;
			
			// カードドローは属性指定なし
			m_FilterElement	= CardColor.Dummy;
			
			CardListUpdate();
		}
		
		
		
		private void PageUpdate()
		{
			for (int i = 0, size = m_Buttons.Count ; i < size ; ++i)
			{
				Button button = m_Buttons[i];
				// Pooled buttons past the end of the filtered list are hidden instead of
				// destroyed.
				if(m_Index + i >= m_UseCardList.Count)
				{
					button.gameObject.SetActive(false);
				}
				else
				{
					button.gameObject.SetActive(true);
					
					Card card = m_UseCardList[m_Index + i];
					// The buttons are reused, so the listener is replaced on each redraw to point
					// at the card now shown.
					AddCallBack(button, card);
					
					// The id is zero-padded to four digits, e.g. id 42 with name N shows "0042 :
					// N".
					button.transform.GetChild(0).GetComponent<Text>().text = card.CardId.ToString("0000") + " : " + card.Name;
				}
			}
		}
		
		
		/// Element.
		private void SetElement(CardColor value)
		{
			m_FilterElement	= value;
			
			foreach (var filterElement in m_FilterElementButton)
			{
				if (filterElement.Value == null)
				{
					continue;
				}
				
				var color	= filterElement.Value.color;
				// The selected key is drawn fully opaque and the others at 0.3; slots with a
				// missing button were skipped above.
				color.a		= filterElement.Key == m_FilterElement ? 1.0f : 0.3f;
				filterElement.Value.color	= color;
			}
			
			CardListUpdate();
		}
		
		/// Category.
		private void SetCategory(CardCategory value)
		{
			m_FilterCategory	= value;
			
			foreach (var filterCategory in m_FilterCategoryButton)
			{
				if (filterCategory.Value == null)
				{
					continue;
				}

				var color	= filterCategory.Value.color;
				color.a		= filterCategory.Key == m_FilterCategory ? 1.0f : 0.3f;
				filterCategory.Value.color	= color;
			}

			CardListUpdate();
		}
		
		/// Rarity.
		private void SetRarity(CardRarity value)
		{
			m_FilterRarity	= value;
			
			foreach (var filterRarity in m_FilterRarityButton)
			{
				if (filterRarity.Value == null)
				{
					continue;
				}
				
				var color	= filterRarity.Value.color;
				color.a		= filterRarity.Key == m_FilterRarity ? 1.0f : 0.3f;
				filterRarity.Value.color	= color;
			}

			CardListUpdate();
		}
		
		/// Version.
		private void SetVersion(CardVersion value)
		{
			m_FilterVersion	= value;
			
			foreach (var filterVersion in m_FilterVersionButton)
			{
				if (filterVersion.Value == null)
				{
					continue;
				}
				
				var color	= filterVersion.Value.color;
				color.a		= filterVersion.Key == m_FilterVersion ? 1.0f : 0.3f;
				filterVersion.Value.color	= color;
			}

			CardListUpdate();
		}
		
		/// Race.
		private void SetRace(CardRace value)
		{
			// Acts as a toggle: picking the race that is already selected clears the filter back
			// to Dummy.
			if (m_FilterRace == value)
			{
				m_FilterRace = CardRace.Dummy;
			}
			else
			{
				m_FilterRace = value;
			}
			
			foreach (var filterRace in m_FilterRaceButton)
			{
				if (filterRace.Value == null)
				{
					continue;
				}
				
				var color	= filterRace.Value.color;
				color.a		= filterRace.Key == m_FilterRace ? 1.0f : 0.3f;
				filterRace.Value.color		= color;
			}

			CardListUpdate();
		}
		
		/// Gold.
		private void SetGold(int dummy = -1)
		{
			// The default of -1 (a button click) flips the flag; Init passes 0 for off, and any
			// other value sets it on.
			if(dummy == -1)
			{
				m_GoldType	= !m_GoldType;
			}
			else
			{
				m_GoldType	= dummy == 0 ? false : true;
			}

			// Unlike the list filters, these flags do not rebuild the list; they only change the
			// values passed to the callback.
			var color	= m_GoldButton.color;
			color.a		= m_GoldType ? 1.0f : 0.3f;
			m_GoldButton.color	= color;
		}
		
		/// Foil.
		private void SetFoil(int dummy = -1)
		{
			if(dummy == -1)
			{
				m_FoilType	= !m_FoilType;
			}
			else
			{
				m_FoilType	= dummy == 0 ? false : true;
			}
			
			var color	= m_FoilButton.color;
			color.a		= m_FoilType ? 1.0f : 0.3f;
			m_FoilButton.color	= color;
		}
		
		/// Token.
		private void SetToken(int dummy = -1)
		{
			if(dummy == -1)
			{
				m_TokenType	= !m_TokenType;
			}
			else
			{
				m_TokenType	= dummy == 0 ? false : true;
			}
			
			var color	= m_TokenButton.color;
			color.a		= m_TokenType ? 1.0f : 0.3f;
			m_TokenButton.color	= color;
		}

		private void SetLv(int lv)
		{
			m_Lv	= lv;
			
			// Reads keys 1 to Count, so this relies on Awake registering levels 1 to 3 with no
			// gaps.
			for (int i = 0, size = m_LvButton.Count ; i < size ; i++)
			{
				var lvLevel = i + 1;
				
				// The selected level is shown white and opaque, and the others gray at alpha 0.3.
				var color = m_LvButton[lvLevel].color;
				if (lvLevel == m_Lv)
				{
					color		= Color.white;
					color.a		= 1.0f;
				}
				else
				{
					color		= Color.gray;
					color.a		= 0.3f;
				}
				m_LvButton[lvLevel].color	= color;
			}
		}



		/// 検索条件に合わせてカードリストを再検索.
		private void CardListUpdate()
		{
			m_UseCardList.Clear();
			
			// リストを作り直す.
			// ※ 効率は悪いが、検索条件が細かくなっているので、
			//    リストとして作り直してる.
			for (int i = 0, size = m_BaseCardList.Count ; i < size ; i++)
			{
				var baseCard = m_BaseCardList[i];
				
				// ユニットorカード絞り込み.
				if
				(
					(m_IsUnit == true || m_FilterRace != CardRace.Dummy) &&
					(baseCard.Category != CardCategory.Monster &&
					 baseCard.Category != CardCategory.EvoMonster &&
					 baseCard.Category != CardCategory.Virus))
				{
					// In unit mode, or whenever a race is chosen, anything other than Monster,
					// EvoMonster or Virus is dropped.
					continue;
				}

				// 属性（rcbgn）絞り込み
				if
				(
					m_FilterElement != CardColor.Dummy && m_FilterElement != baseCard.Color
				)
				{
					// Dummy stands for "any element"; otherwise the card's color must match
					// exactly.
					continue;
				}
				
				// カテゴリー抜き出し.
				if
				(
					m_FilterCategory != CardCategory.Dummy && m_FilterCategory != baseCard.Category
				)
				{
					continue;
				}

				// レアリティ指定.
				if
				(
					m_FilterRarity != CardRarity.Dummy && m_FilterRarity != baseCard.Rarity
				)
				{
					continue;
				}

				// バージョン指定.
				if
				(
					m_FilterVersion != CardVersion.DUMMY && m_FilterVersion != baseCard.ReleaseVer
				)
				{
					// The version is compared with the card's ReleaseVer, and DUMMY means any
					// version.
					continue;
				}

				// 種族抜き出し.
				if
				(
					(baseCard.Category == CardCategory.Monster || baseCard.Category == CardCategory.EvoMonster || baseCard.Category == CardCategory.Virus) &&
					(m_FilterRace != CardRace.Dummy && m_FilterRace != baseCard.Race)
				)
				{
					// Only monster-type cards are checked for race; other cards were already
					// removed above whenever a race is set.
					continue;
				}

				m_UseCardList.Add(baseCard);
			}
			
			// Any filter change sends the view back to the first page.
			m_Index	= 0;
			PageUpdate();
		}

		/// Set Callback.
		public void SetCallBack(UnityAction<int, int, bool, bool, bool> callback)
		{
			m_CallBack	= callback;
			
			// Rewires only the page currently shown; later pages get the callback through
			// AddCallBack when PageUpdate draws them.
			for (int i = 0, size = m_Buttons.Count ; i < size ; ++i)
			{
				if (m_Index + i >= m_UseCardList.Count)
				{
					break;
				}

				var card	= m_UseCardList[m_Index + i];
				var button	= m_Buttons[i];
				AddCallBack(button, card);
			}
		}
		
		void AddCallBack(Button button, Card card)
		{
			// Clears earlier listeners so a reused button fires only for the card it now shows.
			button.onClick.RemoveAllListeners();
			if(m_CallBack != null)
			{
				button.onClick.AddListener
				(
					() =>
					{
						// The id is read from the captured card when clicked.
						Select(card.CardId);
					}
				);
			}
		}

		void Select(int id)
		{
			if(m_CallBack != null)
			{
				// Level and flags are read at click time, so a toggle changed after the page was
				// drawn still applies.
				m_CallBack(id, m_Lv, m_GoldType, m_FoilType, m_TokenType);
			}
		}
	}
}
