/*
 * Holds the player's environment settings as one EnviromentSetting and keeps them in PlayerPrefs
 * as JSON under the key Setting. Initialize, called from Start, loads the stored settings or
 * creates and saves defaults, does the same for SceneLoadManager, applies the volumes to the audio
 * categories and only then sets IsInitialized. The properties change the in-memory setting only:
 * Save is needed to persist and SetVolume to make volume changes heard. CheckClearTutorial
 * separately marks tutorial screens as done from mission progress.
 */
using UnityEngine;
using DeckEdit;
using Result;
using Mission;
using PackOpen;

namespace Option
{
	public class EnviromentManager : SingletonMonoBehaviour<EnviromentManager>
	{
		private EnviromentSetting setting;
		private bool           isInitialized;

		public bool  IsInitialized { get { return this.isInitialized; } }
		
		/// <summary>
		/// Each property reads or writes setting directly, so any access before Initialize, Load or
		/// SetDefault creates it throws a NullReferenceException.
		/// </summary>
		public bool Push
		{
			get{ return setting.push;}
			set{ setting.push = value;}
		}

		public bool PermissionFriendBattle
		{
			get{ return setting.permissionFriendBattle;}
			set{ setting.permissionFriendBattle = value;}
		}

		public bool PermissionWatching
		{
			get{ return setting.permissionWatching;}
			set{ setting.permissionWatching = value;}
		}

		public bool PermissionChat
		{
			get{ return setting.permissionChat;}
			set{ setting.permissionChat = value;}
		}

		public bool PermissionMascotActis
		{
			get{ return setting.permissionMascotActis;}
			set{ setting.permissionMascotActis = value;}
		}
		public float MasterVolume
		{
			get{ return setting.masterVolume;}
			set{ setting.masterVolume = value;}
		}
		public float BgmVolume
		{
			get{ return setting.bgmVolume;}
			set{ setting.bgmVolume = value;}
		}
		public float SeVolume
		{
			get{ return setting.seVolume;}
			set{ setting.seVolume = value;}
		}
		public float VoiceVolume
		{
			get{ return setting.voiceVolume;}
			set{ setting.voiceVolume = value;}
		}
		public float MovieVolume
		{
			get{ return setting.movieVolume;}
			set{ setting.movieVolume = value;}
		}

		void Start()
		{
			this.Initialize();
		}

		public void Initialize()
		{
			// Whether the key exists decides between loading and defaults.
			if (PlayerPrefs.HasKey("Setting"))
			{
				Load();
				SceneLoadManager.Instance.Load();
			}
			else
			{
				SetDefault();
				SceneLoadManager.Instance.SetDefault();
			}
			SetVolume();
			// Set last, so a true value means the setting exists and volumes are applied.
			this.isInitialized = true;
		}

		public void SetDefault()
		{
			setting = new EnviromentSetting();
			setting.SetDefaultVolume();
			setting.SetDefaultNotification();

			// Defaults are written at once, so the next start takes the loading path.
			Save();
		}

		public void Load()
		{
			var jsonString = PlayerPrefs.GetString("Setting");
			setting = JsonUtility.FromJson<EnviromentSetting>(jsonString);
		}

		public void CheckClearTutorial()
		{
			// Each completed tutorial mission writes 1 under its related flags only when a flag is
			// missing, so existing values are kept.
			if (MissionManager.Instance.IsCompletedTutorialMission(eTutorialMissionId.GAME_START) && !PlayerPrefs.HasKey("TopMenuComplete"))
			{
				PlayerPrefs.SetInt("TopMenuComplete", 1);
			}

			if (MissionManager.Instance.IsCompletedTutorialMission(eTutorialMissionId.SAVE_DECK))
			{
				if (!PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST))
				{
					PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST, 1);
				}
				if (!PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKEDIT))
				{
					PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKEDIT, 1);
				}
				if (!PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2))
				{
					PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2, 1);
				}
			}

			if (MissionManager.Instance.IsCompletedTutorialMission(eTutorialMissionId.BATTLE_OF_RANK) && !PlayerPrefs.HasKey(ResultDefine.KEY_COMPLETE))
			{
				PlayerPrefs.SetInt(ResultDefine.KEY_COMPLETE, 1);
			}

			if (MissionManager.Instance.IsCompletedTutorialMission(eTutorialMissionId.OPEN_PACK))
			{
				if (!PlayerPrefs.HasKey(PackOpenDefine.KEY_IS_COMPLETE_OPEN_START))
				{
					PlayerPrefs.SetInt(PackOpenDefine.KEY_IS_COMPLETE_OPEN_START, 1);
				}
				if (!PlayerPrefs.HasKey(PackOpenDefine.KEY_IS_COMPLETE_OPEN_AFTER))
				{
					PlayerPrefs.SetInt(PackOpenDefine.KEY_IS_COMPLETE_OPEN_AFTER, 1);
				}
			}
			// One flush covers all flags set above.
			PlayerPrefs.Save();
		}

		public void Save()
		{
			var jsonString = JsonUtility.ToJson(setting);
			PlayerPrefs.SetString("Setting", jsonString);
            	PlayerPrefs.Save();
		}

		public void SetVolume()
		{
			// Each category gets master times its own volume: master 0.5 and SE 0.8 give 0.4.
			// Voice volume drives both voice categories.
			CriAtom.SetCategoryVolume("SE", this.MasterVolume * this.SeVolume);
			CriAtom.SetCategoryVolume("BGM", this.MasterVolume * this.BgmVolume);
			CriAtom.SetCategoryVolume("VOICE", this.MasterVolume * this.VoiceVolume);
			CriAtom.SetCategoryVolume("TOUCH_VOICE", this.MasterVolume * this.VoiceVolume);
			CriAtom.SetCategoryVolume("MOVIE", this.MasterVolume * this.MovieVolume);
		}
	}
}
