/*
 * Plays the battle-start cutscene and reports when it has finished. Awake fades the screen out at
 * once, Init instantiates the cutscene prefab with its animators paused and fades back in, and
 * Play unpauses them. Update waits for the fader animation to end or a mouse click, destroys the
 * cutscene objects, plays the fader's Out animation and switches to End when that finishes.
 * Callers poll IsEnd. If the prefab cannot be loaded, Init goes straight to End and Play does
 * nothing.
 */
using Alralin.Modules.Managers;

namespace Battle
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using General;
	using DG.Tweening;
	using Alralin.Modules.StaticData.Types;

	/// <summary>
	/// バトル開始演出controller
	/// </summary>
	public class BattleStartDirectionController : MonoBehaviour
	{
		private enum State
		{
			Wait,
			Direction,
			FadeOut,
			End
		}

		State m_State;
		GameObject m_Root;
		Transform m_Objects;
		static readonly string Obj_Objects = "Objects";
		static readonly string Obj_Fader = "MayaCamera_Locator/MayaCamera/kdm_ui_eff_field_white_00";
		Animator m_FadeAnim;
		static readonly int Hash_AnimOut = Animator.StringToHash("Out");
		Animator[] m_Animators;

		void Awake()
		{
			FadeManager fadeManager = FadeManager.Instance;
			if (fadeManager != null)
			{
				fadeManager.FadeOut(0f, null);
			}
		}


		public void Init(int stageId)
		{
			var bg = ResourceManager<StageResources.ERes, GameObject>.Get(StageResources.ERes.StartDirection);
			if (bg != null)
			{
				m_Root = this.gameObject.CreateAddChild(bg, false);
				m_Objects = m_Root.transform.FindChild(Obj_Objects);
				m_FadeAnim = m_Root.transform.FindChild(Obj_Fader).GetComponent<Animator>();
				m_Animators = m_Root.transform.GetComponentsInChildren<Animator>();
				// Animators stay disabled until Play, and Update does nothing while in Wait, so
				// the cutscene holds on its first frame until Play is called.
				SetAnimationsEnabled(false);
				m_Root.gameObject.SetActive(true);
				m_State = State.Wait;
			}
			else
			{
				// リソース取得失敗した場合は強制的に処理を終わらせる
				m_State = State.End;
			}

            FadeManager fadeManager = FadeManager.Instance;
            if (fadeManager != null)
            {
                fadeManager.FadeIn(0.2f);
            }
        }

        // アニメーター停止・起動処理
        void SetAnimationsEnabled(bool isActive)
        {
            var length = m_Animators.Length;
            for (var i = 0; i < length; i++)
            {
                if (m_Animators[i] != null)
                {
                    m_Animators[i].enabled = isActive;
                }
            }
        }

        /// <summary>
        /// 再生
        /// </summary>
		public void Play()
		{
			// The End check also protects the failed-load case, where m_Animators was never
			// assigned.
			if (m_State != BattleStartDirectionController.State.End)
			{
				SetAnimationsEnabled(true);
				m_State = BattleStartDirectionController.State.Direction;
			}
		}

		public bool IsEnd()
		{
			return (m_State == BattleStartDirectionController.State.End);
		}

		void Update()
		{
			switch (m_State)
			{
				case State.Direction:
					// A click skips the rest of the intro. In both cases the Objects subtree is
					// destroyed before Out plays, so only the fader remains, and End is reached
					// only after Out finishes.
					if (m_FadeAnim.IsAnimationEnd(0) || UnityEngine.Input.GetMouseButtonDown(0))
					{
						Destroy(m_Objects.gameObject);
						m_FadeAnim.Play(Hash_AnimOut);
						m_State = State.FadeOut;
					}
					break;
				case State.FadeOut:
					if (m_FadeAnim.IsAnimationEnd(0))
					{
						m_State = State.End;
					}
					break;
			}
		}

	}
}
