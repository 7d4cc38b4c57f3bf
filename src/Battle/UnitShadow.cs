/*
 * Keeps a shadow object under the battle field following a unit model every frame. Its position is
 * the target's position plus fixed offsets, its rotation combines the targets' rotations, and its
 * scale is the model's world scale doubled in x and y. It follows nothing until Init sets the
 * targets.
 */
using UnityEngine;

namespace Battle
{
	public class UnitShadow : MonoBehaviour
	{
		private static readonly Vector2 RelativePos = new Vector2(0.375f, -0.468f);
		private static readonly float AbsolutePosZ = 3.8f;
		private static readonly Vector3 BaseScale = new Vector3(2f, 2f, 1f);

		private Transform m_TargetUnit;
		private Transform m_TargetUnitModel;

		public void SetActive(bool value)
		{
			base.gameObject.SetActive(value);
			if (value)
			{
				UpdatePosition();
			}
		}

		public void Init(Transform unit, Transform unitmodel)
		{
			m_TargetUnit = unitmodel;
			m_TargetUnitModel = unitmodel;
			this.transform.SetParent(BattleObjects.Get<Transform>(EObject.Field));
		}

		void Update()
		{
			UpdatePosition();
		}

		private void UpdatePosition()
		{
			if (m_TargetUnit != null && m_TargetUnitModel != null)
			{
				Vector3 pos = m_TargetUnit.position;
				pos.x += RelativePos.x;
				pos.y += RelativePos.y;
				// Example: a target at (1, 2, 0) puts the shadow at (1.375, 1.532, 3.8). A model
				// lossyScale of (1, 1, 1) gives (2, 2, 1).
				pos.z += AbsolutePosZ;
				this.transform.position = pos;
				this.transform.localRotation = m_TargetUnit.localRotation * m_TargetUnitModel.rotation;

				Vector3 scale = m_TargetUnitModel.lossyScale;
				scale.x *= BaseScale.x;
				scale.y *= BaseScale.y;
				this.transform.localScale = scale;
			}
		}
	}
}
