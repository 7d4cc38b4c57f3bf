/*
 * A unit on the battle field: a MonoBehaviour that owns its own UnitInfo copy and, from that data,
 * drives a detached UI canvas, a view controller, an input component, a shadow and an action-right
 * controller. Awake builds and wires these parts. Initialize then copies the incoming info, starts
 * voice creation, subscribes to input events and pushes level, BP and icons to the view; it is
 * called once the unit sits under a FieldControllerBase. ParameterUpdate later refreshes the copy
 * from client or server data, plays feedback for changed values and recolours the BP. Input
 * handlers gate drag actions on IsMove, on whose turn it is, on FunctionLockController permissions
 * and on whether the unit is on the player's own field.
 */
using UnityEngine;
using UnityEngine.Events;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Types;
using UnityEngine.UI;
using UnityEngine.Events.Custom;
using General;

namespace Battle
{
	//バトル中で使用されるユニット
	public class Unit : MonoBehaviour
	{
		/// <summary>
		/// Child paths looked up with FindChild: the target effect lives under the UI canvas, the
		/// shadow under the unit itself.
		/// </summary>
		private static readonly string ObjPath_TargetEffect = "TargetEffect";
		private static readonly string ObjPath_Shadow = "Model/UnitShadow";

		private GameObject m_TargetEffect;
		private UnitCanvasUIController m_ui;
		private UnitActionRightController actionRightController;
		private UnitVoiceController m_Voice;
		private FieldControllerBase m_ContainsField;
		/// <summary>
		/// Drag permission read by the input handlers. It starts false in Awake and changes only
		/// through SetIsMove, which forces it false for Virus cards.
		/// </summary>
		private bool m_IsMove;
		private UnitInfo m_UnitInfo;
		private UnitViewController m_unitView;
		private UnitInput m_Input;
		private UnitShadow m_Shadow;
		private Vector3 m_BasePos;//初期状態での位置
		private Coroutine m_VoiceCoroutine;

		/// <summary>
		/// Set only by ObjectActivateChange; SetActive and Hide toggle the objects without touching
		/// it.
		/// </summary>
		public bool IsActiveObject { get; private set; }

		/// <summary>
		/// Invoked with this unit's GameObject by Drive and Evolute respectively.
		/// </summary>
		public  UnityEngine.Events.Custom.UnityEventGameObject onDrive    = new UnityEngine.Events.Custom.UnityEventGameObject();
		public  UnityEngine.Events.Custom.UnityEventGameObject onEvolute  = new UnityEngine.Events.Custom.UnityEventGameObject();	 

		//=============================================================================
		//初期化
		//=============================================================================
		void Awake()
		{
			//UIを生成
			InstantiatorController ic = this.transform.FindChild("UIInstantiator").GetComponent<InstantiatorController>();//インスタンシエーターをサーチ
			// The UI is instantiated and moved under the shared UnitUI transform rather than kept
			// as a child. That is why LateUpdate copies the unit's position onto it every frame
			// and OnDestroy destroys it by hand.
			GameObject _ui = ic.Instantiate(null, false);
			_ui.transform.SetParent ( BattleObjects.Get<Transform>(EObject.UnitUI) , false );

			m_ui = _ui.GetComponent<UnitCanvasUIController>();//前面UIのスクリプトへの参照
			// The instantiator component is removed after its single use.
			Destroy(ic);

			m_unitView = this.gameObject.GetComponent<UnitViewController>();
			m_unitView.SetUi(_ui);

			//ユニットの入力処理ビュー
			m_ui.GetComponent<UnitInput>().SetUnit(this);

			m_TargetEffect = m_ui.transform.FindChild(ObjPath_TargetEffect).gameObject;
			m_TargetEffect.SetActive(false);

			m_Input = m_ui.GetComponent<UnitInput>();//ユニットの入力処理
			m_Shadow = this.transform.FindChild(ObjPath_Shadow).GetComponent<UnitShadow>();
			// The shadow follows both the unit transform and the view's model transform, so
			// m_unitView must be fetched before this line.
			m_Shadow.Init(this.transform, m_unitView.Model.transform);

			actionRightController = this.GetComponentInChildren<UnitActionRightController>();

            // UnitInfo is created empty here and filled by Copy in Initialize, so the unit never
            // keeps the caller's info object itself.
            m_UnitInfo = new UnitInfo();
			m_ui.SpEffectIcon.Init(this);

			m_IsMove = false;
		}

		void LateUpdate()
		{
			// LateUpdate runs after all Update calls, so the detached UI lands on the unit's final
			// position for the frame.
			m_ui.transform.position = this.transform.position;
			//BattleEffectが前面に出る都合上UnitUIのTransform.Zが0固定でないと
			//UnitUIが前面に出てしまいクリックが不能になってしまうUnmaskArea設置により不要になったので暫定処置
			UnityEx.SetLocalZ(m_ui.transform, 0);
		}

        //=============================================================================
        //ユニットの初期化(player から 呼ばれる)
        //=============================================================================
        public void Initialize(UnitInfo info)
		{
			// The field is resolved from the parent hierarchy at this point, so the unit must
			// already be placed under its field. IsSelfUnit, OnTap and OnRelease all depend on it.
			m_ContainsField = GetComponentInParent<FieldControllerBase>();

			// The info is copied into the unit's own UnitInfo, but ability entries and
			// special-effect objects stay shared with the source because those parts of Copy are
			// shallow.
			m_UnitInfo.Copy( info );
			m_unitView.Initialize(m_UnitInfo.CardInfo);

			m_Voice = null;
			// Voice creation runs as a coroutine on the UnitVoiceGenerator singleton. m_Voice is
			// reset first and stays null until the Voice setter is used.
			m_VoiceCoroutine = SingletonMonoBehaviour<UnitVoiceGenerator>.Instance.StartCoroutine(SingletonMonoBehaviour<UnitVoiceGenerator>.Instance.Create(this));

			m_Input.Init();
			m_Input.onTouch.AddListener(OnTouch);
			m_Input.onTap.AddListener(OnTap);

			// Touch and tap are wired for every unit, so opponents' units can still be inspected.
			// Drag, release and cancel handlers are attached only to the player's own units.
			if (IsSelfUnit)
			{
				m_Input.onMoveCenter.AddListener(OnMoveCenter);
				m_Input.onMoveUp.AddListener(OnMoveUp);
				m_Input.onMoveDown.AddListener(OnMoveDown);
				m_Input.onRelease.AddListener(OnRelease);
				m_Input.onCancel.AddListener(OnCancel);
			}

			UpdateLevel(m_UnitInfo.Lv);
			m_unitView.UpdateBP(m_UnitInfo.GetBp());
			m_unitView.UpdateBpColor(UnitBpViewController.EBpColor.Normal);
			m_unitView.UpdateSummonsBuzzIcon(m_UnitInfo.IsSummonsBuzz);
			m_unitView.UpdateSpEffectIcon(m_UnitInfo.SpEffects);

			actionRightController.InitColor(m_UnitInfo.CardInfo.BaseCardInfo.Color);

			// Starts the unit in its active look; a later ParameterUpdate switches to Deactivate
			// when Info.Activate is false.
			Activate();

			//プレイヤーモード == 指定棋譜再生の場合
			if (SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.BattlePlayerMode == BattleData.eBattlePlayerMode.REPLAY)
			{
				// In replay mode the operation controller singleton is cast to
				// OperationControllerReplay. The cast throws InvalidCastException if another
				// controller type is installed.
				OperationControllerReplay current = (OperationControllerReplay)SingletonMonoBehaviour<OperationControllerBase>.Instance;
				//タッチ領域に自身を追加する
				current.BaseTouchArea.AddUnit(this);
			}
		}

		//ユニットのパラメーターを更新
		public void ParameterUpdate(Battle.Server.ServerUnitInfo info)
		{
			// The old level, BP and summons state are captured before Convert overwrites them, so
			// ParameterComparisonUpdate can react to changes.
			int prevLv = m_UnitInfo.Lv;
			int prevBP = m_UnitInfo.GetBp();
			bool prevSummosBuzz = m_UnitInfo.IsSummonsBuzz;

			m_UnitInfo.Convert( info );

			ParameterComparisonUpdate(prevLv, prevBP, prevSummosBuzz);

			// The explicit cast selects the UnitInfo overload with a null argument. That call
			// skips copying and only redraws BP, colour, icons and activation from the converted
			// data.
			ParameterUpdate((UnitInfo)null);
		}
		//ユニットのパラメーターを更新
		public void ParameterUpdate(UnitInfo info = null)
		{
			// With null, the default, the method only redraws from the current UnitInfo.
			if (info != null)//更新する新値が引数にある場合更新する
			{
				int prevLv = m_UnitInfo.Lv;
				int prevBP = m_UnitInfo.GetBp();
				bool prevSummosBuzz = m_UnitInfo.IsSummonsBuzz;

				m_UnitInfo.Copy(info);
				ParameterComparisonUpdate(prevLv, prevBP, prevSummosBuzz);
			}

			m_unitView.UpdateBP(m_UnitInfo.GetBp());

			// The BP colour compares effective BP with the effective maximum. With BpMax 3000 and
			// BpMaxChangeValue 1000 the limit is 4000, so a BP of 4000 shows Normal, 4500 shows Up
			// and 3500 shows Down.
			if (m_UnitInfo.GetBp() == GetBpMax())
			{
				m_unitView.UpdateBpColor(UnitBpViewController.EBpColor.Normal);
			}
			else if (m_UnitInfo.GetBp() > GetBpMax())
			{
				m_unitView.UpdateBpColor(UnitBpViewController.EBpColor.Up);
			}
			else
			{
				m_unitView.UpdateBpColor(UnitBpViewController.EBpColor.Down);
			}

			m_unitView.UpdateSpEffectIcon(m_UnitInfo.SpEffects);

			//スキル制限(扉)している
			if (m_UnitInfo.Activate)
			{
				Activate();
			}
			else
			{
				Deactivate();
			}
		}

		private int GetBpMax()
		{
			// The effective maximum is the base plus the change value, clamped to 0..99999999. A
			// change of -5000 on a 3000 base yields 0.
			return Mathf.Clamp(m_UnitInfo.BpMax + m_UnitInfo.BpMaxChangeValue, 0, 99999999);
		}

		//更新パラメーターの値と比較してPlayTween実行
		private void ParameterComparisonUpdate(int prevLv, int prevBP, bool prevSummosBuzz)
		{
			// Only differences trigger work, so a refresh with unchanged values plays no sound and
			// leaves the icons alone.
			if (prevLv != m_UnitInfo.Lv)//レベルに変化あり
			{
				UpdateLevel(m_UnitInfo.Lv);
			}
			// The sound plays only on a decrease, e.g. from 5000 to 4000. An increase or an
			// unchanged BP is silent.
			if (prevBP != m_UnitInfo.GetBp() && prevBP > m_UnitInfo.GetBp())//BPが減った
			{
				//SEをプレイ
				SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.StopAndPlay(BattleSEManager.CueId.kBPDecrease);
			}
			//突撃状態に変化があった
			if (prevSummosBuzz != m_UnitInfo.IsSummonsBuzz)
			{
				m_unitView.UpdateSummonsBuzzIcon(m_UnitInfo.IsSummonsBuzz);//アイコン表示も更新する
			}
		}

		//アクティブ状態を変更する
		public  void SetActive(bool isActive)
		{
			// Unlike ObjectActivateChange, this toggles the shadow in both directions and leaves
			// IsActiveObject unchanged.
			this.gameObject.SetActive(isActive);
			m_ui.gameObject.SetActive(isActive);
			m_Shadow.SetActive(isActive);
		}

		public  void SetBasePos(Vector3 pos)
		{
			m_BasePos = pos;
		}
		public  void UpdateLevel(int level)
		{
			m_unitView.UpdateLevel(level);
		}

		//運転行動
		public  void Drive( )
		{
			onDrive.Invoke ( this.gameObject );
			SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(BattleEffectManager.Effect.Drive, this.gameObject.transform.position + Vector3.back);
		}
		//進化行動
		public  void Evolute( )
		{
			onEvolute.Invoke ( this.gameObject );
		}

		void OnDestroy()
		{
			// The voice coroutine is stopped only if Initialize started one.
			if (m_VoiceCoroutine != null)
			{
				StopCoroutine(m_VoiceCoroutine);
				m_VoiceCoroutine = null;
			}

			Destroy(m_ui);//動作前に削除されてしまって死ぬ時手動で破棄
		}
		#region アクティブ化（スキル制限時のシェーダー処理とか用）
		public void Activate()
		{
            actionRightController.Activate();
			ViewController.Activate();
		}

		public void Deactivate()
		{
            actionRightController.Deactivate();
			ViewController.Deactivate();
		}
		#endregion
		#region オーバークロック
		public void HideOverClockEffect()
		{
			actionRightController.HideOverClockEffect();
		}
		#endregion

		#region ユニットのビュー表示

		//タッチされた
		private void OnTouch()
		{
			// The input component is given the current drag permission on each touch, so it picks
			// up changes made since Initialize.
			m_Input.SetIsMove(IsMove);

			// The attack/withdraw guide appears on touch only for a movable own unit during the
			// player's own turn.
			if (IsMove == true && SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn() == true && IsSelfUnit == true)
			{
				m_unitView.CanvasUIController.UIAttackOrPullout.OnMoveCenter(m_UnitInfo.IsAttack);
			}
		}
		//ユニットがクリックされた
		private void OnTap()
		{
			FieldControllerBase field = (IsSelfUnit)
				? SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field
				: SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field;
			// Card details open only if FunctionLockController allows it for this unit's slot
			// index on its side; otherwise the tap is ignored.
			if ( ! SingletonMonoBehaviour<FunctionLockController>.Instance.IsUnitCardDetail(field.GetUnitIndexFromUnit(this), IsSelfUnit) )
			{
				return;
			}

            BattleObjects.Get<CardDetailController>(EObject.CardDetail).Open(m_UnitInfo.CardInfo, m_UnitInfo.Lv, m_UnitInfo);
		}
		private void OnMoveCenter()
		{
			if (IsMove == true && SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn() == true)
			{
				if (SingletonMonoBehaviour<FunctionLockController>.Instance.UnitAttack)
				{
					// When unit attacks are allowed, starting a drag shrinks the enlarged hand
					// window back to normal.
					BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController).LargeToNormal();
				}

				if (IsSelfUnit == true)
				{
					m_unitView.CanvasUIController.UIAttackOrPullout.OnMoveCenter(m_UnitInfo.IsAttack);
				}
			}
		}
		private void OnMoveUp()
		{
			// Dragging up shows the attack guide only when attacks are unlocked. Dragging down in
			// OnMoveDown needs UnitEvacuation instead.
			if (IsMove == true && SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn() == true &&
				SingletonMonoBehaviour<FunctionLockController>.Instance.UnitAttack && IsSelfUnit == true 
				)
			{
				m_unitView.CanvasUIController.UIAttackOrPullout.OnMoveUp();
			}
		}
		private void OnMoveDown()
		{
			if (IsMove == true && SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn() == true &&
				SingletonMonoBehaviour<FunctionLockController>.Instance.UnitEvacuation && IsSelfUnit == true)
			{
				m_unitView.CanvasUIController.UIAttackOrPullout.OnMoveDown();
			}
		}
		public void OnRelease(int no)
		{
			// The int from the release event is cast to UnitInput.State to tell which drag
			// direction was active.
			UnitInput.State state = (UnitInput.State)no;

			// The canvas release runs before the IsMove check, so the drag UI is reset even when
			// the unit cannot act.
			m_unitView.CanvasUIController.OnRelease();
			if (IsMove == false)
			{
				return;
			}

			if (IsSelfUnit == true)
			{
				if (state == UnitInput.State.MoveUp || state == UnitInput.State.MoveDown)
				{
					// Casts the containing field to SelfFieldController. This branch runs only for
					// units whose field reports IsSelfField.
					SelfFieldController field = (SelfFieldController)m_ContainsField;

					//攻撃中
					if (state == UnitInput.State.MoveUp && SingletonMonoBehaviour<FunctionLockController>.Instance.UnitAttack)					{
						// A release in the up state attacks and a release in the down state
						// withdraws, each only if FunctionLockController still permits it at
						// release time.
						field.OnAttacked(this.gameObject);
					}
					//撤退中
					else if (state == UnitInput.State.MoveDown && SingletonMonoBehaviour<FunctionLockController>.Instance.UnitEvacuation)
					{
						field.OnWithdrawalUnit(this.gameObject);
					}
				}
			}
		}
		private void OnCancel()
		{
			if (IsMove == true && SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn() == true && IsSelfUnit == true)
			{
				m_unitView.CanvasUIController.UIAttackOrPullout.OnCancel();
			}
		}

		public void OnEntryAttack(UnityAction callback)
		{
			// Dragging on the input component is turned off before the canvas starts the entry
			// sequence, so further drags are blocked once an attack, withdrawal or block has been
			// entered.
			m_Input.SetIsMove(false);
			m_unitView.CanvasUIController.OnEntryAttack(callback);
		}
		public void OnEntryEvacuation(UnityAction callback)
		{
			m_Input.SetIsMove(false);
			m_unitView.CanvasUIController.OnEntryEvacuation(callback);
		}
		public void OnEntryBlock(UnityAction callback)
		{
			m_Input.SetIsMove(false);
			m_unitView.CanvasUIController.OnEntryBlock(callback);
		}

		public void SetTargetEffectActive(bool isActive)
		{
			m_TargetEffect.SetActive(isActive);
		}
		#endregion

		//突撃状態になった時のアニメーション
		public void SummonsAnimation()
		{
			m_unitView.SummonsAnimation();
			SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(BattleEffectManager.Effect.DriveLanding, this.gameObject.transform.position + Vector3.back);
		}
		//進化時に呼び出されます
		public void EvolveAnimation(Vector3 pos)
		{
			m_unitView.EvolveAnimation();
			SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(BattleEffectManager.Effect.DriveLanding, pos + Vector3.back);
		}

		public void PlayVoiceAttack()
		{
			// m_Voice is null until the Voice setter has been called, and the static voice methods
			// receive it as it is.
			UnitVoiceController.PlayVoiceAttack(this.m_Voice);
		}

		public void PlayVoiceAbilityInvoke(AbilityInfo ability)
		{
			UnitVoiceController.PlayVoiceAbilityInvoke(m_Voice, this.Info.CardInfo.BaseCardInfo, ability);
		}

		public void PlayVoiceAbilityHit(AbilityInfo ability)
		{
			UnitVoiceController.PlayVoiceAbilityHit(m_Voice, this.Info.CardInfo.BaseCardInfo, ability);
		}

		//非表示にする
		public void Hide()
		{
			m_ui.gameObject.SetActive(false);
			this.gameObject.SetActive(false);
		}

		//オブジェクトのアクティブ状態を切り替える
		public void ObjectActivateChange(bool value)
		{
			// Turning off hides the shadow too, but turning on leaves the shadow's state as it
			// was.
			IsActiveObject = value;
			this.gameObject.SetActive(value);
			m_ui.gameObject.SetActive(value);
			if (!value)
			{
				m_Shadow.SetActive(value);
			}
		}

		#region プロパティ
		public UnitCanvasUIController UI{get{return m_ui;}}
		public UnitVoiceController Voice{set{m_Voice = value;}}
		public FieldControllerBase Field{get{return m_ContainsField;}}

		private PlayerController PlayerController{ get{ return m_ContainsField.PlayerController; } }


				/// <summary>
				/// Reads the containing field, so it can be used only after Initialize has set
				/// m_ContainsField.
				/// </summary>
				public bool IsSelfUnit { get { return m_ContainsField.IsSelfField; } }
		public void SetIsMove(bool value) 
		{ 
			m_IsMove = value;
			// Virus cards can never be moved: the requested value is overwritten with false.
			if (m_UnitInfo.CardInfo.BaseCardInfo.Category == CardCategory.Virus)
			{
				m_IsMove = false;
			}
		}
		public bool IsMove { get { return m_IsMove; } }

		public UnitInfo Info{ get{ return m_UnitInfo; } }
		public UnitViewController ViewController{get{return m_unitView;}}
		public UnitInput Input{get{return m_Input;}}
		public Vector3 BasePos{get{return m_BasePos;}}
		public ICard CardInfo{get{return m_UnitInfo.CardInfo.BaseCardInfo;}}//interfaceのGetBaseCardInfoの追加の手間を面倒で妥協した
		#endregion
	}
}
