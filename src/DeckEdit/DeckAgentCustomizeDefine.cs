/*
 * Constants for the agent customize screen: the sentinel agent ID for a cancelled selection, and
 * Resources-relative paths for the agent info JSON, the joker ability JSON and texture atlases.
 */
using Alralin.Modules.Data.interfaces;
using General;

namespace DeckEdit
{
	public class DeckAgentCustomizeDefine
	{
		/// <summary>
		/// AfterSelectedAgent compares against this value to detect that no agent was chosen.
		/// </summary>
		public const int agentIdNone = -1;


		// agentInfo情報のjsonパス : Resources/Texts/AgentInfo.txt
		private static readonly string jsonPath = "Texts/";
		/// <summary>
		/// Resolves to Texts/AgentInfo, which ServerDeckAgentCustomize loads through Resources.Load
		/// without a file extension.
		/// </summary>
		public static readonly string agentInfosPath = jsonPath + "AgentInfo";
		
		// jokerAbility情報のjsonパス
		public static readonly string jokerAbiltyPath = jsonPath + "DeckJokerInfo/";

		//--------------------------------------------エージェントの画像パスと名前の定数-------------------------------
		public static readonly string agentImageFilePath = "Textures/DeckEdit/UI/userROM/";

		public static readonly string agentFaceImagePath = "Textures/DeckEdit/UI/userROM/atlas_deckEdit_pc_01/atlas_deckEdit_pc_01_01/atlas_deckEdit_pc_01_01";

		//--------------------------------------------UI画像パスの定数-------------------------------

		public static readonly string uiImageBasePath = "Textures/Common/atlas_characters_00";

		public static readonly string agentCustomizeAtlas00Path = "Textures/DeckEdit/UI/atlas_agentcustomize_00";
	}
}
