using Alralin;
using Newtonsoft.Json;

namespace Battle.Server
{
	/// <summary>
	/// 要望評価時の条件
	/// </summary>
	public class CPUCommandConditions
	{
		/// <summary>
		/// Each bound is an inclusive limit; -1 turns a limit off, and hand bounds also take -2 to
		/// skip the check altogether.
		/// </summary>
		public CPUCommandConditions(
			int roundUnder,
			int roundOver,
			int myLifeUnder,
			int myLifeOver,
			int myUnitUnder,
			int myUnitOver,
			int myHandUnder,
			int myHandOver,
			int myTriggerUnder,
			int myTriggerOver,
			int opLifeUnder,
			int opLifeOver,
			int opUnitUnder,
			int opUnitOver,
			int opHandUnder,
			int opHandOver,
			int opTriggerUnder,
			int opTriggerOver
			)
		{
			// Values are stored as given with no range check, so Under below Over builds a
			// condition no state can meet.
			RoundUnder = roundUnder;
			RoundOver = roundOver;
			MyLifeUnder = myLifeUnder;
			MyLifeOver = myLifeOver;
			MyUnitUnder = myUnitUnder;
			MyUnitOver = myUnitOver;
			MyHandUnder = myHandUnder;
			MyHandOver = myHandOver;
			MyTriggerUnder = myTriggerUnder;
			MyTriggerOver = myTriggerOver;
			OpLifeUnder = opLifeUnder;
			OpLifeOver = opLifeOver;
			OpUnitUnder = opUnitUnder;
			OpUnitOver = opUnitOver;
			OpHandUnder = opHandUnder;
			OpHandOver = opHandOver;
			OpTriggerUnder = opTriggerUnder;
			OpTriggerOver = opTriggerOver;
		}

		/// <summary>
		/// ターン数以下の時に要望実行する。
		/// <para>-1で制限なし</para>
		/// </summary>
		public int RoundUnder { get; private set; }
		/// <summary>
		/// ターン数以上の時に要望実行する。
		/// <para>-1で制限なし</para>
		/// </summary>
		public int RoundOver { get; private set; }

		/// <summary>
		/// 自身のライフがN以下の時に要望実行する
		/// <para>-1で制限なし</para>
		/// </summary>
		public int MyLifeUnder { get; private set; }
		/// <summary>
		/// 自身のライフがN以上の時に要望実行する
		/// <para>-1で制限なし</para>
		/// </summary>
		public int MyLifeOver { get; private set; }
		/// <summary>
		/// 自身の守護者・フィールドまたはロスト枚数以下の時に要望実行する
		/// <para>自身の守護者・無し(又は)自身のロスト・N枚以内でコマンド実行</para>
		/// <para>-1でコスト軽減効果はスルー</para>
		/// </summary>
		public int MyUnitUnder { get; private set; }
		/// <summary>
		/// 自身の守護者・フィールドまたはロスト枚数以上の時に要望実行する
		/// <para>自身に守護者がN枚以上(又は)自身のロストがN枚以上でコマンド実行</para>
		/// <para>-1でコスト軽減効果はスルー</para>
		/// </summary>
		public int MyUnitOver { get; private set; }

		/// <summary>
		/// 自身の手札枚数以下の時に要望実行する
		/// <para>-1で制限つけず、-2でスルー</para>
		/// </summary>
		public int MyHandUnder { get; private set; }
		/// <summary>
		/// 自身の手札枚数以上の時に要望実行する
		/// <para>-1で制限つけず、-2でスルー</para>
		/// </summary>
		public int MyHandOver { get; private set; }

		/// <summary>
		/// 自身のとっておきゾーン枚数以下の時に要望実行する
		/// <para>-1でコスト軽減効果だけの条件はスルー</para>
		/// </summary>
		public int MyTriggerUnder { get; private set; }
		/// <summary>
		/// 自身のとっておきゾーン枚数以上の時に要望実行する
		/// <para>-1でコスト軽減効果だけの条件はスルー</para>
		/// </summary>
		public int MyTriggerOver { get; private set; }

		/// <summary>
		/// 相手のライフがN以下の時に要望実行する
		/// <para>-1で制限なし</para>
		/// </summary>
		public int OpLifeUnder { get; private set; }
		/// <summary>
		/// 相手のライフがN以上の時に要望実行する
		/// <para>-1で制限なし</para>
		/// </summary>
		public int OpLifeOver { get; private set; }

		/// <summary>
		/// 相手の守護者・フィールドまたはロスト枚数以下の時に要望実行する
		/// <para>相手の守護者・無し(又は)相手のロスト・N枚以内でコマンド実行</para>
		/// <para>-1でコスト軽減効果はスルー</para>
		/// </summary>
		public int OpUnitUnder { get; private set; }
		/// <summary>
		/// 相手の守護者・フィールドまたはロスト枚数以上の時に要望実行する
		/// <para>相手に守護者がN枚以上(又は)自身の守護者・無し(又は)相手のロストがN枚以上でコマンド実行</para>
		/// <para>-1でコスト軽減効果はスルー</para>
		/// </summary>
		public int OpUnitOver { get; private set; }

		/// <summary>
		/// 相手の手札枚数以下の時に要望実行する
		/// <para>-1で制限つけず、-2でスルー</para>
		/// </summary>
		public int OpHandUnder { get; private set; }
		/// <summary>
		/// 相手の手札枚数以上の時に要望実行する
		/// <para>-1で制限つけず、-2でスルー</para>
		/// </summary>
		public int OpHandOver { get; private set; }

		/// <summary>
		/// 相手のとっておきゾーン枚数以下の時に要望実行する
		/// <para>-1でコスト軽減効果だけの条件はスルー</para>
		/// </summary>
		public int OpTriggerUnder { get; private set; }
		/// <summary>
		/// 相手のとっておきゾーン枚数以上の時に要望実行する
		/// <para>-1でコスト軽減効果だけの条件はスルー</para>
		/// </summary>
		public int OpTriggerOver { get; private set; }
	}
}
