using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Utage
{
	/// <summary>
	/// モーションの再生タイプ
	/// </summary>
	public enum MotionPlayType
	{
		/// <summary>通常再生. </summary>
		Default,
		/// <summary>ループ再生. </summary>
		Loop,
		/// <summary> エンドになったらIdleにもどる</summary>
		IdleOnEnd,
		/// <summary>再生済みなら再生しない</summary>
		NoReplay,
		/// <summary> ランダム再生</summary>
		RandomGroup,
	}

	/// <summary>
	/// サウンドのタイプ
	/// </summary>
	public enum SoundType
	{
		/// <summary>BGM. </summary>
		Bgm,
		/// <summary>SE. </summary>
		Se,
		/// <summary>Ambience. </summary>
		Ambience,
		/// <summary>Voice. </summary>
		Voice,

		/// <summary>最大. </summary>
		Max
	}

	/// <summary>
	/// 音の再生モード
	/// </summary>
	public enum SoundPlayMode
	{
		/// <summary>通常. </summary>
		Add,		//通常
		/// <summary>キャンセル. </summary>
		Cancel,		//次の%null%までキャンセル
		/// <summary>鳴らさない. </summary>
		NoPlay,		//なにもしない

	}

	//ボイスの停止タイプ
	public enum VoiceStopType
	{
		/// <summary>
		/// OnNextVoice is 0, so it is the default stop type.
		/// </summary>
		OnNextVoice,
		OnClick,
	}

	/// <summary>
	/// AssetFileのタイプ
	/// </summary>
	public enum AssetFileType
	{
		/// <summary>テキスト. </summary>
		Text,
		/// <summary>バイト配列. </summary>
		Bytes,
		/// <summary>テクスチャ. </summary>
		Texture,
		/// <summary>サウンド. </summary>
		Sound,
		/// <summary>CSV. </summary>
		Csv,
		/// <summary>UnityObject. </summary>
		UnityObject,
	}

	/// <summary>
	/// AssetFileの読み込みフラグ
	/// </summary>
	[Flags]
	public enum AssetFileLoadFlags
	{
		/// <summary>なし. </summary>
		None				= 0,
		/// <summary>ストリーミング再生. </summary>
		Streaming			= (1<<0),
		/// <summary>3Dオーディオ. </summary>
		Audio3D				= (1<<1),
		/// <summary>テクスチャをMipMap化. </summary>
		TextureMipmap		= (1<<2),
		/// <summary>タブ区切りテキストデータ. </summary>
		Tsv					= (1<<3),
	}

	/// <summary>
	/// AssetFileの読み込み優先度
	/// </summary>
	public enum AssetFileLoadPriority
	{
		/// <summary>普通. </summary>
		Default,
		/// <summary>先行読み込み. </summary>
		Preload,
		/// <summary>バックグランド読み込み. </summary>
		BackGround,//バックグランドで読み込み
		/// <summary>メモリに読み込ませないで、ダウンロードを保証する. </summary>
		DownloadOnly,//メモリに読み込ませないダウンロードのみ
	}

	/// <summary>
	/// AssetFileストレージタイプ
	/// </summary>
	public enum AssetFileStrageType
	{
		/// <summary>ウェブに保存. </summary>
		Web,
		/// <summary>キャッシュ回避オプションをつけてアクセス. </summary>
		WebNocache,		//Webだが、キャッシュ回避したURLでアクセス
		/// <summary>StreamingAssets. </summary>
		StreamingAssets,//プロジェクトフォルダ直下のAssets下のStreamingAssetsフォルダ
		/// <summary>Resources. </summary>
		Resources,
	}

	/// <summary>
	/// AssetFileのエンコードタイプ
	/// </summary>
	public enum AssetFileEncodeType
	{
		/// <summary>なし. </summary>
		None,
		/// <summary>読み込み時にエンコード. </summary>
		EncodeOnCache,
		/// <summary>もうエンコードされてる. </summary>
		AlreadyEncoded,		//もうエンコードされてる
		/// <summary>アセットバンドルにアクセス. </summary>
		AssetBundle,		//Unityの機能でアセットバンドルにアクセス
	}

	/// <summary>
	/// AssetFile読み込み完了イベント
	/// </summary>
	/// <param name="file">AssetFile</param>
	public delegate void AssetFileLoadComplete(AssetFile file);

	/// <summary>
	/// AssetFileイベントデリゲート
	/// </summary>
	/// <param name="file">AssetFile</param>
	public delegate void AssetFileEvent(AssetFile file);

	/// <summary>
	/// UiEvent通知用イベントトリガー定義
	/// </summary>
	[Flags]
	public enum UiEventMask
	{
		/// <summary>
		/// Each event has its own bit, so events combine with |. No member is 0, so 0 means no
		/// events.
		/// </summary>
		BeginDrag = 1 << 0,
		Cancel = 1 << 1,
		Deselect = 1 << 2,
		Drag = 1 << 3,
		Drop = 1 << 4,
		EndDrag = 1 << 5,
		InitializePotentialDrag = 1 << 6,
		Move = 1 << 7,
		PointerClick = 1 << 8,
		PointerDown = 1 << 9,
		PointerEnter = 1 << 10,
		PointerExit = 1 << 11,
		PointerUp = 1 << 12,
		Scroll = 1 << 13,
		Select = 1 << 14,
		Submit = 1 << 15,
		/// <summary>
		/// UpdateSelected is bit 16 (65536). All seventeen bits together give 131071.
		/// </summary>
		UpdateSelected = 1 << 16
	}

	/// <summary>
	/// csvのタイプ
	/// </summary>
	public enum CsvType
	{
		/// <summary>CSV. </summary>
		Csv,
		/// <summary>TSV. </summary>
		Tsv,
	}

	/// <summary>
	/// ビルド時にAssetBundle化するかどうか
	/// </summary>
	[Flags]
	public enum AssetBundleTargetFlags
	{
		/// <summary>
		/// There is one bit per platform, so a value can mark several. Android | iOS is 3, and 0
		/// marks no platform.
		/// </summary>
		Android				= (1 << 0),
		iOS					= (1 << 1),
		WebPlayer			= (1 << 2),
		WebGL				= (1 << 3),
		Windows				= (1 << 4),
		OSX					= (1 << 5),
	}

	/// <summary>
	/// 言語の種類
	/// </summary>
	public enum LanguageName
	{
		/// <summary>英語. </summary>
		English,
		/// <summary>日本語. </summary>
		Japanese,
	}
}

namespace Utage
{
	/// <summary>
	/// ページ終了時のアクションのタイプ
	/// </summary>
	public enum AdvPageControllerType
	{
		/// <summary>何もしない. </summary>
		None,
		/// <summary>クリック待ちで維持. </summary>
		KeepText,
		/// <summary>クリック待ち. </summary>
		Next,
		/// <summary>文字入力待ち. </summary>
		Input,
		//改行のみ入る[br]用
		/// <summary>[br]同等. </summary>
		Br,
		//入力[br]用
		/// <summary>[br]付き文字入力待ち. </summary>
		InputBr,
	}

	/// <summary>
	/// Adv用エラーメッセージ
	/// </summary>
	public enum AdvErrorMsg
	{
		/// <summary>
		/// Values are implicit, so inserting a message shifts every later one by one.
		/// </summary>
		Import,                 //<<<ここまでインポート
		NotLinkedScenarioLabel,	//シナリオラベルに紐づいていない行がある
		RedefinitionScenarioLabel, //シナリオラベルの再定義
		NotFoundScnarioLabel,   //見つからないシナリオラベル
		NotSettingSheet,		//設定シートがない
		UnknownTag,				//知らないタグ
		SoundType,				//サウンドタイプ
		BgLayerIsNotDefined,	//必要なBGレイヤーが定義されてない
		ReadLayerSaveData,		//レイヤーのセーブデータ読み込み
		ElseIf,					//[ElseIf]指定まちがい
		Else,					//[Else]指定まちがい
		EndIf,					//[EndIf]指定まちがい
		CommnadParseNull,		//null

		NotScenarioLabel,       //`*`でなくラベルである
		NotFoundTweenGameObject, //[Tween]時にターゲットのゲームオブジェクトが見つからない
		UpdateSceneLabel,		//シーンギャラリーIDを更新してください
		EndSceneGallery,		//[EndSceneGallery]で強制終了した

		/// <summary>
		/// ChacacterCountOnImport is the last entry, so new messages added here leave the earlier
		/// values unchanged.
		/// </summary>
		ChacacterCountOnImport,	//一行にキャラクタが複数配置されている
	}

	/// <summary>
	/// 読み込み設定保持インターフェース
	/// </summary>
	public interface IAdvSettingData
	{
		List<StringGrid> GridList { get; }
		/// <summary>
		/// ParseGrid receives one grid at a time together with the boot setting.
		/// </summary>
		void ParseGrid(StringGrid grid, AdvBootSetting bootSetting );
		void DownloadAll();
	}

	public interface ITransition
	{

		void Open();
		void Close();
		void CancelClosing();

		/// <summary>
		/// Callers can poll IsPlaying to tell whether Open or Close is still running.
		/// </summary>
		bool IsPlaying{ get; }
	}

    //非アクティブ状態でも初期化する
	public interface IInitialzieInactive
	{
		/// <summary>
		/// Implementations must declare the method with exactly the name Initialzie to satisfy this
		/// interface.
		/// </summary>
		void Initialzie();
	}
}

namespace Utage
{
	/// <summary>
	/// iTweenの種別
	/// </summary>
	public enum iTweenType
	{
		#region public types
		/// <summary>
		/// The twenty tween kinds take values 0 to 19, Stop is 20 and Max is 21. Adding a kind
		/// before Stop shifts both.
		/// </summary>
		ColorFrom,
		ColorTo,
		MoveAdd,
		MoveBy,
		MoveFrom,
		MoveTo,
		PunchPosition,
		PunchRotation,
		PunchScale,
		RotateAdd,
		RotateBy,
		RotateFrom,
		RotateTo,
		ScaleAdd,
		ScaleBy,
		ScaleFrom,
		ScaleTo,
		ShakePosition,
		ShakeRotation,
		ShakeScale,

		//このコンポーネント独自
		Stop,

		//共通
		Max,
		#endregion

	}
}
