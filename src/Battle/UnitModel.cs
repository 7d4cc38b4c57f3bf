/*
 * Controls how a battle unit's mesh looks. It keeps a body material and a frame material, each in
 * an active and an inactive copy, and Activate and Deactivate switch between them. Awake must find
 * the child renderers, and MaterialLoad must fill the materials before Init or SetMaterial use
 * them. Init asks for the card's unit image. When the image arrives, or the request throws, it
 * writes the card and frame textures into all four materials and shows or hides a foil effect.
 * ModelUpdate swaps the frame mesh by level.
 */
using Alralin.Modules.StaticData.Types;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Battle
{
	public class UnitModel : MonoBehaviour
	{
		private static readonly string ObjPath_Model = "UnitModel";
		private static readonly string ObjPath_Frame = "UnitModel/Frame";
		private int m_UnitMaterial_MainTex;
		private int m_UnitMaterial_EmissionMap;
		private GameObject m_Model;
		private GameObject m_Frame;
		private MeshRenderer m_UnitModel;
		private MeshRenderer m_FrameModel;
		private MeshFilter m_FrameMeshFilter;
		/// <summary>
		/// Keyed by active state: true is the material used while active and false the inactive
		/// one. Both stay null until MaterialLoad fills them.
		/// </summary>
		private Dictionary<bool, Material> m_UnitMaterial = new Dictionary<bool, Material>
		{
			{
				true,
				null
			},
			{
				false,
				null
			}
		};
		/// <summary>
		/// The same active/inactive pairing, for the frame renderer.
		/// </summary>
		private Dictionary<bool, Material> m_FrameMaterial = new Dictionary<bool, Material>
		{
			{
				true,
				null
			},
			{
				false,
				null
			}
		};
		/// <summary>
		/// Created the first time a foil card is set up, then reused by toggling it on or off.
		/// </summary>
		private GameObject m_FoilEffect;
		private Texture m_CardTexture;
		private UnitInfo m_UnitInfo;
		private void Awake()
		{
			// The property IDs are looked up once so every SetTexture call below can use the
			// integer form.
			m_UnitMaterial_MainTex = Shader.PropertyToID("_MainTex");
			m_UnitMaterial_EmissionMap = Shader.PropertyToID("_EmissionMap");
			// The prefab must contain these children; the frame path sits under the model path. If
			// a child is absent, Find returns null and reading .gameObject throws.
			m_Model = base.transform.FindChild(ObjPath_Model).gameObject;
			m_Frame = base.transform.FindChild(ObjPath_Frame).gameObject;
			m_UnitModel = m_Model.GetComponent<MeshRenderer>();
			m_FrameModel = m_Frame.GetComponent<MeshRenderer>();
			m_FrameMeshFilter = m_Frame.GetComponent<MeshFilter>();
		}

		public void MaterialLoad()
		{
			m_UnitMaterial[true] = UnityEx.CloneMaterial(ResourceManager<MaterialResources.ERes, Material>.Get(MaterialResources.ERes.Unit_Model_Active));
			m_UnitMaterial[false] = UnityEx.CloneMaterial(ResourceManager<MaterialResources.ERes, Material>.Get(MaterialResources.ERes.Unit_Model_NotActive));
			m_FrameMaterial[true] = UnityEx.CloneMaterial(ResourceManager<MaterialResources.ERes, Material>.Get(MaterialResources.ERes.Unit_Frame_Active));
			m_FrameMaterial[false] = UnityEx.CloneMaterial(ResourceManager<MaterialResources.ERes, Material>.Get(MaterialResources.ERes.Unit_Frame_NotActive));
			// Units start in the active look, and this needs all four slots filled above.
			SetMaterial(true);
			// Dropping the reference makes the next foil Init instantiate a new effect instead of
			// re-enabling an old one.
			m_FoilEffect = null;
		}

		public void Init(UnitInfo unitInfo)
		{
			m_UnitInfo = unitInfo;
			// Textures go into both the active and inactive materials, so later switching keeps
			// the card art. The frame main texture depends on gold and the emission map on card
			// colour.
			System.Action SetEffect = delegate
			{
				foreach (KeyValuePair<bool, Material> unitMaterial in m_UnitMaterial)
				{
					unitMaterial.Value.SetTexture(m_UnitMaterial_MainTex, m_CardTexture);
				}
				foreach (KeyValuePair<bool, Material> frameMaterial in m_FrameMaterial)
				{
					frameMaterial.Value.SetTexture(m_UnitMaterial_MainTex, LoadUnitFrameMainTexture(m_UnitInfo.CardInfo.IsGold));
					frameMaterial.Value.SetTexture(m_UnitMaterial_EmissionMap, LoadUnitFrameEmissionTexture(m_UnitInfo.CardInfo.BaseCardInfo.Color));
				}
				// A foil card creates the effect under the unit model at its origin, or re-enables
				// an existing one. A non-foil card hides any existing effect.
				if (m_UnitInfo.CardInfo.CardId.IsFoil)
				{
					if (m_FoilEffect == null)
					{
						m_FoilEffect = UnityEngine.Object.Instantiate(ResourceManager<BattleResource.ERes, GameObject>.Get(BattleResource.ERes.Unit_Foil));
						m_FoilEffect.transform.SetParent(m_UnitModel.transform);
						m_FoilEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
					}
					else
					{
						m_FoilEffect.SetActive(true);
					}
				}
				else if (m_FoilEffect != null)
				{
					m_FoilEffect.SetActive(false);
				}
			};
			try
			{
				// AddTo ties the subscription to this component's GameObject, so it is disposed
				// when that object is destroyed. The catch covers exceptions raised while
				// requesting or subscribing; the unit then shows no card texture but still gets
				// frame textures and foil state.
				SingletonMonoBehaviour<CardResourcesManager>.Instance.GetUnitImage(m_UnitInfo.CardInfo.BaseCardInfo).Subscribe(delegate(Texture texture)
				{
					m_CardTexture = texture;
					SetEffect();
				}).AddTo(this);
			}
			catch
			{
				UnityEngine.Debug.Log("ユニット画像読み込み失敗");
				m_CardTexture = null;
				SetEffect();
			}
		}

		private Texture LoadUnitFrameMainTexture(bool isGold)
		{
			if (!isGold)
			{
				return ResourceManager<TextureResources.ERes, Texture>.Get(TextureResources.ERes.UnitFrame_Default);
			}
			return ResourceManager<TextureResources.ERes, Texture>.Get(TextureResources.ERes.UnitFrame_Gold);
		}

		private Texture LoadUnitFrameEmissionTexture(CardColor elem)
		{
			switch (elem)
			{
			case CardColor.Red:
				return ResourceManager<TextureResources.ERes, Texture>.Get(TextureResources.ERes.UnitFrame_Elem_Red);
			case CardColor.Blue:
				return ResourceManager<TextureResources.ERes, Texture>.Get(TextureResources.ERes.UnitFrame_Elem_Blue);
			case CardColor.Yellow:
				return ResourceManager<TextureResources.ERes, Texture>.Get(TextureResources.ERes.UnitFrame_Elem_Yellow);
			case CardColor.Green:
				return ResourceManager<TextureResources.ERes, Texture>.Get(TextureResources.ERes.UnitFrame_Elem_Green);
			// Any colour other than the four handled ones is logged and falls back to the red
			// emission texture.
			default:
				UnityEngine.Debug.Log("Invalid Elem");
				return ResourceManager<TextureResources.ERes, Texture>.Get(TextureResources.ERes.UnitFrame_Elem_Red);
			}
		}

		public void ModelUpdate(int lv)
		{
			Mesh frameMesh = null;
			// Only levels 1 to 3 pick a mesh. Any other value, such as 0 or 4, leaves frameMesh
			// null and assigns that to the filter.
			switch (lv)
			{
			case 1:
				frameMesh = ResourceManager<MeshResources.ERes, Mesh>.Get(MeshResources.ERes.Unit_Lv1_Mesh);
				break;
			case 2:
				frameMesh = ResourceManager<MeshResources.ERes, Mesh>.Get(MeshResources.ERes.Unit_Lv2_Mesh);
				break;
			case 3:
				frameMesh = ResourceManager<MeshResources.ERes, Mesh>.Get(MeshResources.ERes.Unit_Lv3_Mesh);
				break;
			}
			m_FrameMeshFilter.mesh = frameMesh;
		}
		public void Activate()
		{
			SetMaterial(true);
		}
		public void Deactivate()
		{
			SetMaterial(false);
		}
		private void SetMaterial(bool activate)
		{
			m_UnitModel.material = m_UnitMaterial[activate];
			m_FrameModel.material = m_FrameMaterial[activate];
		}
	}
}
