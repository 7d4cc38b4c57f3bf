using UnityEngine;

namespace Versus
{
/// <summary>
/// Resource paths and Animator names for the versus screen. The {0} and {1} placeholders are filled
/// by callers; AGENT_PATH takes two arguments and the other paths one. The Animator names must
/// match state and trigger names in the assets. OUT_ANIMATION_VS is passed to Animator.Play, so it
/// must name a state. OUT_ANIMATION_TRIGGER goes to the event title's out animation.
/// </summary>
public class VersusDefine
{
    /// <summary>
    /// プレイヤーエージェント画像：プレハブへのパス
    /// </summary>
	public static readonly string PLAYER_AGENT_IMAGE_PREFAB_PATH = "Prefabs/Character/VS_Bustup/player_bustup_{0}_00_00";

    /// <summary>
    /// エネミーエージェント画像：プレハブへのパス
    /// </summary>
	public static readonly string ENEMY_AGENT_IMAGE_PREFAB_PATH = "Prefabs/Character/VS_Bustup/enemy_bustup_{0}_00_00";

    /// <summary>
    /// エージェント画像：テクスチャへのパス
    /// </summary>
	public static readonly string AGENT_PATH = "Textures/Charactor/bustup/{0}/atlas_bustup_{1}_00_00";

    /// <summary>
    /// エージェント画像：マテリアル名
    /// </summary>
	public static readonly string AGENT_MATERIAL_NAME = "atlas_bustup_{0}_00_00_additive";

    /// <summary>
    /// エージェント画像：テクスチャの中にあるスプライト名
    /// </summary>
	public static readonly string AGENT_SPRITE_NAME = "atlas_bustup_{0}_00_00";

    /// <summary>
    /// エージェント画像：テクスチャ名
    /// </summary>
	public static readonly string AGENT_TEXTURE_NANE = "bustup_pc_{0}_00_00";

    /// <summary>
    /// ランクプレート画像テクスチャへのパス
    /// </summary>
    public static string RANK_PLATE_PATH = "Textures/vs/atlas_vs_01/atlas_vs_01";

    /// <summary>
    /// ランクプレートファイル名
    /// </summary>
    public static string RANK_PLATE_FILE_NAME = "base_rankplate_{0}";

    #region アニメーター系

    /// <summary>
    /// アウトアニメーション再生のトリガ ステート
    /// </summary>
    public static readonly string OUT_ANIMATION_TRIGGER = "vs_out";

    /// <summary>
    /// VSアニメーションステート
    /// </summary>
    public static readonly string OUT_ANIMATION_VS = "vs_vs_out";

    /// <summary>
    /// 背景アウトアニメーションステート
    /// </summary>
    public static readonly string OUT_ANIMATION_BG = "vs_bg_out";

    /// <summary>
    /// 背景（走りゲー）追加演出アウトアニメーションステート
    /// （背景プレハブを差し替える形でアニメーション再生）
    /// </summary>
    public static readonly string OUT_ANIMATION_BG_ADD = "bg_add_Out";

    /// <summary>
    /// プレイヤーアウトアニメーションステート
    /// </summary>
    public static readonly string OUT_ANIMATION_PLAYER = "vs_character_player_out";

    /// <summary>
    /// 敵キャラアウトアニメーションステート
    /// </summary>
    public static readonly string OUT_ANIMATION_ENEMY = "vs_character_enemy_out";

    /// <summary>
    /// プレイヤー情報アウトアニメーションステート
    /// </summary>
    public static readonly string OUT_ANIMATION_PLAYER_INFO = "vs_info_player_out";

    /// <summary>
    /// 敵キャラ情報アウトアニメーションステート
    /// </summary>
    public static readonly string OUT_ANIMATION_ENEMY_INFO = "vs_info_enemy_out";

    #endregion
}
}
