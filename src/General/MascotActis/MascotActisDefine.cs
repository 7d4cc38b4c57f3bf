/*
 * Holds the asset bundle name of the mascot creator prefab.
 */
namespace General.MascotActis
{
		public class MascotActisDefine
		{
				public static readonly string CreatorPrefabAssetBundleName = @"prefabs/general/mascotcreator";
		}
}
