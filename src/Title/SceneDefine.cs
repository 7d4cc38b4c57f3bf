/*
 * Renaming a member changes the scene name its ToString yields.
 */
namespace Title
{
	/// <summary>
	/// タイトルから遷移するシーン名(ToString()でシーン名になる)
	/// </summary>
	public enum SceneDefine
	{
		Tutorial,
		UserNameInput,
		RankMatchAnnounce,
	}
}
