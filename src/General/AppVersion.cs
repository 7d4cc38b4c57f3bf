/*
 * Hard-coded version strings for the app, its assets and battles, each returned unchanged on every
 * read.
 */
namespace General
{
	/// <summary>
	/// アプリバージョン
	/// </summary>
	public class AppVersion
	{
		private static readonly string m_version = "1.1.1";

		public static string GetVersion()
		{
			return m_version;
		}

		//アセットのバージョンを管理する定数
		public static string AssetVersion{ get { return "1.1.0"; } }
		//バトルのバージョンを管理する定数
		public static string BattleVersion{ get { return "1.1.1"; } }
	}
}
