/*
 * Debug IMGUI overlay for starting a battle replay. A toggle button at the top right opens a
 * draggable window listing the files in BattleLogData.LogPath. After a file is picked, the start
 * button reads it as UTF-8 JSON. If parsing yields data, it switches GameDataManager into replay
 * mode with the log's battle mode, resets GameManager, sets both players' turns and loads
 * BattleSetup. The list is rebuilt when the window opens and when the refresh button is pressed,
 * and each rebuild clears the selection.
 */
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Battle;
using Battle.Network;
using General;
using Alralin.Modules.Managers;

internal class BattleDebugReplayMode : MonoBehaviour
{
    // 表示フラグ.
    private bool m_displayFlag = false;

    // ウィンドウ座標/サイズ.
    private Rect m_windowRect = new Rect(20, 30, 250, 400);
    
    // リプレイデータリスト
    private List<FileInfo> m_replayData = new List<FileInfo>();
    
    // 選択中のリプレイデータ
    private FileInfo m_pickFile = null;
    
    // スクロール座標
    private Vector2 m_scrollPos = new Vector2(0, 0);
    
    // buttonの位置
    private Rect m_buttonRect = new Rect(0,5,130,20);
    
    void Awake()
    {
        // Anchors the button and window 5 px from the right edge using the screen width at Awake;
        // for a width of 1280 the button x is 1145 and the window x is 1025.
        m_buttonRect.x = Screen.width - m_buttonRect.width - 5;
        m_windowRect.x = Screen.width - m_windowRect.width - 5;
    }

    /// <summary>
    /// GUI描画処理
    /// </summary>
    void OnGUI()
    {
        // OnGUI runs several times per frame, but Button returns true only for the click event, so
        // the flag flips once per click.
        if( GUI.Button( m_buttonRect, "REPLAY MODE" ) )
        {
            m_displayFlag = !m_displayFlag;
            if( m_displayFlag )
            {
                updateReplayData();
            }
        }
        
        UpdateDisplay();
    }

    /// <summary>
    /// 表示処理
    /// </summary>
    void UpdateDisplay()
    {
        if( m_displayFlag == false )
        {
            return;
        }

        // The returned rect is stored so the window keeps its position after a drag.
        m_windowRect = GUILayout.Window( 0, m_windowRect, WindowFunc, "REPLAY MODE" );
    }

    /// <summary>
    /// ウィンドウ処理
    /// </summary>
    void WindowFunc( int windowID )
    {
        GUILayout.Label( "選択中のリプレイ" );

        if( m_pickFile != null )
        {
            GUILayout.Label( m_pickFile.Name );
            
        }
        else
        {
            GUILayout.Label( "----" );
        }
        
        if ( GUILayout.Button ( "リプレイ開始", GUILayout.Width ( 150 ) ) )
        {
            StartReplay();
        }
        
        GUILayout.Space( 5 );
        if ( GUILayout.Button ( "リプレイデータの更新", GUILayout.Width ( 150 ) ) )
        {
            updateReplayData();
        }

        m_scrollPos = GUILayout.BeginScrollView( m_scrollPos );

        foreach( var data in m_replayData )
        {
            if( GUILayout.Button( data.Name ) )
            {
                m_pickFile = data;
            }
        }

        GUILayout.EndScrollView();

        GUILayout.FlexibleSpace();
        
        // Called last so the buttons above get their input before the window takes the drag.
        GUI.DragWindow();
    }

    private void updateReplayData()
    {
        // Clears the selection on every refresh. If the directory does not exist, the list stays
        // empty.
        m_replayData.Clear();
        m_pickFile = null;

        if( !Directory.Exists( BattleLogData.LogPath ) )
        {
            return;
        }

        DirectoryInfo di = new DirectoryInfo( BattleLogData.LogPath );
        // Lists the files directly in the directory with no filter; subdirectories are not
        // searched.
        FileInfo[] fis = di.GetFiles();

        foreach( var fi in fis )
        {
            m_replayData.Add( fi );
        }
    }

    private void StartReplay()
    {
        if( m_pickFile == null )
        {
            return;
        }

        string data = string.Empty;

        using( StreamReader reader = new StreamReader( m_pickFile.OpenRead(), Encoding.UTF8 ) )
        {
            data = reader.ReadToEnd();
            var logData = BattleLogData.JsonToData( data );
            // When the parse returns null, nothing else happens and the current scene stays.
            if( logData != null )
            {
                SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.BattlePlayerMode = BattleData.eBattlePlayerMode.REPLAY;
                SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = (GameDataManager.eBattleMode)logData.InitParam.Mode;
                // ゲームマネージャをクリアにする
                GameManager.Instance.Cleanup();
                GameManager.Instance.MageNetwork = false;

                SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.ReplayData = logData;
                
                // Requires a SinglePlayDummyDataController in the loaded scenes, because its
                // methods are called right away.
                var controller = FindObjectOfType<SinglePlayDummyDataController>();
                
                // キャラクター情報準備
                controller.InitializeSelf();
                controller.InitializeOpponent();

                // 先攻後攻を設定
                var self_turn     = ( Turn )logData.InitParam.MyTurn;
                // The opponent always gets the other turn, so a log with MyTurn First gives the
                // opponent Second.
                var opponent_turn = ( self_turn == Turn.First ) ? Turn.Second : Turn.First; // 逆をセット

                // 自分
                var userDataSelf  = BattleUserDataController.Instance.UserDataSelf;
                var initSelf      = userDataSelf.Param;
                // Only the turn of the existing Param is replaced before Initialize is called
                // again.
                initSelf.turn     = self_turn;
                userDataSelf.Initialize( initSelf );

                // 相手
                var userDataOpponent  = BattleUserDataController.Instance.UserDataOpponent;
                var initOpponent      = userDataOpponent.Param;
                initOpponent.turn     = opponent_turn;
                userDataOpponent.Initialize( initOpponent );

                // バトルへ
                SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene( "BattleSetup", false );
            }
        }
    }
}
