/*
 * Holds shared top-menu resource paths, PlayerPrefs keys and two flags for "already seen today".
 * Each flag compares the local date stored as yyyy/MM/dd with today's. Setting a flag to true
 * writes today's date, and setting it to false does nothing.
 */
using UnityEngine;
using System;

namespace TopMenu
{
	public class TopMenuDefine
	{
		public static readonly string infoJsonPath = "Texts/Info";
		public static readonly string infoTextureAtlasPath = string.Empty;
		public static readonly string eventJsonPath = "Texts/EventData";
		public static readonly string eventTextureAtlasPath = string.Empty;
		public static readonly string rankTextureAtlasPath = "Textures/Ranks/";
		public static readonly string KEY_NOTICE_SHOW_DATE = "KeyNoticeShowDate";
		public static readonly string KEY_MISSION_SHOW_DATE = "KyeMissionShowDate";
		public static readonly string COMPLETE_TUTORIAL_KEY = "TopMenuComplete";
		/// <summary>
		/// Once set, this keeps isDailyInfoRead true for the rest of the session, even after the
		/// local date changes.
		/// </summary>
		public static bool m_ShownDailyInfo = false;
		public static bool isVerupPopRead = false;
		public static bool isDailyInfoRead
		{
			get{
				string showedDate = PlayerPrefs.GetString(KEY_NOTICE_SHOW_DATE, string.Empty);
				string nowDate = DateTime.Now.ToString("yyyy/MM/dd");
				// Either the session flag or a stored date equal to today makes the info count as
				// read.
				return m_ShownDailyInfo || showedDate == nowDate;
			}
			set{
				if(value){
					string nowDate = DateTime.Now.ToString("yyyy/MM/dd");
					PlayerPrefs.SetString(KEY_NOTICE_SHOW_DATE, nowDate);
					m_ShownDailyInfo = true;
				}
			}
		}

		public static bool isDailyMissionRead
		{
			get{
				string showedDate = PlayerPrefs.GetString(KEY_MISSION_SHOW_DATE, string.Empty);
				string nowDate = DateTime.Now.ToString("yyyy/MM/dd");
				// There is no session flag here, so the value becomes false as soon as the local
				// date moves past the stored one.
				return showedDate == nowDate;
			}
			set{
				if(value){
					string nowDate = DateTime.Now.ToString("yyyy/MM/dd");
					PlayerPrefs.SetString(KEY_MISSION_SHOW_DATE, nowDate);

				}
			}
		
		}
	}
}
