/*
 * Displays a prefab as a graphic object. OnDraw instantiates the main file's object under this
 * object, adds Node2D components to it and its sprite children, and fades in only when the prefab
 * has no Animator. With an Animator, custom draw arguments play states, and fade-out by state name
 * runs CoAnimation, which destroys the object when layer 0 finishes.
 */
using System.Collections;
using UnityEngine;

namespace Utage
{
	/// <summary>
	/// プレハブ表示用の、画像オブジェクト
	/// </summary>
	[AddComponentMenu("Utage/ADV/Internal/GraphicObject/Prefab")]
	public class AdvGraphicObjectPrefab : AdvGraphicObject
	{

		protected UnityEngine.GameObject currentObject;
		public override UnityEngine.GameObject CurrentObject { get { return currentObject; } }
		public Node2D CurrentNode { get; protected set; }

		protected UnityEngine.GameObject childRoot;
		protected UnityEngine.Animator animator;

		void Awake()
		{
			// OnDraw parents the instance and applies scale here, so Awake must run before OnDraw.
			childRoot = this.gameObject;
		}

		internal override void OnEffectColorsChange(EffectColors colors)
		{
			if (CurrentNode != null)
			{
				CurrentNode.EffectColor = colors.MulColor;
			}
		}

		//画像情報がセットされたので、グラフィックオブジェクトを生成して初期化
		internal override void OnDraw(GraphicInfoList graphic, float fadeTime)
		{
			// Redrawing the same info list is skipped so no second instance is added.
			if (this.Graphic == graphic) return;

			//メイン画像
			GraphicInfo mainGraphic = graphic.Main;

			this.currentObject = UtageToolKit.AddChildUnityObject(childRoot.transform, mainGraphic.File.UnityObject);
			//画像のサイズ・位置・回転を設定
			childRoot.transform.localScale = new UnityEngine.Vector3(mainGraphic.Scale.x, mainGraphic.Scale.y, 1);
			animator = currentObject.GetComponent<UnityEngine.Animator>();

			this.CurrentNode = currentObject.AddComponent<Node2D>();

			//メイン以外の画像
			UnityEngine.SpriteRenderer[] childList = currentObject.GetComponentsInChildren<UnityEngine.SpriteRenderer>();
			foreach (var child in childList)
			{
				child.gameObject.AddComponent<Node2D>();
			}

			if (animator == null)
			{
				CurrentNode.FadeIn(fadeTime);
			}
		}

		internal override void OnDrawArgCustom(AdvGraphicOperaitonArg arg)
		{
			if (animator == null)
			{
				return;
			}

			if (!arg.IsPostionArgs)
			{
				string animation = arg.Arg4;
				if( !string.IsNullOrEmpty( animation ) )
				{
					// Arg5 must be exactly uppercase TRUE to play the state and destroy on
					// completion; any other value only plays it.
					if (arg.Arg5 == "TRUE")
					{
						StartCoroutine(CoAnimation(animation));
					}
					else
					{
						animator.Play(animation);
					}
				}
			}
		}

		//フェードアウトして、削除する
		internal override void OnFadeOut(float fadeTime)
		{
			if (CurrentNode != null)
			{
				CurrentNode.FadeOut(fadeTime, true);
			}
		}


		//フェードアウトして、削除する
		internal override void OnFadeOut(string stateName)
		{
			// Without an Animator or a state name, this fades over 0.2 seconds and destroys after
			// the same delay.
			if (animator == null)
			{
				OnFadeOut(0.2f);
				Destroy(this.gameObject, 0.2f);
				return;
			}

			if (string.IsNullOrEmpty(stateName))
			{
				OnFadeOut(0.2f);
				Destroy(this.gameObject, 0.2f);
				return;
			}

			StartCoroutine(CoAnimation(stateName));
		}


		IEnumerator CoAnimation(string i_Name)
		{
			if (animator == null) yield break;

			animator.Play(i_Name);
			// Waiting one frame lets the Animator enter the new state before its end is checked.
			yield return null;

			while(!UnityEx.IsAnimationEnd(animator,0))
			{
				yield return null;
			}
			Destroy(this.gameObject);
		}
	}
}
