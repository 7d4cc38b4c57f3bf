/*
 * Holds the display record for one mission, filled from the player's progress and the static
 * mission definition, plus a pair of message pattern and text. UpdateSortInfo works out sortInfo
 * from isNew and state, so call it after both are set.
 */
using Alralin.Modules.Data.Enums;
using Alralin.Modules.StaticData.Data;
using Reward;

namespace Mission
{

	/// <summary>
	/// ミッションのメッセージ
	/// </summary>
	public class MissionActisData
	{
		public eMissionActisPattern pattern;
		public string message;
	}

	/// <summary>
	/// ミッション単体の生成時情報
	/// </summary>
	public class MissionParam
	{
		public int id;                          //!<ミッションID
		public eMissionType type;               //!<デイリーorノーマル
		public MissionState state;              //!<進行状態
		public eMissionScene scene;             //!<エージェンシー選択orバトルTOP
		public eMissionSortInfo sortInfo;       //!<状態表示用
		public int agentId = 0;                 //!<遷移時のエージェンシー
		public string description;              //!<ミッション内容
		public int targetCount;                 //!<目的数値
		public int currentCount;                //!<現在の数値
		public RewardInfo reward;               //!<報酬
		public int displayType;                 //!<表示タイプ
		public MissionGroup group;              //!<表示順や先行ミッションとして使用
		public int bgImage;                     //!<背景タイプ
		public bool isNew;                      //!<表示用・New判定（未表示・未開封）
		public bool isPickup;                   //!<回収判定
		public bool isSpecial;                  //!<表示タイプ
		
		/// <summary>
		/// タブ整形処理用
		/// </summary>
		public void UpdateSortInfo()
		{
			// NEW wins over any state. A new mission that is already Completed still sorts as NEW.
			if (isNew)
			{
				sortInfo = eMissionSortInfo.NEW;
			}
			else if (state == MissionState.Completed)
			{
				sortInfo = eMissionSortInfo.COMPLETED;
			}
			else if (state == MissionState.InProgress)
			{
				sortInfo = eMissionSortInfo.PROGRESS;
			}
			else
			{
				// Every state other than Completed and InProgress lands here, so Collected and any
				// other value both map to COLLECTED.
				sortInfo = eMissionSortInfo.COLLECTED;
			}
		}
	}
}
