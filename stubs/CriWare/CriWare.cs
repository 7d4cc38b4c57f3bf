// Stand-in for CRIWARE's common parts (CriWare, CriWareInitializer): the middleware is always
// initialized here, and its data folder is the player's StreamingAssets folder.
using System.IO;
using UnityEngine;

public class CriWare
{
	public static string streamingAssetsPath
	{
		get { return Path.Combine(Application.dataPath, "StreamingAssets"); }
	}
}

public class CriWareInitializer : MonoBehaviour
{
	public static bool IsInitialized()
	{
		return true;
	}
}
