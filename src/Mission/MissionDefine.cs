/*
 * Holds constant names and tables for the mission screens: category strings, an ability name list,
 * atlas and sprite name formats, and animation state names. Several arrays hold three entries each
 * and are read by index.
 */
using UnityEngine;
using General;

namespace Mission
{
    public class MissionDefine
    {
	    public const string CATEGORY_DAILY = "daily";
	    public const string CATEGORY_NORMAL = "normal";

        public MissionDefine()
        {
        }



		/// <summary>
		/// Entries are positional, and empty strings fill unused slots so later names stay at their
		/// indexes.
		/// </summary>
		public static readonly string[] ABILITY_NAME_LIST = new string[] {
			"ダミー"
			,"貫通"
			,string.Empty
			,string.Empty
			,string.Empty
			,"防御不能"
			,"加護"
			,"無我の境地"
			,"次元干渉"
			,"呪縛"
			,"強制防御"
			,"王の治癒力"
			,"不滅"
			,"固着"
			,string.Empty
			,string.Empty
			,string.Empty
			,"不屈"
			,"秩序の盾"
            ,"沈黙"
			,"消滅効果耐性"
			,"破壊効果耐性"
			,"攻撃不能"
			,"進化不能"
			,"必ず選択"
		};

        public static readonly string TEXTURE_ATLAS_PATH_MISSION = "Textures/Mission/atlas_MissionUI_00/atlas_MissionUI_00";

        public static readonly string[] SPRITE_NAME_TYPE = new string[2]
        {
            "daily",
            "normal"
        };

		/// <summary>
		/// Takes two placeholders; formatting with "daily" and 0 gives "daily_base_0".
		/// </summary>
		public static readonly string SPRITE_NAME_BASE = "{0}_base_{1}";

		public static readonly int[] SPRITE_NAME_BASE_ID = new int[3]
		{
			0,
			1,
			1,
		};

		/// <summary>
		/// The 0 is literal, so only single digits give two-digit names: 1 gives agent_pc_01, and
		/// 10 gives agent_pc_010.
		/// </summary>
		public static readonly string SPRITE_NAME_AGENT = "agent_pc_0{0}";

        public static readonly string ANIM_NAME_AGENT_COMPLETE = "AgentComment_Comment";

		public static readonly string[] TEXTURE_NAME_RECEIVE_BUTTON = new string[3]
		{
			"button_receive_Disabled",
			"button_receive_Normal",
			"button_received_Disabled"
		};

		/// <summary>
		/// Indexes 0 and 1 name the same state; only index 2 differs.
		/// </summary>
		public static readonly string[] ANIM_NAME_STAMP = new string[3]
		{
			"DailyMissionItem_Idle",
			"DailyMissionItem_Idle",
			"DailyMissionItem_Idle2"
		};

		public static readonly string[] ANIM_NAME_TYPE = new string[]
		{
			"Daily",
			"Normal"
		};

        public static readonly string ANIM_NAME_STAMP_COMPLETE = "DailyMissionItem_complete";
    }
}
