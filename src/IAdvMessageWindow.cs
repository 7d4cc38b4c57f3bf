using UnityEngine;
using UnityEngine.UI;
using Utage;

/// <summary>
/// メッセージウィンドウのインターフェース
/// </summary>
public interface IAdvMessageWindow
{
	/// <summary>
	/// メッセージウィンドウがアタッチされたゲームオブジェクト
	/// </summary>
	GameObject gameObject { get; }
	/// <summary>
	/// 初期化時に呼ばれます
	/// </summary>
	/// <param name="windowManager">このメッセージウィンドウを持つWindowManager</param>
	void OnInit(AdvMessageWindowManager windowManager);

	/// <summary>
	/// WindowManagerのResetコール時に呼ばれます
	/// </summary>
	void OnReset();

	/// <summary>
	/// 現在のメッセージウィンドウが切り替えられたときに呼ばれます
	/// </summary>
	/// <param name="isCurrent">現在のウィンドウか</param>
	void OnChangeCurrent(bool isCurrent);

	/// <summary>
	/// メッセージウィンドウの表示、非表示が切り替わったとき
	/// </summary>
	/// <param name="isActive">表示中か</param>
	void OnChangeActive(bool isActive);

	/// <summary>
	/// テキスト情報が更新されたとき
	/// </summary>
	/// <param name="window">更新したウィンドウ</param>
	void OnTextChanged(AdvMessageWindow window);
}
