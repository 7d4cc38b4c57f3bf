// J6, J7, J8: the deck screens' managers (UserDeckDataManager, UserPossessionCardDataManager,
// DeckFilterProcess) on the MAGE modules and the in-process server stand-in, called as DeckList,
// DeckEdit and the card detail window call them.
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData;
using Alralin.Modules.StaticData.Types;
using DeckEdit;
using DeckFilter;
using DeckList;
using Dortario.Utils.ExtensionMethods;
using General;
using UniRx;
using UnityEngine;
using Xunit;
using UserDataManager = Alralin.Modules.Managers.UserDataManager;

public class DeckTests : Stage
{
	/// <summary>What the deck screens start with: the possession list and the user's normal decks.</summary>
	static void OpenDeckScreens()
	{
		StartAndLogin();
		// The scenes hold the asset loader and the system data singleton the possession list loads
		// through (its card filter file and tips come through the asset bundle load).
		new GameObject("AssetLoader").AddComponent<AssetLoader>();
		new GameObject("GeneralSystemDataManager").AddComponent<GeneralSystemDataManager>();
		// A data file missing or wrong makes its parser throw, which the frame loop logs.
		List<string> errors = new List<string>();
		Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
		Application.logMessageReceived += onLog;
		// The deck list's start: possession cards, decks and agents.
		DeckListDataManager list = new GameObject("DeckList").AddComponent<DeckListDataManager>();
		bool ready = false;
		Observable.FromCoroutine(() => list.Initialize()).Subscribe(_ => ready = true);
		Assert.True(RunUntil(() => ready), "deck list not ready");
		Application.logMessageReceived -= onLog;
		Assert.Empty(errors);
		Assert.True(GeneralSystemDataManager.Instance.IsLoaded);
		UserDeckDataManager.Instance.EventDeckNumChanged = () => { };
	}

	static IDecks Decks { get { return UserDataManager.Instance.LoadDecks(UserDeckType.Normal); } }

	/// <summary>A deck as the sample deck window builds it: one entry a card, each at count 1.</summary>
	static UserDeckData DeckFrom(int agentId, int customId, string name, IEnumerable<int> cardIds)
	{
		UserDeckData deck = new UserDeckData(DeckEditDefine.INVALID_DECK_ID, GAME_TYPE.NORMAL);
		deck.agentID = agentId;
		deck.customID = customId;
		deck.DeckName = name;
		foreach (int id in cardIds)
		{
			EditDeckCardInfo info = new EditDeckCardInfo(id);
			info.DefaultUserSetting();
			deck.DeckCardInfos.Add(info);
		}
		return deck;
	}

	[Fact]
	public void J6_CreateRenameEditAndDeleteDecks()
	{
		OpenDeckScreens();
		int before = Decks.Decks.Count;

		// An empty deck (DeckListDataManager.CreateDeck → deck edit → save).
		UserDeckDataManager.Instance.Load(DeckEditDefine.INVALID_DECK_ID);
		UserDeckDataManager.Instance.ChangeAgent(2, 0);
		Assert.Null(Wait(cb => UserDeckDataManager.Instance.Save(cb)));
		Assert.Equal(before + 1, Decks.Decks.Count);
		int emptyId = before;
		Assert.Equal("デッキ" + (emptyId + 1), Decks.Decks[emptyId].Name);
		Assert.Equal(2, Decks.Decks[emptyId].AgentId);
		Assert.Empty(Decks.Decks[emptyId].Cards);
		Assert.False(Decks.Decks[emptyId].IsValid);

		// A deck from the sample data file: the sample deck window shows a cell a sample, the player
		// taps one, and SelectSampleDeckEnd loads the window's deck and saves it; the deck list's
		// start loads the same file through the asset bundle load for the sample's description.
		SampleDeckDatas samples = AssetManager.Instance.LoadDeckEditSync<SampleDeckDatas>(DeckEditDefine.PATH_SAMPLE_DECK_DATAS, DeckEditDefine.FILE_NAME_SAMPLE_DECK_DATAS);
		SampleDeckData sample = samples.SampleDeckList[0];
		AssetLoader.Instance.StartCoroutine(DeckListSampleDeckDataManager.Instance.Initialize());
		Assert.True(RunUntil(() => DeckListSampleDeckDataManager.Instance.SampleDeckDatas != null), "sample decks not loaded");
		Assert.Equal(sample.Description, DeckListSampleDeckDataManager.Instance.SampleDeckDatas.SampleDeckList.First(d => d.AgentId == sample.AgentId).Description);
		SelectSampleDeckWindow window = SampleDeckWindow();
		bool shown = false;
		int picked = DeckEditDefine.INVALID_DECK_ID;
		window.Initialize(agentId => picked = agentId).ToObservable().Subscribe(_ => shown = true);
		Assert.True(RunUntil(() => shown), "sample deck window not set up");
		Transform cells = window.transform.Find("Cells");
		Assert.Equal(samples.SampleDeckList.Count, cells.childCount);
		cells.GetChild(0).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.Equal(sample.AgentId, picked);
		Assert.Equal(sample.Name, window.DeckData.DeckName);
		UserDeckDataManager.Instance.LoadDeck(window.DeckData);
		Assert.Null(Wait(cb => UserDeckDataManager.Instance.Save(cb)));
		int sampleId = before + 1;
		Assert.Equal(sample.CardIds.OrderBy(i => i), Decks.Decks[sampleId].Cards.OrderBy(i => i));
		Assert.Equal(sample.AgentId, Decks.Decks[sampleId].AgentId);

		// Rename (DeckListController.EditDeckNameProcess).
		Assert.Null(Wait(cb => UserDeckDataManager.Instance.SaveDeckName(emptyId, "My deck", cb)));
		Assert.Equal("My deck", Decks.Decks[emptyId].Name);

		// Cards, joker and customisation of the empty deck: 4 each of cards 1..10, joker 3.
		UserDeckDataManager.Instance.Load(emptyId, GAME_TYPE.NORMAL);
		// A card enters at one copy (as a drop adds it), then its count is raised.
		for (int id = 1; id <= 10; id++)
		{
			UserDeckDataManager.Instance.SetPossesionCount(id, 1);
			UserDeckDataManager.Instance.SetPossesionCount(id, 4);
		}
		UserDeckDataManager.Instance.ChangeAgent(3, 0);
		Assert.Equal(40, UserDeckDataManager.Instance.GetTotalCardNum());
		Assert.Null(Wait(cb => UserDeckDataManager.Instance.Save(cb)));
		IDeck edited = Decks.Decks[emptyId];
		Assert.Equal(4, edited.Cards.Count(i => i == 7));
		Assert.Equal(40, edited.Cards.Count);
		Assert.Equal(3, edited.AgentId);
		Assert.True(edited.IsValid);

		// Delete the sample deck (DeleteDeckDialog).
		Assert.Null(Wait(cb => UserDeckDataManager.Instance.Delete(sampleId, UserDeckType.Normal, cb)));
		Assert.Equal(before + 1, Decks.Decks.Count);
		// A deck the server does not have: its refusal shows the error list's dialog.
		Assert.Equal(ErrorListManager.Instance.GetError("invalidDeckIndex").ErrorMessage,
			ErrorDialogMessage(() => UserDeckDataManager.Instance.Delete(sampleId, UserDeckType.Normal, e => { })));
		Assert.Equal(before + 1, Decks.Decks.Count);
	}

	[Fact]
	public void J6_DeckBreakingTheRulesIsCaughtOrFlagged()
	{
		OpenDeckScreens();

		// Too few cards: the save process's count check refuses it.
		UserDeckDataManager.Instance.LoadDeck(DeckFrom(1, 0, "short", Enumerable.Range(1, 10)));
		Assert.Equal(DeckRegulationState.CardSumCountLess, DeckRegulationCheckerFactry.CheckCardNum.Check(UserDeckDataManager.Instance.GetCardIds()));

		// Cards not owned (the sample deck uses cards 15..30): the ownership check refuses it,
		// and saved anyway the server flags it not valid.
		SampleDeckData sample = AssetManager.Instance.LoadDeckEditSync<SampleDeckDatas>(DeckEditDefine.PATH_SAMPLE_DECK_DATAS, DeckEditDefine.FILE_NAME_SAMPLE_DECK_DATAS).SampleDeckList[0];
		UserDeckDataManager.Instance.LoadDeck(DeckFrom(sample.AgentId, sample.AbilityId, sample.Name, sample.CardIds));
		IEnumerable<int> ids = UserDeckDataManager.Instance.GetCardIds();
		Assert.Equal(DeckRegulationState.Ok, DeckRegulationCheckerFactry.CheckCardNum.Check(ids));
		Assert.Equal(DeckRegulationState.CardNotHave, DeckRegulationCheckerFactry.CheckCardIsHave.Check(ids));
		Assert.Null(Wait(cb => UserDeckDataManager.Instance.Save(cb)));
		Assert.False(Decks.Decks[Decks.Decks.Count - 1].IsValid);
	}

	[Fact]
	public void J6_CardSetStraightToSeveralCopiesKeepsTheCount()
	{
		OpenDeckScreens();
		// A card not yet in the deck, set at once to three copies (SetPossesionCount adds it).
		UserDeckDataManager.Instance.Load(DeckEditDefine.INVALID_DECK_ID);
		UserDeckDataManager.Instance.SetPossesionCount(5, 3);
		Assert.Equal(3, UserDeckDataManager.Instance.GetTotalCardNum());
		Assert.Null(Wait(cb => UserDeckDataManager.Instance.Save(cb)));
		Assert.Equal(3, Decks.Decks[Decks.Decks.Count - 1].Cards.Count(i => i == 5));
	}

	[Fact]
	public void J6_DeckSelectShowsTheRankHeaderInRankBattlesOnly()
	{
		StartAndLogin();
		SceneManagers();
		General.GameDataManager game = new GameObject("GameDataManager").AddComponent<General.GameDataManager>();
		// A rank battle shows the rank-battle title and the player's rank icon in the short frame;
		// the tutorial shows no header, as its deck select shows no title.
		foreach (var mode in new[] { General.GameDataManager.eBattleMode.RANK, General.GameDataManager.eBattleMode.TUTORIAL })
		{
			game.BattleMode = mode;
			DeckSelect.DeckSelectPlayerStatusController status = Screen<DeckSelect.DeckSelectPlayerStatusController>();
			status.gameObject.SetActive(true);
			PlayerLoop.Run(10);
			bool rank = mode == General.GameDataManager.eBattleMode.RANK;
			Assert.Equal(rank, Part<GameObject>(status, "m_Parent").activeSelf);
			Assert.Equal(rank, Part<GameObject>(status, "m_TabShort").activeSelf);
			Assert.Equal(!rank, Part<GameObject>(status, "m_TabLong").activeSelf);
			Assert.Equal(rank ? 1 : 0, Part<GameObject>(status, "m_RankArea").transform.childCount);
		}
	}

	[Fact]
	public void J7_FilterAndSortTheCardPool()
	{
		OpenDeckScreens();
		List<PosessionCardInfo> pool = UserPossessionCardDataManager.Instance.GetInfos().Where(i => !i.UserCard.IsFoil).ToList();
		DeckFilterProcess process = DeckFilterProcess.Instance;
		Func<IEnumerable<ICard>> shown = () => pool.Where(i => i.ActiveInHierarchy).Select(i => i.Card);

		// The deck edit screen's start (DeckEditManager: LoadDataList, SetDefaultFilter): the filter
		// list file turns every element on, and of the options only owned cards.
		process.AllClear();
		System.Collections.IEnumerator load = DeckFilterInfo.Instance.LoadDataList();
		while (load.MoveNext()) { }
		DeckFilterInfo.Instance.SetDefaultFilter();
		process.ProcessDetailFilter(pool, null);
		List<ICard> owned = pool.Where(i => UserPossessionCardDataManager.Instance.IsHave(i.UserCard.CardIdArt)).Select(i => i.Card).ToList();
		Assert.NotEmpty(owned);
		Assert.True(owned.Count < pool.Count);
		Assert.Equal(owned, shown());

		// Colour (the simple filter), then cost and category through the filter info.
		process.AllClear();
		process.ProcessSimpleFilter(pool, CardColor.Red, null);
		Assert.NotEmpty(shown());
		Assert.All(shown(), c => Assert.Equal(CardColor.Red, c.Color));
		Assert.Equal(pool.Count(i => i.Card.Color == CardColor.Red), shown().Count());

		process.AllClear();
		DeckFilterInfo.Instance.AddFilter(FILTER_TYPE.Cost, 2);
		DeckFilterInfo.Instance.AddFilter(FILTER_TYPE.Cost, 3);
		process.ProcessDetailFilter(pool, null);
		Assert.Equal(pool.Count(i => i.Card.Cost == 2 || i.Card.Cost == 3), shown().Count());
		Assert.All(shown(), c => Assert.Contains(c.Cost, new[] { 2, 3 }));

		process.AllClear();
		CardCategory category = pool[0].Card.Category;
		DeckFilterInfo.Instance.AddFilter(FILTER_TYPE.Category, (int)category);
		process.ProcessDetailFilter(pool, null);
		Assert.Equal(pool.Count(i => (int)i.Card.Category == (int)category || ((int)category == 1 && i.Card.Category != CardCategory.Trigger && i.Card.Category != CardCategory.Intercept)), shown().Count());

		// Text: name, text or ability text.
		process.AllClear();
		string name = pool[3].Card.Name;
		DeckFilterInfo.Instance.SetFilterText(name);
		process.ProcessDetailFilter(pool, null);
		Assert.Contains(pool[3].Card, shown());
		Assert.All(shown(), c => Assert.True(c.Name.Contains(name) || (c.Text ?? "").Contains(name) || c.Abilities.Any(a => a != null && a.Contains(name))));

		// Sort by cost, both ways; trigger cards stay last either way.
		process.AllClear();
		Func<List<int>> costs = () => pool.Where(i => i.Card.Category != CardCategory.Trigger).Select(i => i.Card.Cost).ToList();
		Func<bool> triggersLast = () => pool.SkipWhile(i => i.Card.Category != CardCategory.Trigger).All(i => i.Card.Category == CardCategory.Trigger);
		process.ProcessSimpleSort(pool, SIMPLE_SORT_COMMAND_ALL.COST, true);
		Assert.Equal(costs().OrderBy(c => c), costs());
		Assert.True(triggersLast());
		process.ProcessSimpleSort(pool, SIMPLE_SORT_COMMAND_ALL.COST, false);
		Assert.Equal(costs().OrderByDescending(c => c), costs());
		Assert.True(triggersLast());
	}

	[Fact]
	public void J8_CraftDismantleFavouriteGoldAndClearNew()
	{
		OpenDeckScreens();
		IUserInventory inventory = UserDataManager.Instance.Inventory;
		int rp = UserDataManager.Instance.User.Rp;

		// The card detail's yes/no dialog (SetupDialogSelect) shows its two buttons; each tap answers.
		SceneManagers();
		Dialogs();
		var answers = new List<bool>();
		for (int tap = 0; tap < 2; tap++)
		{
			CommonDialogSelect dialog = DeckEditHelper.SetupDialogSelect(DeckEditDefine.TITLE_CONFIRM_CARD_CREATE, DeckEditDefine.MESSAGE_CONFIRM_CARD_CREATE, answers.Add);
			UnityEngine.UI.Button[] shown = dialog.GetComponentsInChildren<UnityEngine.UI.Button>().Where(b => b.name.StartsWith("Button")).ToArray();
			Assert.Equal(2, shown.Length);
			PlayerLoop.Run(30);  // the window opens, then the tap
			shown[tap].onClick.Invoke();
			Assert.True(RunUntil(() => answers.Count == tap + 1), "the dialog did not answer");
		}
		Assert.Equal(new[] { true, false }, answers);

		// Craft card 20 (not owned) with RP, as EventDialogEndToCreate does.
		int craftRp = UserPossessionCardDataManager.Instance.GetCardRP(20).CreateRP;
		Assert.True(craftRp > 0 && craftRp <= rp);
		Assert.Null(Wait(cb => inventory.CreateWithRp(20, 1, craftRp, cb)));
		Assert.Equal(1, inventory.LoadCard(20).Count);
		Assert.Equal(rp - craftRp, UserDataManager.Instance.User.Rp);

		// Dismantle one card 1, as EventDialogEndToDust does.
		int count1 = inventory.LoadCard(1).Count;
		int dustRp = UserPossessionCardDataManager.Instance.GetCardRP(1).DustRP;
		Assert.Null(Wait(cb => inventory.Dust(1, 1, dustRp, cb)));
		Assert.Equal(count1 - 1, inventory.LoadCard(1).Count);
		Assert.Equal(rp - craftRp + dustRp, UserDataManager.Instance.User.Rp);

		// Favourite and gold frame (the card detail's buttons).
		Assert.Null(Wait(cb => UserPossessionCardDataManager.Instance.SaveFavorite(2, true, cb)));
		Assert.True(UserPossessionCardDataManager.Instance.IsFavorite(2));
		Assert.True(inventory.LoadCard(2).IsFavourite);
		Assert.Null(Wait(cb => UserPossessionCardDataManager.Instance.UseGold(1, cb)));
		Assert.True(UserPossessionCardDataManager.Instance.IsGold(1));

		// "New" flags cleared (DeckEditManager on leaving the pool).
		Assert.Contains(inventory.GetIds(), id => inventory.LoadCard(id).Status != CardStatus.Normal);
		Assert.Null(Wait(cb => UserPossessionCardDataManager.Instance.ClearStatus(cb)));
		Assert.All(inventory.GetIds(), id => Assert.Equal(CardStatus.Normal, inventory.LoadCard(id).Status));
	}

	[Fact]
	public void J7_SwipeAcrossACardInTheScrolledPoolIsReportedOnce()
	{
		// A card of the pool under its LongPressScroll; the player drags 80 to the right and lets go.
		var scroll = new GameObject("CardPool", typeof(RectTransform)).AddComponent<LongPressScroll>();
		var card = new GameObject("Card", typeof(RectTransform));
		card.transform.SetParent(scroll.transform, false);
		var button = card.AddComponent<LongPressButton>();
		button.RightSwipped = new UnityEngine.Events.UnityEvent();
		int swipes = 0;
		button.RightSwipped.AddListener(() => swipes++);
		PlayerLoop.Frame();
		var press = new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(100f, 100f) };
		var release = new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(180f, 100f) };

		// The event system's order: down, the scroll's drag, then up before the end of the drag.
		button.OnPointerDown(press);
		scroll.OnBeginDrag(press);
		scroll.OnDrag(release);
		button.OnPointerUp(release);
		scroll.OnEndDrag(release);
		Assert.Equal(1, swipes);
	}
}
