/*
 * Front end for one battle unit's visuals. It forwards level, BP, icons and element colour to the
 * unit's canvas UI, and material and mesh changes to the child UnitModel. It also places effects
 * near the unit and plays animator states. Awake finds the Animator and the "Model" child. SetUi
 * must run before Initialize and the UI update methods, and Load must run before Initialize so the
 * materials exist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
	public sealed class UnitViewController : MonoBehaviour
	{
		private static readonly string ObjPath_UnitModel = "Model";
		private static readonly int AnimHash_Summons = Animator.StringToHash("Unit_Summons");
		private static readonly int AnimHash_Evolve = Animator.StringToHash("Unit_Evolution");
		private CardInfo m_CardInfo;
		private Unit m_unit;
		private UnitCanvasUIController canvasUi;
		private Animator m_Anim;
		private UnitModel m_Model;
		public UnitCanvasUIController CanvasUIController
		{
			get
			{
				return canvasUi;
			}
		}
		private Unit Unit
		{
			get
			{
				// Finds the Unit component on the same object on first use and caches it.
				if (m_unit == null)
				{
					m_unit = base.gameObject.GetComponent<Unit>();
				}
				return m_unit;
			}
		}
		public GameObject Model
		{
			get
			{
				return m_Model.gameObject;
			}
		}
		public GameObject ActionRight
		{
			get
			{
				// Searched again on every access; the result is not cached.
				return base.transform.FindChild("ActionRight").gameObject;
			}
		}
		private void Awake()
		{
			m_Anim = base.GetComponent<Animator>();
			m_Model = base.transform.FindChild(ObjPath_UnitModel).GetComponent<UnitModel>();
		}
		public void SetUi(GameObject ui)
		{
			canvasUi = ui.GetComponent<UnitCanvasUIController>();
			canvasUi.SetUnit(Unit);
		}
		public void Load()
		{
			m_Model.MaterialLoad();
		}
		public void Initialize(CardInfo card)
		{
			m_CardInfo = card;
			// unit model
			m_Model.Init(Unit.Info);
			// canvas ui
			canvasUi.UpdateElement(m_CardInfo.BaseCardInfo.Color);
		}
		public void UpdateLevel(int lv)
		{
			canvasUi.UpdateLevel(lv);
			UpdateModel(lv);
		}
		private void UpdateModel(int lv)
		{
			m_Model.ModelUpdate(lv);
		}
		public void UpdateBP(int bp)
		{
			// Caps the displayed BP at 99999, so 123456 shows as 99999; smaller values pass
			// through unchanged.
			canvasUi.UpdateBp(Mathf.Min(bp, 99999));
		}
		public void UpdateBpColor(UnitBpViewController.EBpColor color)
		{
			canvasUi.UpdateBpColor(color);
		}
		public void UpdateSummonsBuzzIcon(bool active)
		{
			canvasUi.UpdateSummonsBuzzIcon(active);
		}
		public void UpdateSpEffectIcon(List<BaseUnitSpEffect> list)
		{
			canvasUi.UpdateSpEffectIcon(list);
		}
		public void PlayLevelUpEffect()
		{
			// Each effect is placed at the unit's position shifted by Vector3.back, which is z
			// minus 1.
			Vector3 pos = base.gameObject.transform.position + Vector3.back;
			BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Effect.LevelUp, pos, null, true);
		}
		public void PlayOverClockEffect()
		{
			Vector3 pos = base.gameObject.transform.position + Vector3.back;
			BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Effect.OverClock, pos, null, true);
		}
		public void PlayDeadEffect()
		{
			Vector3 pos = base.gameObject.transform.position + Vector3.back;
			BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Effect.Dead, pos, null, true);
		}
		public void Activate()
		{
			m_Model.Activate();
		}
		public void Deactivate()
		{
			m_Model.Deactivate();
		}
		public void SummonsAnimation()
		{
			m_Anim.Play(AnimHash_Summons);
		}
		public void EvolveAnimation()
		{
			m_Anim.Play(AnimHash_Evolve);
		}
	}
}
