/*
 * Each frame, checks whether this object's anchored position lies inside a target rectangle and
 * switches its highlight sprites and guide arrow when that changes. SetRangeTarget finds the child
 * images, RectTransform, Animator and arrow once and keeps them. It then resets to the outside
 * state and works out the target's position by adding the anchoredPosition of the target and each
 * ancestor. Update tests against a box of the target's sizeDelta centred on that position, and it
 * calls ChangeState only when the inside/outside state flips. Hide drops the target and arrow,
 * stops Update and restores the base sprite.
 */
namespace Battle
{
	using UnityEngine;
	using UnityEngine. UI;

	public class TutorialCursorAreaInRange : MonoBehaviour
	{
		private RectTransform m_Target;
		private RectTransform m_My;
		private Image m_ImageBase;
		private Image m_ImageEffect;
		private Animator m_Anim;
		private TutorialArrow m_Arrow;

		[SerializeField]
		private Sprite m_SpriteBase;

		[SerializeField]
		private Sprite m_SpriteIn;

		private bool m_IsIn;

		private Vector2 m_TargetPos = new Vector2();

		private static readonly string ObjPath_Base = "highlight/tuto_highligt_cardS";
		private static readonly string ObjPath_Effect = "ef_highlight/tuto_highligt_cardS";
		private static readonly int AnimHash_In = Animator.StringToHash("TutorialHighligt_In");

		public void SetRangeTarget( RectTransform target, GameObject arrowCursor)
		{
			m_Target = target;

			// Turning the component on lets Update run again after an earlier Hide disabled it.
			enabled = true;
			if ( m_ImageBase == null)
			{
				m_ImageBase = transform. FindChild( ObjPath_Base). GetComponent < Image>();
			}
			if ( m_ImageEffect == null)
			{
				m_ImageEffect = transform. FindChild( ObjPath_Effect). GetComponent < Image>();
			}
			if ( m_My == null)
			{
				m_My = transform. SafeGetComponent < RectTransform>();
			}
			if ( m_Anim == null)
			{
				m_Anim = transform. SafeGetComponent < Animator>();
			}
			if ( arrowCursor != null)
			{
				if ( m_Arrow == null)
				{
					m_Arrow = arrowCursor. GetComponentInChildren < TutorialArrow>( true);
				}
			}
			if ( m_Target != null)
			{
				// This starts in the outside state, so the first Update that finds the object
				// inside always runs RangeIn.
				ChangeState( false);

				// Only anchoredPosition offsets are summed. For example, a target at (10,20) under
				// a parent at (100,0) gives (110,20); parent scale and rotation are not applied.
				m_TargetPos = m_Target. anchoredPosition;
				for ( var parent = m_Target. transform. parent; parent != null; parent = parent. transform. parent)
				{
					var rectTransform = parent. GetComponent < RectTransform>();
					if ( rectTransform != null)
					{
						m_TargetPos += rectTransform. anchoredPosition;
					}
				}
			}
		}

		private void Update()
		{
			if ( m_ImageBase != null && m_ImageEffect != null && m_Target != null)
			{
				// With m_TargetPos (110,20) and sizeDelta (40,60), inside means x in (90,130) and
				// y in (-10,50). The comparisons are strict, so a point on an edge counts as
				// outside.
				if ( m_My. anchoredPosition. x > m_TargetPos. x - m_Target. sizeDelta. x*0.5f)
				{
					if ( m_My. anchoredPosition. x < m_TargetPos. x + m_Target. sizeDelta. x*0.5f)
					{
						if ( m_My. anchoredPosition. y > m_TargetPos. y - m_Target. sizeDelta. y*0.5f)
						{
							if ( m_My. anchoredPosition. y < m_TargetPos. y + m_Target. sizeDelta. y*0.5f)
							{
								if ( !m_IsIn)
								{
									RangeIn();
								}
								// Returning here keeps the outside branch below from running while
								// the object is inside.
								return;
							}
						}
					}
				}
				if ( m_IsIn)
				{
					RangeOut();
				}
			}
		}

		private void ChangeState( bool isIn)
		{
			m_IsIn = isIn;
			SetSprite( isIn ? m_SpriteIn : m_SpriteBase);
			if ( m_Anim != null)
			{
				// The same animation state is replayed on both entering and leaving.
				m_Anim. Play( AnimHash_In);
			}
			if ( m_Arrow != null)
			{
				// The arrow shows while the object is outside the range and hides once it is
				// inside.
				m_Arrow. SetActive( !isIn);
			}
		}

		private void RangeIn()
		{
			ChangeState( true);
		}

		private void RangeOut()
		{
			ChangeState( false);
		}

		private void SetSprite( Sprite sprite)
		{
			if ( m_ImageBase != null)
			{
				m_ImageBase. sprite = sprite;
			}
			if ( m_ImageEffect != null)
			{
				m_ImageEffect. sprite = sprite;
			}
		}

		public void Hide()
		{
			m_Target = null;
			m_Arrow = null;

			// Disabling the component stops Update, so no RangeIn/RangeOut fires until
			// SetRangeTarget runs again.
			enabled = false;
			SetSprite( m_SpriteBase);
		}
	}
}
