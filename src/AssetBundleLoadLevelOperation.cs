using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene from a bundle. As with a scene load whose activation is held, Progress stops at 0.9
/// until AllowSceneActivation is set; the scene is then loaded through SceneManager.
/// </summary>
public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
{
	protected string m_LevelName;
	protected bool m_IsAdditive;
	protected AsyncOperation m_Request;

	public AssetBundleLoadLevelOperation (string assetbundleName, string levelName, bool isAdditive)
	{
		m_LevelName = levelName;
		m_IsAdditive = isAdditive;
	}

	public float Progress
	{
		get { return m_Request != null ? m_Request.progress : 0.9f; }
	}

	public bool AllowSceneActivation
	{
		get { return m_Request != null; }
		set
		{
			if (value && m_Request == null)
				m_Request = SceneManager.LoadSceneAsync(m_LevelName, m_IsAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
		}
	}

	public override bool Update()
	{
		return !IsDone();
	}

	public override bool IsDone()
	{
		return m_Request != null && m_Request.isDone;
	}

	public override bool IsError()
	{
		return false;
	}
}
