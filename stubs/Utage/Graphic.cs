// Stand-in for Utage's graphic objects (AdvGraphicObject and its 2D sprite and 3D model kinds,
// GraphicInfo, GraphicInfoList, AdvGraphicOperaitonArg, EffectColors, Node2D, UtageToolKit):
// the base of the game's own prefab graphic object and the helpers it calls.
using UnityEngine;

namespace Utage
{
	public abstract class AdvGraphicObject : MonoBehaviour
	{
		/// <summary>The graphics now drawn.</summary>
		public GraphicInfoList Graphic { get; protected set; }

		public virtual GameObject CurrentObject { get { return gameObject; } }

		internal virtual void OnEffectColorsChange(EffectColors colors) { }

		internal virtual void OnDraw(GraphicInfoList graphic, float fadeTime) { }

		internal virtual void OnDrawArgCustom(AdvGraphicOperaitonArg arg) { }

		internal virtual void OnFadeOut(float fadeTime) { }

		internal virtual void OnFadeOut(string stateName) { }
	}

	public class AdvGraphicObject2DSprite : AdvGraphicObject
	{
	}

	public class AdvGraphicObject3DModel : AdvGraphicObject
	{
	}

	public class GraphicInfo
	{
		public AssetFile File { get; set; }
		public Vector2 Pivot { get; set; }
		public Vector2 Scale { get; set; }
	}

	public class GraphicInfoList
	{
		public GraphicInfo Main { get; set; }
	}

	public class AdvGraphicOperaitonArg
	{
		public bool IsPostionArgs { get; set; }
		public string Arg4 { get; set; }
		public string Arg5 { get; set; }
	}

	public class EffectColors
	{
		public Color MulColor = Color.white;
	}

	/// <summary>A 2D node with a tint; FadeOut with autoDestroy removes its object when the fade ends.</summary>
	public class Node2D : MonoBehaviour
	{
		public Color EffectColor = Color.white;

		public void FadeIn(float fadeTime)
		{
		}

		public void FadeOut(float fadeTime, bool autoDestroy)
		{
			if (autoDestroy) Destroy(gameObject, fadeTime);
		}
	}

	public static class UtageToolKit
	{
		public static T AddChildGameObjectComponent<T>(Transform parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}

		public static GameObject AddChildUnityObject(Transform parent, Object obj)
		{
			GameObject go = Object.Instantiate(obj) as GameObject;
			if (go != null) go.transform.SetParent(parent, false);
			return go;
		}

		public static Sprite CreateSprite(Texture2D tex, float pixelsToUnits)
		{
			return CreateSprite(tex, pixelsToUnits, new Vector2(0.5f, 0.5f));
		}

		public static Sprite CreateSprite(Texture2D tex, float pixelsToUnits, Vector2 pivot)
		{
			return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot);
		}
	}
}
