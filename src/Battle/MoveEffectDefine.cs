/*
 * Holds the fixed, integer-keyed tables that describe how card effects are staged in battle.
 * SpecialEffects maps a key to a MoveEffectInfo: start and goal position kinds, a movement style,
 * and three timed stages, each with an effect and an SE. SREffects maps a key to an SREffectInfo:
 * a target, one SE, an effect, a movie and a flag. MoveEffectManager.CreateSpEffects reads a
 * MoveEffectInfo, turns Start and Target into positions, and uses EffectTiming.IsExist to decide
 * which stage prefabs to load. Both tables are built with collection initializers, so a repeated
 * key would make Add throw when the class is first initialized.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle {
	/// <summary>
	/// カード移動エフェクトに関する定義
	/// </summary>
	public class MoveEffectDefine {


		/// <summary>
		/// エフェクトの発生タイミング
		/// </summary>
		public enum Timing {
			/// <summary>
			/// CreateSpEffects walks the stages in declaration order from Start up to, but not
			/// including, Num. A new stage must be declared before Num and also added in the
			/// MoveEffectInfo constructor, or TimingData[i] throws KeyNotFoundException.
			/// </summary>
			Start,
			Base,
			Hit,

			//総数
			Num
		}
		/// <summary>
		/// 発生位置
		/// </summary>
		public enum PosTarget {
			//カードのオブジェクト周辺
			Self,

			//対象
			TargetUnit,

			//カード所持者
			SelfPlayer,

			//敵
			OpponentPlayer,

			//全てのユニット
			AllUnit,

			//全てのユニット(自身含まず)
			AllUnitNotSelf,
		}
		/// <summary>
		/// エフェクトの動き方
		/// </summary>
		public enum MoveType {
			//移動なし(その場で発動終了)
			Stay,
			/// <summary>
			/// Entry 106 uses Arrow, with start Self and goal TargetUnit. Entry 30 uses Stay, with
			/// both ends OpponentPlayer. MoveEffectManager never reads this value itself; it passes
			/// the whole info on to MoveEffectController.Setup.
			/// </summary>
			Arrow,
		}
		
		/// <summary>
		/// 必殺技用の情報を取得
		/// </summary>
		public class MoveEffectInfo {
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="start"></param>
			/// <param name="target"></param>
			/// <param name="movetype"></param>
			/// <param name="startTime"></param>
			/// <param name="startEffect"></param>
			/// <param name="startSe"></param>
			/// <param name="moveTime"></param>
			/// <param name="moveEffect"></param>
			/// <param name="moveSe"></param>
			/// <param name="hitTime"></param>
			/// <param name="hitEffect"></param>
			/// <param name="hitSe"></param>
			public MoveEffectInfo(PosTarget start, PosTarget target, MoveType movetype, float startTime, SpecialEffectResource.ERes startEffect, BattleSEManager.CueId startSe, float moveTime, SpecialEffectResource.ERes moveEffect, BattleSEManager.CueId moveSe, float hitTime, SpecialEffectResource.ERes hitEffect, BattleSEManager.CueId hitSe ) {
				Start = start;
				Target = target;
				MoveType = movetype;

				// Every instance gets exactly one entry per stage, which lets CreateSpEffects
				// index Start, Base and Hit without checking the key. A stage with nothing to show
				// still gets its entry here.
				TimingData = new Dictionary<Timing, EffectTiming>();
				TimingData.Add(Timing.Start, new EffectTiming(startTime, startEffect, startSe));
				TimingData.Add(Timing.Base, new EffectTiming(moveTime, moveEffect, moveSe));
				TimingData.Add(Timing.Hit, new EffectTiming(hitTime, hitEffect, hitSe));
            }
			/// <summary>
			/// 開始地点
			/// </summary>
			public PosTarget Start {
				// MoveEffectManager.SetTargets turns this into world positions. For TargetUnit and
				// the AllUnit kinds, the number of positions depends on the battle state rather
				// than on this info.
				get;
				private set;
			}
			/// <summary>
			/// 目標地点
			/// </summary>
			public PosTarget Target {
				// CreateSpEffects pairs these positions with the Start positions by index. When
				// one side has fewer positions, its last position is reused.
				get;
				private set;
			}
			/// <summary>
			/// エフェクトの動き方
			/// </summary>
			public MoveType MoveType {
				get;
				private set;
			}
			/// <summary>
			/// 段階ごとのエフェクト管理用構造体
			/// </summary>
			public Dictionary<Timing, EffectTiming> TimingData {
				// Readers must check IsExist rather than whether the key is present, since all
				// three keys always exist.
				get;
				private set;
			}
        }

		/// <summary>
		/// 段階ごとのエフェクト発生情報
		/// </summary>
		public class EffectTiming {
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="time">発生までの時間</param>
			/// <param name="effect">発生エフェクト</param>
			/// <param name="se">発生SE</param>
			public EffectTiming( float time, SpecialEffectResource.ERes effect, BattleSEManager.CueId se ) {
				// Nothing is validated here, so a zero or negative time is stored as given and
				// just makes IsExist false.
				Time = time;
				Effect = effect;
				SE = se;
            }
			/// <summary>
			/// 発生までの時間
			/// </summary>
			public float Time {
				get;
				private set;
			}
			/// <summary>
			/// 発生するエフェクト
			/// </summary>
			public SpecialEffectResource.ERes Effect {
				get;
				private set;
			}
			/// <summary>
			/// 発生するSE
			/// </summary>
			public BattleSEManager.CueId SE {
				get;
				private set;
			}
			/// <summary>
			/// 有効かどうか(時間>0かつ演出がDummyでない)
			/// </summary>
			public bool IsExist() {
				// The SE is not part of this test, so a stage with a positive time and an SE but a
				// Dummy effect counts as absent. Entry 30 has Start (0, Dummy), Base (0, Dummy)
				// and Hit (0.5, Effect_Earthquake), so only Hit exists. Entry 106 has only Base
				// (0.2, Effect_Strongbow).
				return ( ( Time > 0 ) && ( Effect != SpecialEffectResource.ERes.Dummy ) );
            }
        }


		/**
		* 必殺技情報
		*/
		public static readonly Dictionary<int, MoveEffectInfo> SpecialEffects = new Dictionary<int, MoveEffectInfo>()
		{

			//ロケット砲
			{
				30, new MoveEffectInfo(
				PosTarget.OpponentPlayer,	//スタート位置
				PosTarget.OpponentPlayer,	//ゴール位置
				MoveType.Stay,				//移動形式
				0,							//スタートタイミング
				SpecialEffectResource.ERes.Dummy,	//スタートエフェクト
				BattleSEManager.CueId.kNone,	//スタート時SE

				0.0f,						//移動開始タイミング
				SpecialEffectResource.ERes.Dummy,	//移動エフェクト
				BattleSEManager.CueId.kNone,	//移動時SE

				0.5f,						//エフェクト開始タイミング
				SpecialEffectResource.ERes.Effect_Earthquake,	//ヒットエフェクト
				BattleSEManager.CueId.kHitCardEffectDamage)	//ヒット時SE
			},

			//ひきゃくのやぶれ
			{
				106, new MoveEffectInfo(
				PosTarget.Self,				//スタート位置
				PosTarget.TargetUnit,		//ゴール位置
				MoveType.Arrow,				//移動形式
				0,							//スタートタイミング
				SpecialEffectResource.ERes.Dummy,	//スタートエフェクト			
				BattleSEManager.CueId.kNone,	//スタート時SE

				0.2f,						//移動開始タイミング
				SpecialEffectResource.ERes.Effect_Strongbow,	//移動エフェクト
				BattleSEManager.CueId.kHitCardEffectDamage,	//移動時SE

				0.0f,						//着弾タイミング
				SpecialEffectResource.ERes.Dummy,	//ヒットエフェクト
				BattleSEManager.CueId.kNone)	//ヒット時SE
				}

        };



        /// <summary>
        /// SRカード情報
        /// </summary>
        public class SREffectInfo {
			/// <summary>
			/// SR情報をセットする際の情報
			/// </summary>
			/// <param name="target"></param>
			/// <param name="se"></param>
			/// <param name="isUseSpEffect"></param>
			/// <param name="effect"></param>
			public SREffectInfo( PosTarget target, BattleSEManager.CueId se, bool isUseSpEffect, SpecialEffectResource.ERes effect, SpecialEffectResource.ERes movie ) {
				// All five values are stored as given, with no checks. In SREffects, Movie is
				// Dummy for keys 50 and 52 and an SR_ movie for every other entry.
				Target = target;
				SE = se;
				IsUseSpEffect = isUseSpEffect;
				Effect = effect;
				Movie = movie;
            }

			// エフェクト、SE発生ターゲット
			public PosTarget Target {
				// Uses the same PosTarget values as MoveEffectInfo. In SREffects only key 309 uses
				// AllUnit; every other entry uses TargetUnit.
				get;
				private set;
			}

			// スキルのSE
			public BattleSEManager.CueId SE {
				get;
				private set;
			}

			// エフェクトのリソース
			public SpecialEffectResource.ERes Effect {
				get;
				private set;
			}

			// エフェクト生成後、エフェクトを流すかどうか
			public bool IsUseSpEffect {
				// False for keys 689, 652, 647, 649 and 471, which share the HellJudgement SE and
				// effect and differ only in Movie. True for every other entry.
				get;
				private set;
			}


			//ムービーデータ
			public SpecialEffectResource.ERes Movie {
				// Can be SpecialEffectResource.ERes.Dummy, as for keys 50 and 52, so a movie
				// cannot be assumed.
				get;
				private set;
			}

        }


		/**
		* SRカード情報
		*/
		public static readonly Dictionary<int, SREffectInfo> SREffects = new Dictionary<int, SREffectInfo>() {
			//ダブルマシンガン
			{ 50, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kHitCardEffectDamage,		//SEは操作値が設定されてるので、初期値セットだけ。入れておけば使用可能。
				true,
				SpecialEffectResource.ERes.Effect_Machinegun,
				SpecialEffectResource.ERes.Dummy)
			},
			//電撃
			{ 52, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kHitCardEffectDamage,
				true,
				SpecialEffectResource.ERes.Effect_Thunder,
				SpecialEffectResource.ERes.Dummy)
			},
			//煉獄
			{ 36	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectHellfire,
				true,
				SpecialEffectResource.ERes.Effect_Hellfire,
				SpecialEffectResource.ERes.SR_Hellfire)
			},
			//セイクリッドグラディウス
			{ 99	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectGrandsword,
				true,
				SpecialEffectResource.ERes.Effect_Grandsword,
				SpecialEffectResource.ERes.SR_Grandsword)
			},
			//トール ハンマー
			{ 53	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectThunderbolt,
				true,
				SpecialEffectResource.ERes.Effect_Thunderbolt,
				SpecialEffectResource.ERes.SR_Thunderbolt)
			},
			//デス サイス
			{ 76	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectDeathsickle,
				true,
				SpecialEffectResource.ERes.Effect_Deathsickle,
				SpecialEffectResource.ERes.SR_Deathsickle)
			},
			//ヘル ジャッジメント
			{ 255	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectHellJudgement,
				true,
				SpecialEffectResource.ERes.Effect_Helljudgement,
				SpecialEffectResource.ERes.SR_Helljudgement)
			},
			//武神覇王
			{ 279	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectSwordmaster,
				true,
				SpecialEffectResource.ERes.Effect_Swordmaster,
				SpecialEffectResource.ERes.SR_Swordmaster)
			},
			//神楽鈴
			{ 298	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectAamuletfire,
				true,
				SpecialEffectResource.ERes.Effect_Amuletfire,
				SpecialEffectResource.ERes.SR_Amuletfire)
			},
			//メガ レイド
			{ 309	, new SREffectInfo(
				PosTarget.AllUnit,
				BattleSEManager.CueId.kGorgeousEffectMisfortune,
				true,
				SpecialEffectResource.ERes.Effect_Misfortune,
				SpecialEffectResource.ERes.SR_Misfortune)			
			},
			//スカイダイブ超
			{ 689	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectHellJudgement,	//流用
				false,
				SpecialEffectResource.ERes.Effect_Helljudgement,
				SpecialEffectResource.ERes.SR_Flyattack)
			},
			//スカイダイブ
			{ 652	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectHellJudgement,	//流用
				false,
				SpecialEffectResource.ERes.Effect_Helljudgement,
				SpecialEffectResource.ERes.SR_Flyattack)
			},
			//乱草薙
			{ 647	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectHellJudgement,	//流用
				false,
				SpecialEffectResource.ERes.Effect_Helljudgement,
				SpecialEffectResource.ERes.SR_Swordofkusanagi)
			},
			//ホワイト ブインド
			{ 649	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectHellJudgement,	//流用
				false,
				SpecialEffectResource.ERes.Effect_Helljudgement,
				SpecialEffectResource.ERes.SR_Godshine)
			},
			//天翔波
			{ 471	, new SREffectInfo(
				PosTarget.TargetUnit,
				BattleSEManager.CueId.kGorgeousEffectHellJudgement,	//流用
				false,
				SpecialEffectResource.ERes.Effect_Helljudgement,
				SpecialEffectResource.ERes.SR_Tidalwave)
			}
		};
	}
}
