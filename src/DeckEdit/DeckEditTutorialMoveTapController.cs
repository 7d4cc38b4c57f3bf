/*
 * Replays the "Tutorial_Tap" animation in a loop and shifts it left between plays.
 */
namespace DeckEdit
{
	using UnityEngine;
	using DG.Tweening;

	public class DeckEditTutorialMoveTapController : MonoBehaviour
	{

		[SerializeField]
		private Animator m_Animator;	
		[SerializeField]
		private float m_DistanceX = 250f;

		private RectTransform Rect { get; set; }
		private AnimatorStateInfo AnimInfo { get; set; }
		private Vector2 BasePos { get; set; }
		
		private int counter = 1;
		
		void Start ()
		{
			this.Rect = this.m_Animator.GetComponent<RectTransform>();
			this.BasePos = this.Rect.anchoredPosition;
		}

		// Update is called once per frame
		void Update ()
		{
			this.AnimInfo = this.m_Animator.GetCurrentAnimatorStateInfo(0);
			if (this.AnimInfo.normalizedTime > 0.9f) {
				// Each time a play passes 90%, it jumps X with zero duration; counter cycles 1, 2,
				// 0, so with the default 250 the offsets from the start position run -250, -500, 0
				// and then repeat.
				this.Rect.DOAnchorPosX(this.BasePos.x - counter * this.m_DistanceX, 0f);
				counter++;
				if (counter > 2) {
					counter = 0;	
				}
				this.m_Animator.Play("Tutorial_Tap", 0, 0); 
			}
		}
	}
}
