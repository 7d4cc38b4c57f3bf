// What each test starts from: a fresh frame loop, fresh saved preferences and a fresh server; the
// frame-loop waits and Title's start and login, as the game does them; and the scene objects a screen's
// controller finds, wired as the scene files wire them.
using System;
using System.Collections.Generic;
using Alralin.Modules;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData;
using Dortario.Utils.ExtensionMethods;
using Newtonsoft.Json.Linq;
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

	/// <summary>
	/// The scene's CommonDialogManager with its dialog prefabs (the OK and yes/no dialogs with their text and buttons,
	/// the input dialog with its text, field and OK button), a main camera and the common SE.
	/// </summary>
	public static void Dialogs()
	{
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		new GameObject("CommonSE").AddComponent<General.CommonSEManager>();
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
		Wire(manager, "dialogOK", Prefab<General.CommonDialogOK>(5));
		Wire(manager, "dialogSelect", Prefab<General.CommonDialogSelect>(12));
		Wire(manager, "dialogMission", Prefab<Mission.MissionDialogController>());
		Wire(manager, "dialogAnnouncement", Prefab<General.CommonDialogAnnouncement>());
		Wire(manager, "dialogReward", Prefab<General.CommonDialogReward>());
		Wire(manager, "dialogInputOK", input);
		Wire(manager, "dialogInputSelect", Prefab<General.CommonDialogInputSelect>());
		Wire(manager, "dialogInheritance", Prefab<General.DialogInheritanceController>());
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

	/// <summary>A dialog prefab with its text, window and list of buttons (one for each kind the dialog knows).</summary>
	static GameObject Prefab<T>(int buttons) where T : Component
	{
		GameObject prefab = Prefab<T>();
		var list = new Button[buttons];
		for (int i = 0; i < list.Length; i++)
			list[i] = Child(prefab, "Button" + i).AddComponent<Button>();
		Wire(prefab.GetComponent<T>(), "m_ButtonList", list);
		Wire(prefab.GetComponent<T>(), "m_Contents", Child(prefab, "Contents").AddComponent<Text>());
		Wire(prefab.GetComponent<T>(), "m_Window", Child(prefab, "Window").transform);
		return prefab;
	}

	/// <summary>
	/// What the scene's inspector sets on the component: each empty GameObject, Transform or component field
	/// gets a child object (holding that component, its own fields set the same way); a serializable class
	/// (an event) gets its value, as Unity's serializer gives one.
	/// </summary>
	public static T Fill<T>(T component) where T : Component
	{
		for (Type t = component.GetType(); t != null && !(t.Namespace ?? string.Empty).StartsWith("UnityEngine"); t = t.BaseType)
			foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
			{
				Type type = f.FieldType;
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(component) != null) continue;
				if (type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass && type.GetConstructor(Type.EmptyTypes) != null) f.SetValue(component, Activator.CreateInstance(type));
				if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)) continue;
				GameObject child = Child(component.gameObject, f.Name);
				f.SetValue(component, type == typeof(GameObject) ? child : type == typeof(Transform) ? (object)child.transform : Fill(child.AddComponent(type)));
				// A button as the editor makes it: its image is its target graphic.
				if (typeof(Selectable).IsAssignableFrom(type)) ((Selectable)f.GetValue(component)).targetGraphic = child.AddComponent<Image>();
			}
		return component;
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
		Title.UiTitleManager ui = Fill(title.AddComponent<Title.UiTitleManager>());
		ui.GetMovieView().gameObject.AddComponent<MeshRenderer>();
		title.AddComponent<Title.WaitTimeController>();
		title.AddComponent<Title.PlatformStore>();
		Wire(title.AddComponent<Title.TitleAssetDownloadController>(), "m_tipsDataList", new[] { new Title.Tips.Data() });
		Fill(title.AddComponent<Title.TitleNetworkError>());
		title.AddComponent<General.ErrorLogging>();
		title.AddComponent<General.LoginManager>();
		var controller = title.AddComponent<Title.TitleController>();
		Wire(controller, "ui", ui);
		var tap = (Button)typeof(Title.UiTitleTap).GetField("btnTap", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(ui.GetUiTapFilter());
		tap.onClick.AddListener(controller.OnTap);
		title.SetActive(true);
		return controller;
	}
}
