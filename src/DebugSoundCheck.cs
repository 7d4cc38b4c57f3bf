/*
 * Debug screen for auditioning monster voice data: Start gathers every Monster and EvoMonster
 * card, places five draggable IMGUI windows and starts two coroutines, one animating a loading
 * message and one loading battle resources and then voice data. OnGUI shows only the loading box
 * until the voice load callback sets m_ready. The select window lists cards passing the color and
 * version toggles, and picking a card fills the info, bank and ability windows, which play cues
 * through m_unitVoiceController and stay empty while it is null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;
using Battle;
using Alralin.Modules.Data.interfaces;
using System;
using UnityEngine.SceneManagement;
using System.Linq;

public class DebugSoundCheck : MonoBehaviour
{
	private bool m_readyBattleResource = false;
	private bool m_ready = false;

	private List<ICard>			m_monsterList = new List<ICard> ();
	private List<uint>			m_monsterCardIDList = new List<uint>();
	private List<ICard>			m_loadSoundDataCardList;
	private List<ICard>			m_displayMonsterList;
	private Alralin.Modules.StaticData.Data.Card			m_choicedMonsterCard = null;
	private AbilityInfo			m_choiceAbilityInfo = null;
	private UnitVoiceController	m_unitVoiceController = null;

	private Rect	m_monsterSelectWindowPos = new Rect(5, 50, 300, 550);
	private Vector2	m_monsterListScrollPos = new Vector2(0, 0);

	private Rect	m_choicedMonsterInfoWindowPos = new Rect(310, 50, 250, 550);
	private Rect	m_choiceAbilityInfoWindowPos = new Rect(5, 50, 250, 200);

	private string	m_loadingText	= string.Empty;

	private Rect	m_bankListWindowPos	= new Rect(5, 50, 250, 350);

	private Rect					m_filterWindowPos = new Rect(5, 50, 250, 400);
	/// <summary>
	/// One entry per distinct color or version found among the non-null monster cards, each
	/// starting true, so every card is listed at first.
	/// </summary>
	private Dictionary<CardColor, bool> 			m_filterColor = new Dictionary<CardColor, bool>();
	private Dictionary<CardDischargeVersion, bool>	m_filterVersion = new Dictionary<CardDischargeVersion, bool>();
	/// <summary>
	/// Sticky flag: any toggle change sets it, and it stays true until UpdateMonsterList rebuilds
	/// the display list and clears it.
	/// </summary>
	private bool	m_changeFilterCondition;

	private bool	m_foilSound;

	/// <summary>
	/// IMGUI matches windows across frames by ID, so each of the five windows needs its own value.
	/// </summary>
	private static int WINDOW_ID_MONSTER_SELECT		= 1;
	private static int WINDOW_ID_CHOICED_MONSTER_INFO	= 2;
	private static int WINDOW_ID_BANK_LIST	= 3;
	private static int WINDOW_ID_CHOICE_ABILITY_INFO = 4;
	private static int WINDOW_ID_FILTER		= 5;

	void Start()
	{
        ReadOnlyCollection<int> collection = StaticDataManager.Instance.GetCardIds((ICard card) =>
        {
            return card.Category == CardCategory.Monster || card.Category == CardCategory.EvoMonster;
        }, false);

        List<ICard> tmp = new List<ICard>();
        foreach (int i in collection)
        {
            tmp.Add(StaticDataManager.Instance.GetCard(i));
            m_monsterCardIDList.Add((uint)i);
        }

        // The copy already holds every card and this loop appends them all again, so for N cards
        // the load list has 2N entries, and the ID list gains each ID offset by
        // CardID.FOIL_IDENTIFIER after the N plain IDs.
        m_loadSoundDataCardList = new List<ICard>(tmp);
        foreach (var item in tmp)
        {
            m_loadSoundDataCardList.Add(item);
            m_monsterCardIDList.Add((uint)item.CardId + CardID.FOIL_IDENTIFIER);
        }

        Debug.Log("List Size = " + m_monsterList.Count);
        // Fills m_monsterList, the unfiltered source for display and filtering; this loop also
        // appends the plain IDs once more, leaving 3N IDs for the voice load.
        foreach (int item in collection)
        {
            m_monsterList.Add(StaticDataManager.Instance.GetCard(item));
            m_monsterCardIDList.Add((uint)item);
        }

        m_displayMonsterList = new List<ICard>(m_monsterList);

        // Pins the bank list to the right screen edge and hangs the others off it: on a 1280 px
        // wide screen the bank list sits at x 1030, the info window at 1030 - 250 - 5 = 775, the
        // ability window at y 50 + 350 + 5 = 405 and the filter window at x 5 + 300 + 5 = 310.
        m_bankListWindowPos = new Rect(Screen.width - m_bankListWindowPos.width, 50, m_bankListWindowPos.width, m_bankListWindowPos.height);
		m_choicedMonsterInfoWindowPos = new Rect(m_bankListWindowPos.x - m_choicedMonsterInfoWindowPos.width - 5, 50, m_choicedMonsterInfoWindowPos.width, m_choicedMonsterInfoWindowPos.height);
		m_choiceAbilityInfoWindowPos = new Rect(m_bankListWindowPos.x, m_bankListWindowPos.y + m_bankListWindowPos.height + 5, m_choiceAbilityInfoWindowPos.width, m_choiceAbilityInfoWindowPos.height);

		m_filterWindowPos = new Rect(m_monsterSelectWindowPos.x + m_monsterSelectWindowPos.width + 5, 50, m_filterWindowPos.width, m_filterWindowPos.height);

		foreach( var card in m_monsterList )
		{
			if( card == null )
				continue;

			if( !m_filterColor.ContainsKey(card.Color))
				m_filterColor.Add(card.Color, true);

			if( !m_filterVersion.ContainsKey(card.DischargeVer) )
				m_filterVersion.Add(card.DischargeVer, true);
		}

		m_readyBattleResource = false;
		StartCoroutine( Update_LodingText() );
		StartCoroutine( LoadData() );
	}

	void OnGUI()
	{
		if( GUI.Button(new Rect(10, 10, 50, 30), "戻る") )
			SceneManager.LoadScene("DebugRoot");

		if( !m_ready )
		{
			Display_Loading();
			return;
		}

		m_monsterSelectWindowPos = GUI.Window(WINDOW_ID_MONSTER_SELECT, m_monsterSelectWindowPos, WindowFunc_MonsterSelect, "Monster Select");
		m_choicedMonsterInfoWindowPos = GUI.Window(WINDOW_ID_CHOICED_MONSTER_INFO, m_choicedMonsterInfoWindowPos, WindowFunc_ChoicedMonsterInfo, "Choiced Monster Information");
		m_bankListWindowPos = GUI.Window(WINDOW_ID_BANK_LIST, m_bankListWindowPos, WindowFunc_BankList, "BANK LIST");
		m_choiceAbilityInfoWindowPos = GUI.Window(WINDOW_ID_CHOICE_ABILITY_INFO, m_choiceAbilityInfoWindowPos, WindowFunc_ChoiceAbilityInfo, "Ability Info");
		m_filterWindowPos = GUI.Window(WINDOW_ID_FILTER, m_filterWindowPos, WindowFunc_MonsterFilter, "Filter");
	}

	void WindowFunc_MonsterSelect(int windowID)
	{
        if (UpdateMonsterList())
        {
            // A rebuilt list scrolls back to the top; otherwise the stored offset carries over
            // between frames.
            m_monsterListScrollPos = GUILayout.BeginScrollView(new Vector2(0, 0));
		}
		else
		{
            m_monsterListScrollPos = GUILayout.BeginScrollView(m_monsterListScrollPos);
		}

		// The loop variable's declared type makes foreach cast each ICard to the static data Card
		// class, throwing if one is not.
		foreach (Alralin.Modules.StaticData.Data.Card card in m_displayMonsterList)
		{
            if (GUILayout.Button (card.Name))
			{
				m_choicedMonsterCard = card;
				m_choiceAbilityInfo = null;
				// Picking a card clears the ability panel and calls SetupSoundData, which sets the
				// voice controller to null.
				SetupSoundData( card );
			}
		}

		GUILayout.EndScrollView();
		GUI.DragWindow ();
	}

	void WindowFunc_ChoicedMonsterInfo(int windowID)
	{
		if( m_choicedMonsterCard == null )
			return;

		// Comparing with the value before the toggle detects a click in this GUI pass and reruns
		// SetupSoundData for the current card.
		bool lastFoil = m_foilSound;

		m_foilSound = GUILayout.Toggle( m_foilSound, "Foil Sound" );

		if( lastFoil != m_foilSound )
			SetupSoundData( m_choicedMonsterCard );

		GUILayout.Space(5);
		GUILayout.Label(m_choicedMonsterCard.Name);
		GUILayout.Space(5);

		// Returning here also skips GUI.DragWindow at the end, so the window cannot be dragged
		// while there is no controller.
		if( m_unitVoiceController == null )
		{
			GUILayout.Label ("サウンドデータ無し");
			return;
		}

		if( GUILayout.Button("ATTACK") )
		{
			UnitVoiceController.PlayVoiceAttack( m_unitVoiceController );
			m_choiceAbilityInfo = null;
		}

		foreach( var ability in m_choicedMonsterCard.Abilities )
		{
			// Abilities are strings; int.Parse throws on a non-numeric entry, and entries of 0 are
			// skipped.
			int id = int.Parse(ability);

			if( id == 0 )
				continue;

			AbilityInfo ai = SingletonMonoBehaviour<AbilityManager>.Instance.GetAbilityById( id );

            string label = "AbilityID:" + id + "\n" + ai.DispName;
			GUILayout.Label( label );

			if( GUILayout.Button("INVOLE") )
			{
				UnitVoiceController.PlayVoiceAbilityInvoke( m_unitVoiceController, m_choicedMonsterCard, ai );
				m_choiceAbilityInfo = ai;
			}

			if( GUILayout.Button("HIT") )
			{
				UnitVoiceController.PlayVoiceAbilityHit( m_unitVoiceController, m_choicedMonsterCard, ai );
				m_choiceAbilityInfo = ai;
			}
		}

		GUI.DragWindow ();
	}

	void WindowFunc_BankList(int windowID)
	{
		if( m_choicedMonsterCard == null )
			return;

		if( m_unitVoiceController == null )
			return;

		GUILayout.Label(m_choicedMonsterCard.Name);
		GUILayout.Space(5);

        // Probes cue IDs 0 through 9 and shows a button only for cues the controller reports as
        // present.
        for (int i = 0; i < 10; i++)
		{
			UnitVoiceController.CueId cueId = (UnitVoiceController.CueId)i;

			if( !m_unitVoiceController.IsExistCue(cueId) )
				continue;

	            string label = Battle.UnitVoiceController.GetCueLabelName(cueId);
            if (GUILayout.Button(label))
			{
				m_unitVoiceController.PlayToCheck(cueId);
			}
		}

		GUI.DragWindow ();
	}

	void WindowFunc_ChoiceAbilityInfo(int windowID)
	{
		if( m_choiceAbilityInfo == null )
			return;

		GUILayout.Label(m_choiceAbilityInfo.Name);
		GUILayout.Space(5);
		GUILayout.Label(m_choiceAbilityInfo.EfficacyText);

		GUI.DragWindow ();
	}

	void WindowFunc_MonsterFilter(int windowID)
	{
        GUILayout.Label("Card Color");
        GUILayout.BeginHorizontal();
        // Keys are copied first so the dictionary can be written inside the loop without being
        // enumerated at the same time.
        List<CardColor> colors = new List<CardColor>(m_filterColor.Keys);
        foreach (var color in colors)
        {
			bool lastToggle = m_filterColor[color];

			m_filterColor[color] = GUILayout.Toggle(m_filterColor[color], color.ToString());

			// Equivalent to OR-ing in whether this toggle changed, so a change earlier in the same
			// pass is not lost.
			m_changeFilterCondition = m_changeFilterCondition == false ? lastToggle != m_filterColor[color] : m_changeFilterCondition;
        }
        GUILayout.EndHorizontal();

		GUILayout.Label("Version");
        GUILayout.BeginVertical();
		List<CardDischargeVersion> versions = new List<CardDischargeVersion>(m_filterVersion.Keys);
		foreach( var version in versions )
		{
			bool lastToggle = m_filterVersion[version];

			m_filterVersion[version] = GUILayout.Toggle(m_filterVersion[version], version.ToString());

			m_changeFilterCondition = m_changeFilterCondition == false ? lastToggle != m_filterVersion[version] : m_changeFilterCondition;
		}
        GUILayout.EndVertical();
	}

	void Display_Loading()
	{
		float width = 250f;
		float height = 42f;
		Rect rect = new Rect(Screen.width / 2 - width / 2f, Screen.height / 2 - height / 2f, width, height);
		GUI.Box(rect, m_loadingText);
	}

	private IEnumerator Update_LodingText()
	{
		// Each step appends periodCount characters of addText to the heading, 0.1 s apart; after
		// all 11 are shown periodCount wraps to 0 and the full line stays up an extra 0.4 s.
		int periodCount = 0;
		string[] addText = new string[]{"今", "日", "も", "一", "日", "頑", "張", "る", "ぞ", "い", "！",};

		while( !m_ready )
		{
			m_loadingText = "サウンドデータを読み込み中\n";

			for(int i=0; i<periodCount; i++)
			{
				m_loadingText += addText[i];
			}

			periodCount++;
            
            if(periodCount > addText.Length)
			{
				periodCount = 0;
				yield return new WaitForSeconds(0.4f);
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	IEnumerator LoadData()
	{
        // Battle resources load first; m_ready becomes true only in the voice load callback, which
        // receives the 2N card list and the ID array built in Start.
        yield return StartCoroutine (SingletonMonoBehaviour<ResourceManager<BattleResource.ERes, GameObject>>.Instance.Load(()=>{ }));
        yield return StartCoroutine (UnitVoiceGenerator.Instance.Load(m_loadSoundDataCardList, m_monsterCardIDList.ToArray(), ()=>{ m_ready = true;}));
	}

	private void SetupSoundData(ICard card)
	{
		if( m_unitVoiceController != null)
		{
			m_unitVoiceController = null;
		}
	}

	private bool UpdateMonsterList()
	{
		// Returns false and leaves the list alone unless a toggle changed since the last rebuild;
		// true tells the caller to reset its scroll position.
		if( !m_changeFilterCondition )
			return false;

		m_displayMonsterList.Clear();

		List<ICard> filterCards = new List<ICard>(m_monsterList);

		List<CardColor> enableColor = new List<CardColor>();
		foreach( var pair in m_filterColor )
		{
			if( pair.Value )
				enableColor.Add(pair.Key);
		}

		// Keeps cards whose color is enabled, and with every color off the result is empty rather
		// than unfiltered; the version pass then narrows this, so colors A on and B off with all
		// versions on leaves only A cards.
		if (enableColor.Count > 0)
		{
			IEnumerable<ICard> cards = filterCards.Where(card => enableColor.ToArray().Any(color => color == card.Color));
			filterCards = new List<ICard>(cards);
		}
        else
        {
            filterCards.Clear();
        }

		List<CardDischargeVersion> enableVersion = new List<CardDischargeVersion>();
		foreach( var pair in m_filterVersion )
		{
			if( pair.Value )
				enableVersion.Add(pair.Key);
		}

		if( enableVersion.Count > 0 )
		{
			IEnumerable<ICard> cards = filterCards.Where(card => enableVersion.ToArray().Any(version => version == card.DischargeVer));
			filterCards = new List<ICard>(cards);
		}
		else
		{
			filterCards.Clear();
		}

		m_displayMonsterList = new List<ICard>(filterCards);

		m_changeFilterCondition = false;

		return true;
	}
}
