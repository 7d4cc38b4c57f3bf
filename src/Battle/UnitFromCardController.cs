/*
 * Plays the transition from a summoned card to its unit on the field. DirectionStart hides the
 * real unit, resets this object to the position captured in Awake, puts the card's image on a
 * cloned material, shows the gold frame for gold cards and plays the Wait clip. Update polls the
 * animator: when Wait ends it plays Move and starts a DOTween move toward the unit's position that
 * lasts as long as the Move clip. Once both the clip and the tween have finished, AnimationEnd
 * hides this object, shows the unit and enters End, which IsEnd reports.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.Events;
using UniRx;

namespace Battle
{
	public class UnitFromCardController : MonoBehaviour
	{
		private static readonly int Anim_Wait = Animator.StringToHash("Wait");
		private static readonly int Anim_Move = Animator.StringToHash("Move");

		private static readonly string ObjPath_GoldFrame = "GoldFrame";

		private enum State
		{ 
			Wait,
			CardToUnit,
			End,
		}

		private Animator m_Anim;
		private AnimationSpan m_EffectAnim;
		/// <summary>
		/// A copy of the renderer's material, so the card texture set in DirectionStart lives on
		/// this copy.
		/// </summary>
		private Material m_Material;
		private GameObject m_GoldFrame;
		private State m_State;
		private Unit m_Unit;
		/// <summary>
		/// Captured once in Awake; every DirectionStart snaps back here, so repeated runs start
		/// from the same spot.
		/// </summary>
		private Vector3 m_BasePosition;
		/// <summary>
		/// The unit's base position with z replaced by this object's z, so the move only changes x
		/// and y.
		/// </summary>
		private Vector3 m_TargetPos;
		private Coroutine m_Coroutine;
		/// <summary>
		/// Set by MoveEnd when the tween stops; CardToUnit waits for this flag and for the
		/// animator.
		/// </summary>
		private bool m_IsMoveEnd;

		private void Awake()
		{
			m_Anim          = GetComponent<Animator>();
			m_Material      = CloneMaterial(GetComponent<SkinnedMeshRenderer>().material);
			m_GoldFrame     = transform.FindChild(ObjPath_GoldFrame).gameObject;

			// The effect object gets a SyncTransform aimed at this transform, so it is tied to the
			// card's position.
			GameObject obj  = BattleObjects.Get(EObject.UnitfromCardEffect);
			m_EffectAnim    = obj.AddComponent<AnimationSpan>();

			SyncTransform sync = obj.AddComponent<SyncTransform>();
			sync.SetTarget(transform);
			sync.SetPosition();

			m_BasePosition  = transform.position;
			m_State         = State.Wait;
		}

		private void Update()
		{
			switch (m_State)
			{
				//出現アニメーションの終了を検知
				case State.Wait:
					if (m_Anim.IsAnimationEnd())
					{
						m_Anim.Play(Anim_Move);
						m_GoldFrame.SetActive(false);
						// Updating by zero time makes the Play call take effect now, so the state
						// info read next gives the Move clip's length and not the Wait clip's.
						m_Anim.Update(0);
						float duration = m_Anim.GetCurrentAnimatorStateInfo(0).length;
						m_IsMoveEnd = false;
						// Using the clip length as the tween duration makes the slide last as long
						// as the Move animation.
						m_Coroutine = StartCoroutine(MovePosition(duration));
						m_State = State.CardToUnit;
					}
					break;

					//移動アニメーションの終了を検知
				case State.CardToUnit:
					// Either condition alone is not enough, because the clip and the tween can end
					// on different frames.
					if (m_Anim.IsAnimationEnd() && m_IsMoveEnd)
					{
						AnimationEnd();
					}
					break;
			}
		}

		//演出の開始
		public void DirectionStart(Unit unit, UnityAction onEffectEnd)
		{
			m_Unit = unit;
			m_Unit.SetActive(false);
			gameObject.SetActive(true);
			m_EffectAnim.Activate(onEffectEnd);

			// 図柄情報取得
			try
			{
				// The try only covers exceptions thrown while subscribing. The image can arrive
				// later, and AddTo(this) ties the subscription to this component.
				SingletonMonoBehaviour<CardResourcesManager>.Instance.GetCardImage(m_Unit.CardInfo).Subscribe(
					sprite =>
					{
						if (sprite != null)
						{
							m_Material.mainTexture = sprite.texture;
						}
						else
						{
							m_Material.mainTexture = null;
						}
						GetComponent<SkinnedMeshRenderer>().material = m_Material;
					}).AddTo(this);
			}
			catch
			{
				Debug.Log("ユニット画像読み込み失敗");
				m_Material.mainTexture = null;
				GetComponent<SkinnedMeshRenderer>().material = m_Material;
			}

			// The frame appears only for gold cards and is hidden again when the Move clip starts.
			m_GoldFrame.SetActive(m_Unit.Info.CardInfo.IsGold);

			transform.position  = m_BasePosition;
			m_TargetPos         = m_Unit.BasePos;
			m_TargetPos.z       = m_BasePosition.z;
			m_Anim.Play(Anim_Wait);
			m_State             = State.Wait;
		}

		//演出が終了したかどうか
		public bool IsEnd()
		{
			return m_State == State.End;
		}

		//非表示にする
		public void Hide()
		{
			gameObject.SetActive(false);
		}

		//アニメーション終了
		public void AnimationEnd()
		{
			// The coroutine is null if AnimationEnd is called before the Move phase has started.
			if (m_Coroutine != null)
			{
				StopCoroutine(m_Coroutine);
			}

			//ビジュアル側の終了処理
			gameObject.SetActive(false);
			m_Unit.SetActive(true);
			m_EffectAnim.OnDisable();

			//終了状態にする
			m_State = State.End;
		}

		//ユニットの座標をアニメーションさせる
		private IEnumerator MovePosition(float time)
		{
			// The loop checks the sequence every frame until it stops playing; only then does it
			// set the flag that Update waits for.
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(transform.DOMove(m_TargetPos, time));
			while (mySequence.IsPlaying())
			{
				yield return new WaitForSeconds(0);
			}

			MoveEnd();
		}

		private IEnumerator MovePositionX(float time)
		{
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(transform.DOMoveX(m_TargetPos.x, time));
			while (mySequence.IsPlaying())
			{
				yield return new WaitForSeconds(0);
			}
		}

		private void MoveEnd()
		{
			m_IsMoveEnd = true;
		}

		/// <summary>
		/// Returns an instantiated copy with the source's shader and main texture.
		/// </summary>
		private Material CloneMaterial(Material srcMaterial)
		{
			Material workMaterial = new Material(srcMaterial);
			workMaterial = Instantiate(srcMaterial);
			workMaterial.shader = srcMaterial.shader;
			workMaterial.mainTexture = srcMaterial.mainTexture;
			return workMaterial;
		}
	}
}
