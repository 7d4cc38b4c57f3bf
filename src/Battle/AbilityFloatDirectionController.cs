/*
 * Loads a card's ability image and its mask through two separate observable requests and shows
 * them on two child sprite renderers once both have arrived. The two success handlers share m_Main
 * and m_Mask, and whichever one finds both set applies them to both renderers and calls the
 * callback. An error from either request, or an exception while starting one, clears both sprites,
 * writes null textures to the renderers and still calls the callback. Subscriptions end with this
 * component through AddTo.
 */
namespace Battle
{
	using UnityEngine;
	using Alralin.Modules.Data.interfaces;
	using UniRx;

	public class AbilityFloatDirectionController  : MonoBehaviour
	{
		/// <summary>
		/// Shader property IDs are resolved once per class, so SetSprite sets material textures
		/// without a string lookup on each call.
		/// </summary>
		private static readonly int UnitMaterial_BaseTex = Shader.PropertyToID("_BaseTex");
		private static readonly int UnitMaterial_MaskTex = Shader.PropertyToID("_MaskTex");
		private static readonly string Obj_VRMesh1 = "kdm_eff_unit_vr_00";
		private static readonly string Obj_VRMesh2 = "kdm_eff_unit_vr_01";

		private Sprite m_Main;
		private Sprite m_Mask;

		public void SetCard(ICard cardInfo, UnityEngine.Events.UnityAction callBack)
		{
			// Sets only z, to the attack line object's z minus 0.1, so this object's depth follows
			// that line.
			UnityEx.SetPositionZ(this.transform, BattleObjects.Get(EObject.AttackLine).transform.position.z - 0.1f);

			// Cleared so a sprite from an earlier SetCard call cannot satisfy the both-set check
			// before this card's images arrive.
			this.m_Main = null;
			this.m_Mask = null;

			// The catch only covers exceptions thrown while the request is being set up; errors
			// reported through either stream are handled by its error callback.
			try
			{
				SingletonMonoBehaviour<CardResourcesManager>.Instance.GetUnitAbilityImage(cardInfo)
					.Subscribe(sprite =>
					{
						this.m_Main = sprite;
						// Arrival order does not matter: if the mask came first it was only
						// stored, and this check passes now that the main image is here.
						if (this.m_Main != null && this.m_Mask != null)
						{
							this.SetSprite(this.transform.FindChild(Obj_VRMesh1).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
							this.SetSprite(this.transform.FindChild(Obj_VRMesh2).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
							if (null != callBack)
							{
								callBack();
							}
						}
					}, ex =>
					{
						Debug.Log("VR/PRアビリティ発動画像読み込み失敗");
						// Clearing both means a later success on the other request finds one field
						// null and cannot pass the both-set check.
						this.m_Main = null;
						this.m_Mask = null;
						this.SetSprite(this.transform.FindChild(Obj_VRMesh1).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
						this.SetSprite(this.transform.FindChild(Obj_VRMesh2).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
						if (null != callBack)
						{
							callBack();
						}
					}).AddTo(this);

			}
			catch
			{
				Debug.Log("VR/PRアビリティ発動画像読み込み失敗");
				this.m_Main = null;
				this.m_Mask = null;
				this.SetSprite(this.transform.FindChild(Obj_VRMesh1).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
				this.SetSprite(this.transform.FindChild(Obj_VRMesh2).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
				if (null != callBack)
				{
					callBack();
				}
			}

			try
			{
				SingletonMonoBehaviour<CardResourcesManager>.Instance.GetUnitAbilityImageMask(cardInfo)
					.Subscribe(sprite =>
					{
						this.m_Mask = sprite;
						if (this.m_Main != null && this.m_Mask != null)
						{
							this.SetSprite(this.transform.FindChild(Obj_VRMesh1).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
							this.SetSprite(this.transform.FindChild(Obj_VRMesh2).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
							if (null != callBack)
							{
								callBack();
							}
						}
					}, ex =>
					{
						Debug.Log("VR/PRアビリティ発動マスク画像読み込み失敗");
						this.m_Main = null;
						this.m_Mask = null;
						this.SetSprite(this.transform.FindChild(Obj_VRMesh1).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
						this.SetSprite(this.transform.FindChild(Obj_VRMesh2).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
						if (null != callBack)
						{
							callBack();
						}
					}).AddTo(this);

			}
			catch
			{
				Debug.Log("VR/PRアビリティ発動マスク画像読み込み失敗");
				this.m_Main = null;
				this.m_Mask = null;
				this.SetSprite(this.transform.FindChild(Obj_VRMesh1).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
				this.SetSprite(this.transform.FindChild(Obj_VRMesh2).GetComponent<SpriteRenderer>(), this.m_Main, this.m_Mask);
				if (null != callBack)
				{
					callBack();
				}
			}
		}

		/// <summary>
		/// Shows main as the renderer's sprite and feeds both sprites' textures to the material; a
		/// null sprite gives a null texture. Reading renderer.material gives that renderer its own
		/// material instance in Unity.
		/// </summary>
		private void SetSprite(SpriteRenderer sprite, Sprite main, Sprite mask)
		{
			sprite.sprite = main;
			sprite.material.SetTexture(UnitMaterial_BaseTex, main != null ? main.texture : null);
			sprite.material.SetTexture(UnitMaterial_MaskTex, mask != null ? mask.texture : null);
		}
	}
}
