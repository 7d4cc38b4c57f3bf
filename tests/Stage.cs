// What each test starts from: a fresh frame loop, fresh saved preferences and a fresh server; the
// frame-loop waits and Title's start and login, as the game does them; and the scene objects a screen's
// controller finds, wired as the scene files wire them.
using System;
using System.Collections;
using System.Collections.Generic;
using Alralin.Modules;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData;
using Dortario.Utils.ExtensionMethods;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Stage : IDisposable
{
	protected Stage()
	{
		PlayerLoop.Reset();
		PlayerPrefs.DeleteAll();
		GameServer.Server.Reset();
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
	}

	/// <summary>
	/// Runs frames until the condition holds, at most about the given seconds: static data is parsed on
	/// worker threads that the game polls once a frame, so frames here take a little real time.
	/// </summary>
	public static bool RunUntil(Func<bool> condition, int seconds = 10)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.UtcNow > end) return false;
			PlayerLoop.Frame();
			System.Threading.Thread.Sleep(1);
		}
		return true;
	}

	/// <summary>Runs the call and the frame loop until its callback came; gives the callback's error.</summary>
	public static Exception Wait(Action<Action<Exception>> call)
	{
		bool done = false;
		Exception result = null;
		call(e => { result = e; done = true; });
		Assert.True(RunUntil(() => done), "no answer");
		return result;
	}

	/// <summary>Runs the call and the frame loop until its callback came; gives the callback's value.</summary>
	public static T Wait<T>(Action<Action<T, Exception>> call, out Exception error)
	{
		bool done = false;
		T value = default(T);
		Exception e2 = null;
		call((v, e) => { value = v; e2 = e; done = true; });
		Assert.True(RunUntil(() => done), "no answer");
		error = e2;
		return value;
	}

	/// <summary>Title's start: the managers on Mage as TitleController sets them, Mage set up, static data loaded.</summary>
	public static void StartTitle()
	{
		GameSettings.Environment = "QA";
		AuthManager.Instance.SetSource(DataSource.Mage);
		UserDataManager.Instance.SetSource(DataSource.Mage);
		StaticDataManager.Instance.SetSource(DataSource.Mage);
		FriendManager.Instance.SetSource(DataSource.Mage);
		ShopManager.Instance.SetSource(DataSource.Mage);
		RankingManager.Instance.SetSource(DataSource.Mage);
		ReplayManager.Instance.SetSource(DataSource.Mage);
		RoomManager.Instance.SetSource(DataSource.Mage);
		DobManager.Instance.SetSource(DataSource.Mage);
		MatchManager.Instance.SetSource(DataSource.Mage);
		GameManager.Instance.SetSource(DataSource.Mage);
		Assert.Null(Wait(cb => AuthManager.Instance.Init(cb)));
		Assert.Null(Wait(cb => StaticDataManager.Instance.Load(cb)));
		Assert.True(RunUntil(() => StaticDataModule.Instance.State == ModuleState.Ready), "static data not ready");
	}

	/// <summary>Title's start, then register (on a first launch) and log in until the player data is ready.</summary>
	public static void StartAndLogin()
	{
		StartTitle();
		if (string.IsNullOrEmpty(GameSettings.UserId))
		{
			string password = StringExtensions.GeneratePassword(32, true, true, true);
			Assert.Null(Wait(cb => AuthManager.Instance.Register(password, string.Empty, "Hello", cb)));
		}
		Assert.Null(Wait(cb => AuthManager.Instance.Login(GameSettings.UserId, GameSettings.UserPass, cb)));
		Assert.True(RunUntil(() => AuthManager.Instance.IsDataReady()), "data not ready");
	}

	/// <summary>A second player on another install: a plain connection to the server stand-in, registered and logged in.</summary>
	public static GameServer.Connection SecondUser(string name, out string userId)
	{
		GameServer.Connection c = GameServer.Server.Instance.Connect();
		userId = (string)c.Call("user.register", new JObject { { "options", new JObject { { "password", "pw" }, { "name", name } } } });
		c.Call("user.login", new JObject { { "userId", userId }, { "options", new JObject { { "password", "pw" } } } });
		return c;
	}

	/// <summary>Sets a component's serialized field (its own or a base class's), as the scene file would.</summary>
	public static void Wire(object component, string field, object value)
	{
		Type t = component.GetType();
		System.Reflection.FieldInfo info = null;
		while (info == null && t != null)
		{
			info = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
			t = t.BaseType;
		}
		info.SetValue(component, value);
	}

	/// <summary>The DontDestroyOnLoad managers the boot scene holds: fade, loading window, asset loader, settings.</summary>
	public static void SceneManagers()
	{
		var fade = new GameObject("Fade");
		fade.AddComponent<Canvas>();
		fade.AddComponent<Image>();
		Wire(fade.AddComponent<General.FadeManager>(), "rootCanvas", fade.GetComponent<Canvas>());
		var loading = new GameObject("Loading");
		General.LoadingWindowManager window = loading.AddComponent<General.LoadingWindowManager>();
		Wire(window, "rootCanvas", loading.AddComponent<Canvas>());
		foreach (string part in new[] { "loadingWindow", "loadIcon", "loadText", "connectText" })
			Wire(window, part, new GameObject(part, typeof(RectTransform)));
		Wire(window, "m_bgMask", new GameObject("Mask").AddComponent<Image>());
		new GameObject("AssetLoader").AddComponent<AssetLoader>();
		// Its start reads the settings and the downloaded-scene list that AssetLoader consults.
		new GameObject("Enviroment").AddComponent<Option.EnviromentManager>();
		PlayerLoop.Frame();
	}

	/// <summary>The boot scene's game data and the battle's user data, kept across scene changes.</summary>
	public static void GameData()
	{
		foreach (Type t in new[] { typeof(General.GameDataManager), typeof(Battle.BattleUserDataController) })
			UnityEngine.Object.DontDestroyOnLoad(new GameObject(t.Name).AddComponent(t).gameObject);
	}

	/// <summary>
	/// The Tutorial scene: TutorialMenuController with its UI manager (menu buttons, tip icons, Actis and tips
	/// windows); the world introduction is already seen. Gives the start button once the menu offers it.
	/// </summary>
	public static Button TutorialMenu()
	{
		Tutorial.TutorialDefine.SavePlayerPrefsTutorialIntroductionStep((int)Tutorial.TutorialDefine.eIntroductionStep.VIEW_OF_THE_WORLD);
		Func<string, GameObject, Button> button = (name, parent) => { var g = Child(parent, name); g.AddComponent<Image>(); return g.AddComponent<Button>(); };
		var scene = new GameObject("Tutorial");
		var ui = scene.AddComponent<Tutorial.TutorialUIManager>();
		var buttons = Child(scene, "MenuButton").AddComponent<Tutorial.TutorialMenuButtonController>();
		Button start = null;
		foreach (string name in new[] { "btnStart", "btnSkip", "btnEscape", "btnBack" })
		{
			Button b = button(name, buttons.gameObject);
			Wire(buttons, name, b);
			if (name == "btnStart") start = b;
		}
		ui.MenuButton = buttons;
		var icons = Child(scene, "TipIcons").AddComponent<Tutorial.TutorialMenuTipIconRoot>();
		var list = new Tutorial.TutorialMenuTipIcon[Tutorial.TutorialDefine.TIP_NUM];
		for (int i = 0; i < list.Length; i++)
		{
			list[i] = Child(icons.gameObject, "TipIcon" + i).AddComponent<Tutorial.TutorialMenuTipIcon>();
			Wire(list[i], "m_tipNo", i);
			Wire(list[i], "m_button", button("Button", list[i].gameObject));
			Wire(list[i], "m_cursor", Child(list[i].gameObject, "Cursor"));
			Wire(list[i], "m_clearIcon", Child(list[i].gameObject, "Clear"));
		}
		icons.MenuTipIconList = list;
		ui.MenuTipIcon = icons;
		var actis = Child(scene, "ActisWindow").AddComponent<Tutorial.TutorialActisWindow>();
		Wire(actis, "m_animator", actis.gameObject.AddComponent<Animator>());
		Wire(actis, "m_talk", Child(actis.gameObject, "Talk").AddComponent<Text>());
		Wire(actis, "m_imageNextTapIcon", Child(actis.gameObject, "TapIcon").AddComponent<Image>());
		Wire(actis, "m_btnTap", button("Tap", actis.gameObject));
		ui.ActisWindow = actis;
		var tips = Child(scene, "TipsWindow").AddComponent<Tutorial.TutorialTipsWindow>();
		Wire(tips, "m_animator", tips.gameObject.AddComponent<Animator>());
		var images = new GameObject[Tutorial.TutorialDefine.TIP_WINDOW_TEXT_PATTERN_NUM + 1];
		for (int i = 0; i < images.Length; i++) images[i] = Child(tips.gameObject, "Image" + i);
		Wire(tips, "m_imageContentsList", images);
		ui.TipsWindow = tips;
		Wire(scene.AddComponent<Tutorial.TutorialMenuController>(), "m_uiManager", ui);
		// Its start hides the buttons, then shows the ones the player's step offers.
		PlayerLoop.Frame();
		Assert.True(RunUntil(() => start.gameObject.activeSelf && start.interactable), "no start button");
		return start;
	}

	/// <summary>The DeckSelect scene: DeckSelectController with its list data and grid managers, as a deck cell calls it.</summary>
	public static DeckSelect.DeckSelectController DeckSelectScene()
	{
		var scene = new GameObject("DeckSelect");
		var select = scene.AddComponent<DeckSelect.DeckSelectController>();
		select.enabled = false;
		Wire(select, "m_DataManager", scene.AddComponent<DeckSelect.DeckSelectListDataManager>());
		Wire(select, "m_GridManager", scene.AddComponent<DeckSelect.DeckSelectGridManager>());
		return select;
	}

	/// <summary>
	/// The DeckList scene's parts that the sample deck window goes through, on the deck list whose data
	/// manager has loaded: DeckListController (holding that manager, as its deck reload leaves it), the drag
	/// manager, and the window made from its prefab with the deck cell prefab (title, agent icon, DOB,
	/// colour bar and its area).
	/// </summary>
	public static DeckList.SelectSampleDeckWindow SampleDeckWindow()
	{
		var data = UnityEngine.Object.FindObjectOfType<DeckEdit.DeckListDataManager>();
		GameObject scene = data.gameObject;
		var list = scene.AddComponent<DeckList.DeckListController>();
		list.enabled = false;
		Wire(list, "m_DataManager", data);
		Child(scene, "DeckDragManager").AddComponent<DeckList.DeckDragManager>();

		GameObject cell = new GameObject("DeckCell");
		cell.SetActive(false);
		var deckCell = cell.AddComponent<DeckList.DeckCell>();
		cell.AddComponent<Image>();
		cell.AddComponent<Button>();
		cell.AddComponent<DeckList.DeckDragTrigger>();
		Wire(deckCell, "deckTitle", Child(cell, "Title").AddComponent<Text>());
		Wire(deckCell, "agentIcon", Child(cell, "AgentIcon").AddComponent<Image>());
		Wire(deckCell, "dobText", Child(cell, "Dob").AddComponent<Text>());
		foreach (string part in new[] { "deckArea", "empty", "unusable", "colorBarArea" })
			Wire(deckCell, part, Child(cell, part));
		GameObject bar = new GameObject("ColorBar");
		bar.AddComponent<Image>();
		bar.AddComponent<LayoutElement>();
		Wire(deckCell, "colorBar", bar);
		cell.SetActive(true);

		var window = Child(scene, "SelectSampleDeck").AddComponent<DeckList.SelectSampleDeckWindow>();
		Wire(window, "m_PrefabCell", cell);
		Wire(window, "m_RootCells", Child(window.gameObject, "Cells"));
		Wire(window, "m_BtnCancel", Child(window.gameObject, "Cancel").AddComponent<Button>());
		return window;
	}

	/// <summary>
	/// The scene's CommonDialogManager with its dialog prefabs (the OK dialog with its text and buttons, the
	/// yes/no dialog with its text, mask and buttons, the input dialog with its text, field and OK button, the
	/// takeover dialog with its fields and buttons), a main camera and the common SE.
	/// </summary>
	public static void Dialogs()
	{
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		new GameObject("CommonSE").AddComponent<General.CommonSEManager>();
		GameObject ok = ButtonDialog<General.CommonDialogOK>(5);
		GameObject select = ButtonDialog<General.CommonDialogSelect>(12);
		GameObject mask = Child(select, "Mask");
		mask.AddComponent<Image>();
		Wire(select.GetComponent<General.CommonDialogSelect>(), "m_Mask", mask.AddComponent<Button>());
		GameObject input = Prefab<General.CommonDialogInputOK>();
		Wire(input.GetComponent<General.CommonDialogInputOK>(), "m_Contents", Child(input, "Contents").AddComponent<Text>());
		Wire(input.GetComponent<General.CommonDialogInputOK>(), "m_Input", Child(input, "Input").AddComponent<InputField>());
		Wire(input.GetComponent<General.CommonDialogInputOK>(), "m_PlaceHolderText", Child(input, "Placeholder").AddComponent<Text>());
		Wire(input.GetComponent<General.CommonDialogInputOK>(), "m_OkButton", Child(input, "OK").AddComponent<Button>());
		Wire(input.GetComponent<General.CommonDialogInputOK>(), "m_Window", Child(input, "Window").transform);
		var holder = new GameObject("CommonDialog");
		holder.SetActive(false);
		var manager = holder.AddComponent<General.CommonDialogManager>();
		Wire(manager, "rootCanvas", holder.AddComponent<Canvas>());
		Wire(manager, "dialogOK", ok);
		Wire(manager, "dialogSelect", select);
		Wire(manager, "dialogMission", Prefab<Mission.MissionDialogController>());
		Wire(manager, "dialogAnnouncement", Screen<General.CommonDialogAnnouncement>().gameObject);
		Wire(manager, "dialogReward", Prefab<General.CommonDialogReward>());
		Wire(manager, "dialogInputOK", input);
		Wire(manager, "dialogInputSelect", Screen<General.CommonDialogInputSelect>().gameObject);
		GameObject inheritance = Prefab<General.DialogInheritanceController>();
		Fill(inheritance.AddComponent<General.CommonDialogInheritance>(), 0);
		Wire(inheritance.GetComponent<General.DialogInheritanceController>(), "m_dialog", inheritance.GetComponent<General.CommonDialogInheritance>());
		Wire(manager, "dialogInheritance", inheritance);
		Wire(manager, "dialogRegistration", Prefab<General.DialogRegistrationController>());
		Wire(manager, "dialogRegistrationConfirm", Prefab<General.CommonDialogRegistrationConfirm>());
		Wire(manager, "dialogInheritanceConfirm", Prefab<General.CommonDialogConfirmInherit>());
		Wire(manager, "dialogNoticePackOpen", Prefab<General.CommonDialogNoticePackOpen>());
		Wire(manager, "dialogDisconnect", Prefab<General.CommonDialogDisconnect>());
		Wire(manager, "dialogReview", Prefab<General.CommonDialogReview>());
		Wire(manager, "webViewHeader", Prefab<General.WebViewHeaderController>());
		holder.SetActive(true);
		PlayerLoop.Frame();
		Assert.NotNull(General.CommonDialogManager.Instance.DialogOK);
	}

	/// <summary>The scene's dialogs and error logging; runs the refusal and gives the message of the OK dialog it opens. No exception may be logged on the way.</summary>
	public static string ErrorDialogMessage(Action refuse)
	{
		if (!UnityEngine.Object.FindObjectOfType<General.LoadingWindowManager>()) SceneManagers();
		if (!UnityEngine.Object.FindObjectOfType<General.CommonDialogManager>()) Dialogs();
		if (!UnityEngine.Object.FindObjectOfType<General.ErrorLogging>()) new GameObject("ErrorLogging").AddComponent<General.ErrorLogging>();
		var exceptions = new List<string>();
		Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Exception) lock (exceptions) exceptions.Add(message); };
		Application.logMessageReceived += onLog;
		try
		{
			refuse();
			Assert.True(RunUntil(() => General.CommonDialogManager.Instance.DialogOK.IsOpen()), "no error dialog");
		}
		finally
		{
			Application.logMessageReceived -= onLog;
		}
		Assert.Empty(exceptions);
		return General.CommonDialogManager.Instance.DialogOK.GetComponentInChildren<Text>(true).text;
	}

	/// <summary>
	/// The result scene's agent-rank panel with its rank icon areas, gauges, AP counters and animator, and the
	/// result SE; the panel's game result is GameManager's.
	/// </summary>
	public static Result.ResultPanelAgentRank AgentRankPanel()
	{
		new GameObject("ResultSE").AddComponent<Result.ResultSEManager>();
		var root = new GameObject("AgentRankResult");
		var panel = root.AddComponent<Result.ResultPanelAgentRank>();
		foreach (string area in new[] { "m_RankArea", "m_NextRankArea", "m_PrevRankArea", "m_NextRankObject", "m_Title", "m_RankUp", "m_RankUpRankArea", "m_RankUpSp", "m_RankUpSpRankArea", "m_RankDown" })
			Wire(panel, area, Child(root, area));
		foreach (string gauge in new[] { "m_Gauge", "m_GaugeUp", "m_GaugeDown" })
		{
			var g = Child(root, gauge).AddComponent<Result.ResultGauge>();
			Wire(g, "m_ImageList", new List<Image> { g.gameObject.AddComponent<Image>() });
			Wire(panel, gauge, g);
		}
		foreach (string number in new[] { "m_TotalAp", "m_GetAp", "m_NextRank" })
		{
			GameObject viewer = Child(root, number);
			Child(viewer, General.SimpleNumberViewer.DigitRoot);
			Wire(panel, number, viewer.AddComponent<General.SimpleNumberViewer>());
		}
		Wire(panel, "m_Animator", root.AddComponent<Animator>());
		return panel;
	}

	/// <summary>A dialog prefab with its text, window and buttons (Button0, Button1, ...) in its button list.</summary>
	static GameObject ButtonDialog<T>(int count) where T : Component
	{
		GameObject dialog = Prefab<T>();
		var buttons = new Button[count];
		for (int i = 0; i < count; i++)
			buttons[i] = Child(dialog, "Button" + i).AddComponent<Button>();
		Wire(dialog.GetComponent<T>(), "m_ButtonList", buttons);
		Wire(dialog.GetComponent<T>(), "m_Contents", Child(dialog, "Contents").AddComponent<Text>());
		Wire(dialog.GetComponent<T>(), "m_Window", Child(dialog, "Window").transform);
		return dialog;
	}

	/// <summary>A prefab as the scene references it: an inactive object holding the component.</summary>
	static GameObject Prefab<T>() where T : Component
	{
		var prefab = new GameObject(typeof(T).Name);
		prefab.SetActive(false);
		prefab.AddComponent<T>();
		return prefab;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	public static IEnumerator Wrap(IEnumerator routine, Action done)
	{
		yield return routine;
		done();
	}

	/// <summary>
	/// A screen's component on an inactive object, with the objects its scene holds: each serialized field
	/// left empty gets a child of its own (an object, a transform, a UI part; five for a list or an array;
	/// the game's own components filled the same way), an event its value. The caller wires prefabs and
	/// activates it.
	/// </summary>
	public static T Screen<T>() where T : Component
	{
		var go = new GameObject(typeof(T).Name, typeof(RectTransform));
		go.SetActive(false);
		T screen = go.AddComponent<T>();
		Fill(screen, 0);
		return screen;
	}

	static void Fill(Component component, int depth)
	{
		const System.Reflection.BindingFlags fields = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
			| System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
		for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			foreach (System.Reflection.FieldInfo f in t.GetFields(fields))
			{
				object value = f.GetValue(component);
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (value == null || value.Equals(null)))
					f.SetValue(component, NewPart(f.FieldType, f.Name, component.transform, depth) ?? value);
			}
	}

	static object NewPart(Type type, string name, Transform parent, int depth)
	{
		Type item = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
		if (item != null)
		{
			if (item != typeof(GameObject) && !typeof(Component).IsAssignableFrom(item))
				return null;
			var list = (System.Collections.IList)(type.IsArray ? Array.CreateInstance(item, 5) : Activator.CreateInstance(type));
			for (int i = 0; i < 5; i++)
				if (type.IsArray) list[i] = NewPart(item, name + i, parent, depth); else list.Add(NewPart(item, name + i, parent, depth));
			return list;
		}
		// An event gets its value, as Unity's serializer gives one.
		if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type))
			return Activator.CreateInstance(type);
		if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Animator)))
			return null;
		var child = new GameObject(name, typeof(RectTransform));
		child.transform.SetParent(parent, false);
		if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))
			return type == typeof(GameObject) ? (object)child : child.transform;
		Component part = child.AddComponent(type);
		// A button or toggle draws itself with an image on its own object.
		if (part is Selectable)
			((Selectable)part).image = child.AddComponent<Image>();
		if (!(type.Namespace ?? "").StartsWith("UnityEngine") && depth < 3)
			Fill(part, depth + 1);
		return part;
	}

	/// <summary>A component's serialized field, as the scene file set it.</summary>
	public static T Part<T>(object component, string field)
	{
		for (Type t = component.GetType(); t != null; t = t.BaseType)
		{
			System.Reflection.FieldInfo info = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
			if (info != null)
				return (T)info.GetValue(component);
		}
		throw new ArgumentException(field);
	}

	/// <summary>
	/// The Terminal scene: TerminalController with its four screens in its list (top, player file, ranking,
	/// replay, in eTerminalMenu's order), the avatar picker's agent button prefab, the scene's voice player;
	/// the BGM player, the game and system data, the managers and dialogs of the scenes before. Its start
	/// sets up every screen and then shows the top; gives the controller once the top is shown.
	/// </summary>
	public static Terminal.TerminalController TerminalScene()
	{
		GameData();
		SceneManagers();
		Dialogs();
		new GameObject("ErrorLogging").AddComponent<General.ErrorLogging>();
		new GameObject("MissionManager").AddComponent<Mission.MissionManager>();
		new GameObject("GeneralSystemDataManager").AddComponent<General.GeneralSystemDataManager>();
		new GameObject("SoundObject").AddComponent<General.SoundObjectManager>();
		new GameObject("TerminalSE").AddComponent<Terminal.TerminalSEManager>();
		Terminal.TerminalController terminal = Screen<Terminal.TerminalController>();
		Terminal.TerminalTopController top = Screen<Terminal.TerminalTopController>();
		Wire(Part<Terminal.TerminalAvatarSelectPanel>(top, "m_AvatarSelect"), "agentButton", Asset(Screen<Terminal.TerminalAvatarSelectButton>()));
		Wire(terminal, "m_TerminalList", new List<Terminal.TerminalControllerBase> { top, Screen<Terminal.PlayerFileController>(),
			Screen<Terminal.RankingController>(), Screen<Terminal.ReplayController>() });
		terminal.gameObject.SetActive(true);
		Assert.True(RunUntil(() => terminal.TopController.gameObject.activeSelf && terminal.NextMode == Terminal.eTerminalMenu.MAX), "Terminal not started");
		return terminal;
	}

	/// <summary>
	/// The Friend scene's parts the search goes through: the search button with the search dialog's prefab,
	/// the detail window with its request button's prefab, and the friend list (their own starts, which build
	/// the lists, are not run).
	/// </summary>
	public static Friend.FriendController FriendScene()
	{
		SceneManagers();
		Dialogs();
		new GameObject("ErrorLogging").AddComponent<General.ErrorLogging>();
		new GameObject("GameDataManager").AddComponent<General.GameDataManager>();
		var canvas = new GameObject("Canvas");
		Friend.FriendController friend = Screen<Friend.FriendController>();
		friend.enabled = false;
		friend.transform.SetParent(canvas.transform, false);
		Friend.FriendDetailController detail = Screen<Friend.FriendDetailController>();
		detail.transform.SetParent(friend.transform, false);
		Wire(friend, "friendDetail", detail.gameObject);
		Friend.FriendDemandButton demand = Screen<Friend.FriendDemandButton>();
		demand.gameObject.AddComponent<Button>();
		Wire(detail, "demandButton", Asset(demand));
		Friend.FriendSearchButton search = Part<Friend.FriendSearchButton>(friend, "searchButton");
		search.gameObject.AddComponent<Button>();
		Wire(search, "friendSearchDialogPrefab", Asset(Screen<Friend.FriendSearchDialog>()));
		Friend.FriendListController list = Screen<Friend.FriendListController>();
		list.gameObject.SetActive(true);
		detail.gameObject.SetActive(true);
		friend.gameObject.SetActive(true);
		search.Initialize();
		PlayerLoop.Frame();
		return friend;
	}

	/// <summary>The option screen's sound panel: SoundVolumeManager with its five sliders (given back by name) and three buttons.</summary>
	public static Option.SoundVolumeManager SoundPanel(Dictionary<string, Slider> sliders)
	{
		var sound = new GameObject("Sound");
		sound.transform.SetParent(new GameObject("SoundPanel").transform);
		Option.SoundVolumeManager volumes = sound.AddComponent<Option.SoundVolumeManager>();
		foreach (string name in new[] { "masterVolumeSlider", "bgmVolumeSlider", "seVolumeSlider", "voiceVolumeSlider", "movieVolumeSlider" })
			Wire(volumes, name, sliders[name] = new GameObject(name).AddComponent<Slider>());
		foreach (string name in new[] { "okButton", "defaultButton", "closeButton" })
			Wire(volumes, name, new GameObject(name).AddComponent<Button>());
		PlayerLoop.Frame();
		return volumes;
	}

	/// <summary>The Versus scene's controller, over the game data, the boot scene's managers and the dialogs; started by the caller.</summary>
	public static Versus.VersusController VersusScene()
	{
		GameData();
		SceneManagers();
		Dialogs();
		new GameObject("ErrorLogging").AddComponent<General.ErrorLogging>();
		new GameObject("SoundObject").AddComponent<General.SoundObjectManager>();
		return Screen<Versus.VersusController>();
	}

	/// <summary>A prefab asset of its own (not the scene's dialog copies): active, but out of the scene until instantiated.</summary>
	public static GameObject Asset(Component prefab)
	{
		var assets = new GameObject("Assets");
		assets.SetActive(false);
		prefab.transform.SetParent(assets.transform, false);
		prefab.gameObject.SetActive(true);
		return prefab.gameObject;
	}

	/// <summary>The room entry dialog (TopMenu's, with the re-input dialog's prefab), over the boot scene's managers and the dialogs.</summary>
	public static RoomBattle.RoomBattleEntryDialog RoomEntry()
	{
		SceneManagers();
		Dialogs();
		new GameObject("ErrorLogging").AddComponent<General.ErrorLogging>();
		RoomBattle.RoomBattleEntryDialog entry = Screen<RoomBattle.RoomBattleEntryDialog>();
		Wire(entry, "m_PrefabDialogReInput", Asset(Screen<RoomBattle.DialogReInputRoomID>()));
		entry.gameObject.SetActive(true);
		PlayerLoop.Frame();
		return entry;
	}

	/// <summary>
	/// The PackOpen scene's controller (its own start, which looks up its parts under the canvas, not run) with
	/// the full-screen mask its open path shows.
	/// </summary>
	public static PackOpen.PackOpenController PackOpenScene()
	{
		PackOpen.PackOpenController open = Screen<PackOpen.PackOpenController>();
		open.enabled = false;
		Wire(open, "m_MaskAll", Child(open.gameObject, "MaskAll"));
		open.gameObject.SetActive(true);
		return open;
	}

	/// <summary>The Shop scene's age check with its age input dialog's prefab.</summary>
	public static Shop.AgeAuthController AgeAuth()
	{
		Shop.AgeAuthController age = Screen<Shop.AgeAuthController>();
		Asset(Part<Shop.DialogAgeAuth>(age, "m_ageAuth"));
		age.gameObject.SetActive(true);
		return age;
	}

	/// <summary>
	/// The Title scene: TitleController beside the parts it finds on its object (screen UI, timer, store check,
	/// asset download, network error dialog, login), the screen's pieces set as its inspector sets them, the
	/// tap filter's button calling OnTap; and the managers it calls, with the boot scene's and the dialogs.
	/// </summary>
	public static Title.TitleController TitleScene()
	{
		SceneManagers();
		Dialogs();
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameDataManager").AddComponent<General.GameDataManager>().gameObject);
		new GameObject("AdvertiseSE").AddComponent<AdvertiseSEManager>();
		var bgm = new GameObject("TitleBGM");
		bgm.AddComponent<CriAtomSource>();
		bgm.AddComponent<Title.TitleBGMController>();
		new GameObject("BillingStore").AddComponent<Shop.BillingStore>();
		new GameObject("Purchase").AddComponent<Shop.PurchaseController>();
		new GameObject("GeneralSystemDataManager").AddComponent<General.GeneralSystemDataManager>();
		new GameObject("SoundBind").AddComponent<General.SoundBindManager>();
		new GameObject("MissionManager").AddComponent<Mission.MissionManager>();
		var title = new GameObject("Title");
		title.SetActive(false);
		Title.UiTitleManager ui = title.AddComponent<Title.UiTitleManager>();
		Fill(ui, 0);
		ui.GetMovieView().gameObject.AddComponent<MeshRenderer>();
		title.AddComponent<Title.WaitTimeController>();
		title.AddComponent<Title.PlatformStore>();
		Wire(title.AddComponent<Title.TitleAssetDownloadController>(), "m_tipsDataList", new[] { new Title.Tips.Data() });
		Fill(title.AddComponent<Title.TitleNetworkError>(), 0);
		title.AddComponent<General.ErrorLogging>();
		title.AddComponent<General.LoginManager>();
		var controller = title.AddComponent<Title.TitleController>();
		Wire(controller, "ui", ui);
		Part<Button>(ui.GetUiTapFilter(), "btnTap").onClick.AddListener(controller.OnTap);
		title.SetActive(true);
		return controller;
	}
}
