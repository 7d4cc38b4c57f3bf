/*
 * Holds the tutorial's fixed data (texture atlas path and sprite name patterns, tip counts,
 * animation names, dialog and narration text, PlayerPrefs keys) and the helpers that persist
 * tutorial progress. Progress lives in two independent PlayerPrefs integers: the highest cleared
 * CompleteStep and the eIntroductionStep reached. The save methods write a step and flush it at
 * once. The getters and IsDoneTutorialStepClear read it back, falling back to NONE (0) when the
 * key was never written. Steps are compared numerically, so both enums must keep their values in
 * progress order.
 */
using UnityEngine;

namespace Tutorial
{
	public class TutorialDefine
	{
		//定数-----------------------------------------
		public static readonly string TEXTURE_ATLAS_PATH = "Textures/Tutorial/atlas_tutorialUI_00";
		/// <summary>
		/// Sprite name pattern whose {0} placeholder receives a value to pick one title image from
		/// the atlas; the image pattern below works the same way.
		/// </summary>
		public static readonly string TEXTURE_NAME_TIP_WINDOW_TITLE = "tipstitle_{0}";
		public static readonly string TEXTURE_NAME_TIP_WINDOW_IMAGE = "tipsimage_{0}";

		public static readonly int TIP_NUM = 5;//全Tipsの数
		public static readonly int TIP_SELECT_NUM = 4;//選択時に表示するTipsの数
		public static readonly int TIP_WINDOW_TEXT_PATTERN_NUM = 4;//同じIcon画像でText表示を変えるTipsに用意するTextの数

		public static readonly int TIP_SELECT_PRIORITY = 4;//選択したTipsを半透明表示を切って見やすくする終点の優先度
		//Anime SetPropaty Name-----------------------------------------
		//Window
		public static readonly string ACTIS_WINDOW_OUT = "ActisWindow_Out";
		public static readonly string TIPS_WINDOW_OUT = "TipsWindow_Out";
		//Icon
		public static readonly string TIP_ANIM_DEFAULT_IDLE = "TipIcon_Idle_Default";
		public static readonly string TIP_ANIM_CLEAR = "TipIcon_Clear";
		public static readonly string TIP_ANIM_CLEARED_IDLE = "TipIcon_Idle_Cleared";
		public static readonly string TIP_ANIM_ZOOM_IN_0 = "TipIcon_ZoomIn";
		public static readonly string TIP_ANIM_ZOOM_IN_1 = "TipIcon_ZoomIn_1";
		public static readonly string TIP_ANIM_ZOOM_IDLE = "TipIcon_Idle_Zoom";
		public static readonly string TIP_ANIM_ZOOM_OUT_0 = "TipIcon_ZoomOut";
		public static readonly string TIP_ANIM_ZOOM_OUT_1 = "TipIcon_ZoomOut_1";
		//Anime State Name-----------------------------------------
		//Reward
		public static readonly string REWARD_ANIM_CLEAR_IN = "effect_TutoComplete_In";

		public static readonly string TIP_ROOT_ANIM_TIP_ICON_IN = "TipIconRoot_In";

		//テキスト-----------------------------------------
		public static readonly string TEXT_ESCAPE_DIALOG_TITLE = "離脱確認";
		public static readonly string TEXT_ESCAPE_DIALOG_TEXT = "訓練プログラムから離脱します。\nよろしいですか？\n訓練プログラムはいつでも挑戦できます。";

		public static readonly string TEXT_SKIP_DIALOG_TITLE = "スキップ確認";
		public static readonly string TEXT_SKIP_DIALOG_TEXT = "訓練プログラムをスキップします。\nよろしいですか？\n訓練プログラムはいつでも挑戦できます。";

		//序章-----------------------------------------
		public static readonly string TEXT_INTRODUCTION_1 = "電脳空間ＡＲＣＡＮＡにようこそ。";
		public static readonly string TEXT_INTRODUCTION_2 = "私はあなたのサポートをする\n「A.C.T.I.S.（アクティス）」と申します。\n以後、よろしくお願いいたします。";
		public static readonly string TEXT_INTRODUCTION_3 = "あなたはエージェントの一員として、\n世界の平和を守る任務についてもらいます。";
		public static readonly string TEXT_INTRODUCTION_4 = "来るべき時に備えて他のエージェントたちと戦い\nあなたの“能力”を高めていきましょう！";
		public static readonly string TEXT_INTRODUCTION_5 = "手始めに\n訓練プログラムを用意しました。";
		public static readonly string TEXT_INTRODUCTION_6 = "このプログラムはスキップした場合でも\n後から受けなおすことができます。";
		public static readonly string TEXT_INTRODUCTION_7 = "訓練を開始しますか？";

		//第1戦-----------------------------------------
		public static readonly string TEXT_BATTLE_ACTIS_1 = "ユニットを召喚して\n相手プレイヤーに攻撃し、\n相手のライフを０にしましょう！";
		public static readonly string TEXT_BATTLE_ACTIS_2 = "ユニットは戦闘に勝つことで\nＬｖアップし、強くなっていきます！";

		//第2戦-----------------------------------------
		public static readonly string TEXT_BATTLE_ACTIS_3 = "４種類のカードを使い分けて\n勝利を目指しましょう！";

		//第3戦-----------------------------------------
		public static readonly string TEXT_BATTLE_ACTIS_4 = "１試合に１度だけ、\n強力なジョーカーアビリティを\n使用することができます！";

		//ご褒美-----------------------------------------
		public static readonly string TEXT_REWARD_BEFORE_1 = "第4戦クリアのお祝いとして、\n私からプレゼントがあります。\nどうぞお受け取りください！";
		public static readonly string TEXT_REWARD_AFTER_1 = "以上で訓練プログラム、\n全行程が終了となります。\nお疲れさまでした！";

		//ROW世界観説明-----------------------------------------
		public static readonly string TEXT_VIEW_OF_THE_WORLD = "人々の知らないもう一つの世界……\n電脳空間ＡＲＣＡＮＡ（アルカナ）。\n\n現実と表裏一体、瓜二つのその空間では、\nエージェントとハッカーたちの戦いが\n繰り広げられている。\n\nエージェントの勝利の先にあるものは\n世界の平和か、己の名誉か……\n\nその真実を目にすることができるのは\n新たなエージェントである“あなた”かもしれない。";

		public static readonly string TEXT_REWARD_TITLE = "報酬";

		public static readonly string TEXT_REWARD_RP = "RP";

		/// <summary>
		/// PlayerPrefs keys for the two progress records; renaming either makes earlier saved
		/// progress unreadable, since reads would fall back to NONE.
		/// </summary>
		public static readonly string KEY_TUTORIAL_STEP_CLEAR = "KeyTutorialStepClear";
		public static readonly string KEY_TUTORIAL_INTRODUCTION_STEP = "KeyTutorialIntroductionStep";

		//クリア判定
		public static bool	IsDoneTutorialStepClear( int i_step )
		{
			// A query for RECIEVED_REWARD or any higher value is lowered to CLEAR_BATTLE4, so it
			// is answered by whether battle 4 has been cleared; e.g. query 5 with stored 4 becomes
			// 4 >= 4 and returns true.
			if( i_step >= (int)CompleteStep.RECIEVED_REWARD )
			{
				i_step = (int)CompleteStep.CLEAR_BATTLE4;
			}


			int currentStep = GetTutorialStepClear();

			// Done means the stored step is at least the queried one: stored 3 makes queries 1 to
			// 3 true and query 4 false; with nothing stored the value is 0, so only NONE counts as
			// done.
			if( currentStep < i_step )
			{
				return false;
			}
			return true;
		}

		//クリア記録取得
		public static int GetTutorialStepClear()
		{
			//記録値取得
			int step = PlayerPrefs.GetInt(KEY_TUTORIAL_STEP_CLEAR, (int)CompleteStep.NONE);

			return step;
		}

		//クリア記録保存
		public static void SavePlayerPrefsTutorialClearStep( int i_step )
		{
			// Overwrites rather than keeping the maximum, so saving a lower step rolls recorded
			// progress back; Save flushes to disk immediately so progress survives an abrupt quit.
			PlayerPrefs.SetInt( KEY_TUTORIAL_STEP_CLEAR, i_step );
			PlayerPrefs.Save();
		}

		//進行記録保存
		public static void SavePlayerPrefsTutorialIntroductionStep( int i_step )
		{
			// Stored under its own key, independent of the clear record, and also flushed
			// immediately.
			PlayerPrefs.SetInt( KEY_TUTORIAL_INTRODUCTION_STEP, i_step );
			PlayerPrefs.Save();
		}

		//進行記録取得
		public static int GetPlayerPrefsTutorialIntroductionStep()
		{
			//記録値取得
			int step = PlayerPrefs.GetInt( KEY_TUTORIAL_INTRODUCTION_STEP, (int)eIntroductionStep.NONE );

			return step;
		}

		//敢えて記録Keyを複数にしてIsDoneTutorialStepClear()の中で判定を行いRECIEVED_REWARD検知を可能にしてある
		public enum CompleteStep
		{
			NONE			= 0,

			CLEAR_BATTLE1	= 1,//バトル１クリア
			CLEAR_BATTLE2	= 2,//バトル２クリア
			CLEAR_BATTLE3	= 3,//バトル３クリア
			CLEAR_BATTLE4	= 4,//バトル４クリア
			RECIEVED_REWARD	= 5,//報酬受け取り
		}

		public enum eIntroductionStep
		{
			NONE						= 0,
			VIEW_OF_THE_WORLD			= 1,//世界観
			ACTIS_FIRST_DISCRIPTION		= 2,
		}
	}
}
