// J4, J5, J9, J10, J11, J14, J20, J22, J23: the out-game screens' jobs, through the classes the screens
// call (managers, modules, the screens' own helpers) on the stand-ins, after Title's start and login.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.Missions.Data;
using Alralin.Modules.StaticData;
using Dortario.Utils.ExtensionMethods;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OutGameTests : Stage
{
	/// <summary>
	/// The UserNameInput scene after Title's start and login: UserNameInputController with its
	/// UserNameEditFirstController, which opens the name dialog on start.
	/// </summary>
	static General.CommonDialogInputOK NameInputScene()
	{
		StartAndLogin();
		SceneManagers();
		Dialogs();
		new GameObject("ErrorLogging").AddComponent<General.ErrorLogging>();
		new GameObject("GameDataManager").AddComponent<General.GameDataManager>();
		var scene = new GameObject("UserNameInput");
		Wire(scene.AddComponent<UserNameInput.UserNameInputController>(), "m_userNameController", scene.AddComponent<UserNameInput.UserNameEditFirstController>());
		General.CommonDialogInputOK dialog = General.CommonDialogManager.Instance.DialogInputOK;
		Assert.True(RunUntil(() => dialog.IsOpen()), "no name dialog");
		PlayerLoop.Frame();
		return dialog;
	}

	/// <summary>The player types the name and taps the dialog's OK.</summary>
	static void EnterName(General.CommonDialogInputOK dialog, string name)
	{
		dialog.GetInputField().text = name;
		dialog.GetComponentInChildren<Button>().onClick.Invoke();
	}

	[Fact]
	public void J4_PlayerNameIsCheckedAndStored()
	{
		General.CommonDialogInputOK dialog = NameInputScene();
		string next = null;
		UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene> onChanged = (a, b) => next = b.name;
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged += onChanged;
		try
		{
			EnterName(dialog, "Alice");
			Assert.True(RunUntil(() => next != null), "no scene requested");
		}
		finally
		{
			UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= onChanged;
		}
		Assert.Equal("TopMenu", next);
		Assert.False(dialog.IsOpen());
		Assert.Equal("Alice", UserDataManager.Instance.User.Name);
	}

	[Fact]
	public void J4_NgWordIsRefused()
	{
		General.CommonDialogInputOK dialog = NameInputScene();
		Assert.Equal(General.ErrorListManager.Instance.GetError("NGWord").ErrorMessage, ErrorDialogMessage(() => EnterName(dialog, "a badword b")));
		// The name dialog stays open for another try; nothing was stored.
		Assert.True(dialog.IsOpen());
		Assert.Equal(string.Empty, UserDataManager.Instance.User.Name);
	}

	[Fact]
	public void J4_BlankNameIsRefusedWithoutAsking()
	{
		General.CommonDialogInputOK dialog = NameInputScene();
		Assert.Equal("プレイヤーネームを入力してください。", ErrorDialogMessage(() => EnterName(dialog, " 　 ")));
		Assert.True(dialog.IsOpen());
		Assert.Equal(string.Empty, UserDataManager.Instance.User.Name);
	}

	[Fact]
	public void J5_ProfileNameCommentAndAvatarChangeTheUserTome()
	{
		// A player who has not battled yet: the Terminal's start sets up all four screens (the replay
		// screen finding no replay of the player's own) and shows the top.
		StartAndLogin();
		Terminal.TerminalController terminal = TerminalScene();
		Terminal.TerminalTopController top = terminal.TopController;
		General.CommonDialogInputSelect input = General.CommonDialogManager.Instance.DialogInputSelect;
		Action<Action, string> edit = (open, text) =>
		{
			open();
			PlayerLoop.Frame();
			input.GetInputField().text = text;
			Part<Button[]>(input, "m_ButtonList")[0].onClick.Invoke();
		};
		edit(top.OnClickNameEdit, "Agent K");
		Assert.True(RunUntil(() => Part<Text>(top, "m_PlayerName").text == "Agent K"));
		edit(top.OnClickMessageEdit, "Hello there");
		Assert.True(RunUntil(() => Part<Text>(top, "m_Message").text == "Hello there"));
		// The avatar picker's third agent.
		top.OnClickAvatarChange();
		PlayerLoop.Frame();
		Terminal.TerminalAvatarSelectPanel picker = Part<Terminal.TerminalAvatarSelectPanel>(top, "m_AvatarSelect");
		Part<Button>(picker.GetComponentsInChildren<Terminal.TerminalAvatarSelectButton>()[2], "button").onClick.Invoke();
		IUser user = UserDataManager.Instance.User;
		Assert.True(RunUntil(() => user.AvatarId == 2));
		Assert.Equal("Agent K", user.Name);
		Assert.Equal("Hello there", user.Description);

		// The top shows the friend ID as the server holds it, 3-3-3.
		string friendId = (string)GameServer.Server.Instance.Connect().Get("friends", new JObject { { "userId", GameSettings.UserId } })["friendId"];
		Assert.Equal(friendId.Substring(0, 3) + " " + friendId.Substring(3, 3) + " " + friendId.Substring(6, 3), Part<Text>(top, "m_FriendID").text);

		// The comment edit with an NG word ends in the game's dialog with the error list's message.
		Assert.Equal(General.ErrorListManager.Instance.GetError("NGWord").ErrorMessage, ErrorDialogMessage(() => edit(top.OnClickMessageEdit, "badword")));
		Assert.Equal("Hello there", Part<Text>(top, "m_Message").text);
	}

	[Fact]
	public void J9_OpeningPacksConsumesThemAndAddsTheirCards()
	{
		StartAndLogin();
		IUserPacks packs = UserDataManager.Instance.UserPacks;
		int before = packs.Packs.Count;
		Assert.Equal(1, before);
		var ids = new List<int> { packs.Packs[0].PackId };
		Dictionary<int, int> counts = UserDataManager.Instance.Inventory.LoadAllCards().ToDictionary(p => p.Key, p => p.Value.Count);

		Exception error;
		List<IUserPackOpenResult> results = Wait<List<IUserPackOpenResult>>(cb => packs.Open(ids, cb), out error);
		Assert.Null(error);
		Assert.Single(results);
		Assert.True(RunUntil(() => UserDataManager.Instance.UserPacks.Packs.Count == before - 1));
		// Each drawn card is in the inventory now (or was dusted into RP when over the limit).
		foreach (IUserPackOpenResult result in results)
		{
			Assert.NotEmpty(result.Cards);
			foreach (var card in result.Cards)
			{
				int old;
				counts.TryGetValue(card.Key, out old);
				IUserCard now = UserDataManager.Instance.Inventory.LoadCard(card.Key);
				int dusted = result.DustedCards != null && result.DustedCards.ContainsKey(card.Key) ? result.DustedCards[card.Key] : 0;
				Assert.True(dusted > 0 || (now != null && now.Count > old), "card " + card.Key + " not added");
			}
		}
	}

	[Fact]
	public void J9_OpeningAPackNotOwnedIsRefused()
	{
		StartAndLogin();
		int before = UserDataManager.Instance.UserPacks.Packs.Count;
		// The pack list holds a pack the player does not own; the all-open button, then yes.
		PackOpen.PackOpenController open = PackOpenScene();
		open.m_PackDataList.Add(new PackOpen.PackData(999, PackType.CardPack, 1, 0));
		Assert.Equal(General.ErrorListManager.Instance.GetError("packNotOwned").ErrorMessage, ErrorDialogMessage(() =>
		{
			open.OnClickAllOpen();
			PlayerLoop.Frame();
			Part<Button[]>(General.CommonDialogManager.Instance.DialogSelect, "m_ButtonList")[0].onClick.Invoke();
		}));
		Assert.Equal(before, UserDataManager.Instance.UserPacks.Packs.Count);
	}

	[Fact]
	public void J11_MissionProgressIsStoredAndItsRewardCollectedOnce()
	{
		StartAndLogin();
		SceneManagers();
		new GameObject("ErrorLogging").AddComponent<General.ErrorLogging>();
		Mission.MissionManager missions = new GameObject("MissionManager").AddComponent<Mission.MissionManager>();
		PlayerLoop.Frame();

		// A won battle queues its progress (GameSet), then the result screen sends it (UpdateMission).
		missions.AddParam("winBattle");
		bool sent = false;
		missions.StartCoroutine(missions.UpdateMission(() => sent = true));
		Assert.True(RunUntil(() => sent), "progress not sent");
		Assert.False(missions.IsUpdateMission());

		// Title / TopMenu rebuild the lists from the missions tome; the mission is completed.
		missions.SetupMission();
		Assert.True(missions.IsCompletedMission());
		Mission.MissionParam done = missions.GetCompletedMission();
		Assert.NotNull(done);
		int rp = UserDataManager.Instance.User.Rp;

		// MissionDialogController.CollectMission: the reward once.
		string category = done.type == Mission.eMissionType.Daily ? "daily" : "normal";
		Exception error;
		IReward reward = Wait<IReward>(cb => UserDataManager.Instance.Missions.Collect(done.id, category, cb), out error);
		Assert.Null(error);
		Assert.NotNull(reward);
		Assert.True(RunUntil(() => UserDataManager.Instance.User.Rp == rp + reward.Rp));
		missions.SetupMission();
		Assert.True(missions.IsCollected(done.id, done.type));

		// A second claim is refused and grants nothing.
		Wait<IReward>(cb => UserDataManager.Instance.Missions.Collect(done.id, category, cb), out error);
		Assert.NotNull(error);
		PlayerLoop.Run(3);
		Assert.Equal(rp + reward.Rp, UserDataManager.Instance.User.Rp);
	}

	[Fact]
	public void J11_MissionScrollMovesAWholeViewAPageAndReportsThatPage()
	{
		// The mission list's scroll view: 120 a cell with its spacing, four cells in its 500 high view.
		var view = new GameObject("ScrollView", typeof(RectTransform));
		var scroll = view.AddComponent<General.ScrollRectLock>();
		scroll.content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
		scroll.content.sizeDelta = new Vector2(100f, 3000f);
		view.AddComponent<LayoutElement>().preferredHeight = 500f;
		var controller = view.AddComponent<General.ScrollLockController>();
		controller.m_ResizeInfos = new List<General.ScrollLockController.ResizeInfo> { new General.ScrollLockController.ResizeInfo { Cell = new Vector2(0f, 100f), Spacing = new Vector2(0f, 20f) } };
		PlayerLoop.Frame();
		int reported = 0;
		controller.EventScrollEnd = page => reported = page;

		controller.MovePage(3);
		Assert.True(RunUntil(() => reported != 0), "no scroll end");
		Assert.Equal(3, reported);
		Assert.Equal(960f, scroll.content.anchoredPosition.y);
	}

	[Fact]
	public void J14_RankingsAreListedAndTheSeasonRewardClaimedOnce()
	{
		StartAndLogin();
		string other;
		SecondUser("Rival", out other);
		Exception error;
		List<IPlayerRanking> ap = Wait<List<IPlayerRanking>>(cb => RankingManager.Instance.GetApRanking(0, 10, cb), out error);
		Assert.Null(error);
		Assert.Contains(ap, r => r.UserId == GameSettings.UserId);
		Assert.Contains(ap, r => r.UserId == other);
		Assert.NotNull(Wait<List<IWinLossRanking>>(cb => RankingManager.Instance.GetWinLossRanking(0, 10, cb), out error));
		Assert.Null(error);
		List<IPlayerRanking> friends = Wait<List<IPlayerRanking>>(cb => RankingManager.Instance.GetApFriendRanking(cb), out error);
		Assert.Null(error);
		Assert.NotNull(friends);

		// RankMatchAnnounce: the ended season's reward is granted once.
		int rp = UserDataManager.Instance.User.Rp;
		ISeasonReward first = Wait<ISeasonReward>(cb => RankingManager.Instance.GetSeasonRewards(cb), out error);
		Assert.Null(error);
		Assert.NotNull(first.Reward);
		Assert.True(RunUntil(() => UserDataManager.Instance.User.Rp == rp + first.Reward.Rp));
		ISeasonReward second = Wait<ISeasonReward>(cb => RankingManager.Instance.GetSeasonRewards(cb), out error);
		Assert.Null(error);
		Assert.Null(second.Reward);
		PlayerLoop.Run(3);
		Assert.Equal(rp + first.Reward.Rp, UserDataManager.Instance.User.Rp);
	}

	[Fact]
	public void J23_LinkedAccountIsTakenOverOnAnotherInstall()
	{
		StartAndLogin();
		string userId = GameSettings.UserId;
		// Option: link the account (check first, then register), as DialogRegistrationController does.
		Assert.Null(Wait(cb => AuthManager.Instance.DorbetorLogin("agent@example", "secret", true, "Android", cb)));
		Assert.Null(Wait(cb => AuthManager.Instance.DorbetorLogin("agent@example", "secret", false, "Android", cb)));

		// Another install: Title's takeover, then the credentials stored as DialogInheritanceController stores them.
		PlayerLoop.Reset();
		PlayerPrefs.DeleteAll();
		GameSettings.UserId = string.Empty;
		string newPassword = StringExtensions.GeneratePassword(32, true, true, true);
		Exception error;
		string taken = Wait<string>(cb => AuthManager.Instance.DorbetorTakeover("agent@example", "secret", newPassword, "Android", cb), out error);
		Assert.Null(error);
		Assert.Equal(userId, taken);
		GameSettings.UserId = taken;
		GameSettings.UserPass = newPassword;
		PlayerPrefs.Reload();
		Assert.Equal(userId, GameSettings.UserId);
		Assert.Equal(newPassword, GameSettings.UserPass);
		StartAndLogin();
		Assert.Equal(userId, Dortario.MageSDK.MageClient.Mage.Instance.Session.GetActorId());

		// Wrong credentials, typed into the takeover dialog as Title opens it, are refused with the error list's dialog.
		General.CommonDialogInheritance dialog = null;
		Assert.Equal(General.ErrorListManager.Instance.GetError("invalidCredentials").ErrorMessage, ErrorDialogMessage(() =>
		{
			General.CommonDialogManager.Instance.DialogInheritance.OpenDialogInheritance(null, null);
			PlayerLoop.Frame();
			dialog = Part<General.CommonDialogInheritance>(General.CommonDialogManager.Instance.DialogInheritance, "m_dialog");
			dialog.GetInputFieldDorbetorId().text = "agent@example";
			dialog.GetInputFieldPassword().text = "wrong";
			Part<Button>(dialog, "m_buttonYes").onClick.Invoke();
		}));
		Assert.True(dialog.IsOpen());
		Assert.Equal(userId, GameSettings.UserId);
	}

	[Fact]
	public void J20_StoryScenarioEndsAndCasualMenuIsRequested()
	{
		string next = null;
		UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene> onChanged = (a, b) => next = b.name;
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged += onChanged;
		try
		{
			SceneManagers();
			var story = new GameObject("Story");
			Wire(story.AddComponent<Story.StoryController>(), "m_Engine", story.AddComponent<Utage.AdvEngine>());
			Assert.True(PlayerLoop.RunUntil(() => next != null, 300), "no scene requested");
			Assert.Equal("CasualMenu", next);
		}
		finally
		{
			UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= onChanged;
		}
	}

	[Fact]
	public void J20_StoryTextureFileIsLoadedOnlyOnceItsTextureIsSet()
	{
		SceneManagers();
		var file = new Utage.StoryAssetFile("bg/room.png", new Utage.AssetFileSetting(Utage.AssetFileType.Texture), null);
		bool done = false;
		var runner = new GameObject("Story").AddComponent<Utage.AdvEngine>();
		runner.StartCoroutine(Wrap(file.CoLoadAsync(0f), () => done = true));

		// Each frame of the bundle load, the file is loaded only with its texture.
		Assert.True(RunUntil(() => { Assert.True(!file.IsLoadEndOriginal || file.Texture != null); return done; }), "texture not loaded");
		Assert.True(file.IsLoadEndOriginal);
		Assert.NotNull(file.Texture);
	}

	[Fact]
	public void J22_SettingsAreSavedReadBackAndVolumesApplied()
	{
		var env = new GameObject("Enviroment").AddComponent<Option.EnviromentManager>();
		PlayerLoop.Frame();
		Assert.True(env.IsInitialized);
		Assert.True(env.Push);
		Assert.True(env.PermissionFriendBattle);
		Assert.Equal(1f, CriAtom.GetCategoryVolume("BGM"));

		// The option screen: the friend-battle and push switches (FriendSettingController, NotificationController
		// keep them in memory), then the sound panel's sliders, which apply at once, and its Save.
		env.Push = false;
		env.PermissionFriendBattle = false;
		var sliders = new Dictionary<string, Slider>();
		Option.SoundVolumeManager volumes = SoundPanel(sliders);
		sliders["masterVolumeSlider"].value = 0.5f;
		sliders["bgmVolumeSlider"].value = 0.8f;
		sliders["seVolumeSlider"].value = 0.2f;
		sliders["voiceVolumeSlider"].value = 0.6f;
		Assert.Equal(0.4f, CriAtom.GetCategoryVolume("BGM"), 3);
		Assert.Equal(0.1f, CriAtom.GetCategoryVolume("SE"), 3);
		Assert.Equal(0.3f, CriAtom.GetCategoryVolume("TOUCH_VOICE"), 3);
		sliders["movieVolumeSlider"].value = 0f;
		volumes.Save();

		// The next launch reads them back from the saved preferences and applies the volumes again.
		CriAtom.SetCategoryVolume("BGM", 1f);
		PlayerLoop.Reset();
		PlayerPrefs.Reload();
		var again = new GameObject("Enviroment").AddComponent<Option.EnviromentManager>();
		PlayerLoop.Frame();
		Assert.False(again.Push);
		Assert.False(again.PermissionFriendBattle);
		Assert.True(again.PermissionMascotActis);
		Assert.Equal(0.8f, again.BgmVolume);
		Assert.Equal(0.4f, CriAtom.GetCategoryVolume("BGM"), 3);
		Assert.Equal(0f, CriAtom.GetCategoryVolume("MOVIE"));

		// The option help and the mascot's lines load through the asset bundle load.
		SceneManagers();
		List<Option.OptionAccordionMenuHeadLineData> help = null;
		Option.OptionServerManager.GetHelpText().Subscribe(h => help = h);
		var mascot = General.MascotActis.MascotActisDataManager.Instance;
		mascot.SetDataAsObservable().Subscribe();
		Assert.True(RunUntil(() => help != null && mascot.datas != null), "help or mascot data not loaded");
		Assert.NotEmpty(help[0].SubLineList);
		Assert.NotEmpty(mascot.GetTexts("topmenu"));
	}

	[Fact]
	public void J22_FriendSettingsShowAndKeepTheWatchingAndChatSwitches()
	{
		var env = new GameObject("Enviroment").AddComponent<Option.EnviromentManager>();
		PlayerLoop.Frame();
		env.PermissionWatching = true;
		Option.FriendSettingController settings = Screen<Option.FriendSettingController>();
		foreach (string name in new[] { "permitFriendSwitch", "permitWachingSwitch", "permitChatSwitch" })
		{
			Wire(Part<SwitchButtonManager>(settings, name), "onButtonSprites", new Sprite[2]);
			Wire(Part<SwitchButtonManager>(settings, name), "offButtonSprites", new Sprite[2]);
		}
		settings.gameObject.SetActive(true);
		PlayerLoop.Frame();
		// Watching was on: turned off; chat was off: turned on; then the window is closed.
		Part<Button>(Part<SwitchButtonManager>(settings, "permitWachingSwitch"), "offButton").onClick.Invoke();
		Part<Button>(Part<SwitchButtonManager>(settings, "permitChatSwitch"), "onButton").onClick.Invoke();
		Part<Button>(settings, "closeButton").onClick.Invoke();
		Assert.False(env.PermissionWatching);
		Assert.True(env.PermissionChat);
	}

	[Fact]
	public void J22_MovieSliderReleaseBringsBgmBackAtSliderTimesMaster()
	{
		new GameObject("Enviroment").AddComponent<Option.EnviromentManager>();
		var sliders = new Dictionary<string, Slider>();
		SoundPanel(sliders);
		sliders["masterVolumeSlider"].value = 0.5f;
		sliders["bgmVolumeSlider"].value = 0.8f;

		// Letting go of the movie slider fades the preview out and BGM back in to 0.8 x 0.5.
		((UnityEngine.EventSystems.IPointerUpHandler)sliders["movieVolumeSlider"].GetComponent<UniRx.Triggers.ObservablePointerUpTrigger>()).OnPointerUp(null);
		PlayerLoop.Run(30);
		Assert.Equal(0.4f, CriAtom.GetCategoryVolume("BGM"), 3);
	}

	[Fact]
	public void J10_PurchaseAfterIntentEndsUnpaidAndGrantsNothing()
	{
		StartAndLogin();
		SceneManagers();
		var store = new GameObject("BillingStore");
		store.AddComponent<Shop.BillingStore>();
		var purchase = new GameObject("Purchase").AddComponent<Shop.PurchaseController>();
		PlayerLoop.Frame();

		// Shop start: the store's item list for the shop products.
		bool listed = false;
		purchase.StartCoroutine(Wrap(purchase.RequestProductData(false), () => listed = true));
		Assert.True(RunUntil(() => listed));
		Assert.False(Shop.BillingStore.Instance.IsErrorRequestItemList());
		string productId = StaticDataManager.Instance.GetShopProducts().First(p => p.Enabled).Id;
		Assert.NotNull(Shop.BillingStore.Instance.FindItem(productId));

		// The Shop screen's detail for the product's group, built by ShopUtil as the list builds it.
		Dialogs();
		var group = StaticDataManager.Instance.GetProducts().First(g => g.Products.Any(p => p.Id == productId));
		var param = new Shop.ShopDefine.Param { DetailItemList = new List<Shop.ShopDefine.Item>() };
		Shop.ShopUtil.AddCategoryItem(param, group);
		Shop.ShopDefine.Item item = param.DetailItemList[0];
		int index = item.PriceDataList.FindIndex(d => d.ProductId == productId);
		// Each product at its price, as the store lists it.
		foreach (Shop.ShopDefine.PriceData price in item.PriceDataList)
		{
			int shopPrice = StaticDataManager.Instance.GetShopProducts().First(p => p.Id == price.ProductId).Price;
			Assert.True(shopPrice > 0);
			Assert.Equal(shopPrice, Shop.BillingStore.Instance.FindItem(price.ProductId).Price);
			Assert.Equal(shopPrice, price.Price);
		}
		var detail = new GameObject("ShopDetail").AddComponent<Shop.ShopDetailCardset>();
		detail.Open(item);

		// A new player: no purchase intent is taken without a birth date, so the Shop's start asks the age
		// (announcement, then the year and month, then yes) and stores it before the first purchase.
		Exception refused;
		Wait<string>(cb => ShopManager.Instance.RegisterIntent(productId, StoreType.Android, cb), out refused);
		Assert.NotNull(refused);
		Shop.AgeAuthController age = AgeAuth();
		age.AnnounceAgeAuth(true);
		General.CommonDialogAnnouncement announcement = General.CommonDialogManager.Instance.DialogAnnouncement;
		Assert.True(announcement.IsOpen(), "age not asked");
		PlayerLoop.Frame();
		Part<Button>(announcement, "m_CloseButton").onClick.Invoke();
		Shop.DialogAgeAuth ageDialog = null;
		Assert.True(RunUntil(() => (ageDialog = age.GetComponentInChildren<Shop.DialogAgeAuth>()) != null), "no age input");
		ageDialog.BirthDay = "199005";
		Part<UnityEngine.Events.UnityAction>(ageDialog, "OnClick")();
		PlayerLoop.Frame();
		Part<Button[]>(General.CommonDialogManager.Instance.DialogSelect, "m_ButtonList")[0].onClick.Invoke();
		Assert.True(RunUntil(() => General.CommonDialogManager.Instance.DialogOK.IsOpen()), "age not confirmed");
		Assert.Equal(new DateTime(1990, 5, 1), UserDataManager.Instance.User.DateOfBirth);
		General.CommonDialogManager.Instance.DialogOK.Close();
		Assert.True(RunUntil(() => !General.CommonDialogManager.Instance.DialogOK.IsOpen()));

		int rp = UserDataManager.Instance.User.Rp;
		int packs = UserDataManager.Instance.UserPacks.Packs.Count;
		int spent = UserDataManager.Instance.User.ShopMonthSpent;
		var logs = new List<string>();
		Application.LogCallback onLog = (message, stack, type) => { lock (logs) logs.Add(message); };
		Application.logMessageReceived += onLog;
		var intents = (JObject)typeof(GameServer.Server).GetField("intents", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(GameServer.Server.Instance);
		try
		{
			// The buy button: CheckOverBillingTotal registers the intent (monthly cap, age) and asks the store.
			detail.OnClickSelectProduct(index);
			Assert.True(RunUntil(() => General.CommonDialogManager.Instance.DialogOK.IsOpen()), "no purchase error dialog");
		}
		finally
		{
			Application.logMessageReceived -= onLog;
		}

		// The intent stands in the server; the store answered unpaid and the error was traced to the intent.
		string intent = Shop.PurchaseController.Instance.IntentId;
		Assert.False(string.IsNullOrEmpty(intent));
		Assert.Equal(productId, (string)intents[intent]["productId"]);
		Assert.Contains(logs, l => l.StartsWith("purchaseFailedEvent: unpaid"));
		Assert.DoesNotContain(logs, l => l.StartsWith("purchaseSucceededEvent"));
		Assert.Equal(string.Format(Shop.ShopDefine.KEY_TRACE_ERROR_MESSAGE, "unpaid: " + productId), (string)intents[intent]["error"]);
		// Nothing was granted.
		PlayerLoop.Run(5);
		Assert.Equal(rp, UserDataManager.Instance.User.Rp);
		Assert.Equal(packs, UserDataManager.Instance.UserPacks.Packs.Count);
		Assert.Equal(spent, UserDataManager.Instance.User.ShopMonthSpent);

		// The error dialog's one shown button closes it.
		General.CommonDialogOK dialog = General.CommonDialogManager.Instance.DialogOK;
		dialog.GetComponentsInChildren<Button>().Single(b => b.name.StartsWith("Button")).onClick.Invoke();
		Assert.True(RunUntil(() => !dialog.IsOpen()), "the OK dialog did not close");

		// A product the server does not know: its refusal shows the error list's dialog.
		item.PriceDataList[index].ProductId = "unknown";
		Assert.Equal(General.ErrorListManager.Instance.GetError("invalidProduct").ErrorMessage, ErrorDialogMessage(() => detail.OnClickSelectProduct(index)));
	}

	[Fact]
	public void TutorialSkipIsStoredAndNameInputRequested()
	{
		StartAndLogin();
		SceneManagers();
		var data = new GameObject("GameDataManager");
		data.AddComponent<General.GameDataManager>();
		UnityEngine.Object.DontDestroyOnLoad(data);
		string next = null;
		UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene> onChanged = (a, b) => next = b.name;
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged += onChanged;
		try
		{
			// The skip button's confirmed answer (the menu's UI parts are not needed for it).
			Tutorial.TutorialMenuController menu = new GameObject("Tutorial").AddComponent<Tutorial.TutorialMenuController>();
			menu.enabled = false;
			menu.Skip();
			Assert.True(RunUntil(() => next != null), "no scene requested");
			Assert.Equal("UserNameInput", next);
			Assert.True(UserDataManager.Instance.Tutorial.HasSkipped);
			// tutorial.skip as the server stored it in the user's tutorial tome.
			string me = Dortario.MageSDK.MageClient.Mage.Instance.Session.GetActorId();
			Assert.True((bool)GameServer.Server.Instance.Connect().Get("tutorial", new JObject { { "userId", me } })["skipped"]);
			Assert.Equal(General.GameDataManager.eTopMode.TUTORIAL_SKIP, General.GameDataManager.Instance.TopMode);
		}
		finally
		{
			UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= onChanged;
		}
	}

	[Fact]
	public void ChildPrefabLocalSpaceKeepsLocalValuesAndWorldSpaceKeepsPlacement()
	{
		var prefab = new GameObject("Part");
		prefab.transform.localPosition = new Vector3(1f, 2f, 0f);
		var holder = new GameObject("Holder");
		holder.transform.localPosition = new Vector3(10f, 0f, 0f);
		var local = new Aspect.Framework.Utilities.ChildPrefabParameter { Prefab = prefab, Space = Aspect.Framework.Utilities.ChildPrefabParameter.SpaceType.LocalSpace, Name = "Local" };
		var world = new Aspect.Framework.Utilities.ChildPrefabParameter { Prefab = prefab, Space = Aspect.Framework.Utilities.ChildPrefabParameter.SpaceType.WorldSpace, Name = "World" };
		Wire(holder.AddComponent<Aspect.Framework.Utilities.ChildPrefab>(), "_Parameters", new[] { local, world });
		PlayerLoop.Frame();
		Assert.Equal(new Vector3(1f, 2f, 0f), holder.transform.Find("Local").localPosition);
		Assert.Equal(new Vector3(1f, 2f, 0f), holder.transform.Find("World").position);
	}

	[Fact]
	public void MascotLinesAreDrawnFromEveryPriorityOfTheScene()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("TopMenu");
		PlayerLoop.Frame();
		SceneManagers();
		var data = General.MascotActis.MascotActisDataManager.Instance;
		bool loaded = false;
		data.SetDataAsObservable().Subscribe(_ => loaded = true);
		Assert.True(RunUntil(() => loaded), "mascot data not loaded");
		var mascot = new GameObject("MascotActis");
		mascot.AddComponent<General.MascotActis.MascotActisStateManager>();
		var manager = mascot.AddComponent<General.MascotActis.MascotActisManager>();

		// The top menu's lines have priorities 1, 1 and 2: each draw gives one of them, and the
		// priority 2 line comes up too.
		var drawn = Enumerable.Range(0, 30).Select(_ => manager.GetText()).ToList();
		Assert.All(drawn, line => Assert.Contains(data.GetTexts("topmenu"), t => t.Message == line));
		Assert.Contains(data.GetTexts("topmenu").Single(t => t.Priority == 2).Message, drawn);
	}
}
