/*
 * Holds the constants and enums shared by room battles. These cover the ping and pong intervals,
 * the room id length, the scene name and the player-side object names. They also hold the dialog
 * titles and texts for room creation and entry errors, leaving a room, battle requests, matching
 * and unstable connections. RoomMessageType names the room events, and RoomPlayerSide tells host
 * from guest.
 */
namespace RoomBattle
{
    public static class RoomBattleDefine
    {
        public const float TIME_PING_INTERVAL = 15f;
        public const float TIME_PONG_INTERVAL = 10f;
        public const int ROOM_ID_LENGTH = 6;
        public const string SCENE_NAME_ROOM_BATTLE = "RoomBattle";
        public const float ROOM_MESSAGE_LIFE_TIME = 2f;
        public const string ROOM_PLAYER_NAME_MYSIDE = "MySide";
        public const string ROOM_PLAYER_NAME_OPPONENT = "Opponent";

        public const string TITLE_CREATE_ROOM_ERROR = "エラー";
        public const string MSG_CREATE_ROOM_ERROR_ROOM_ID = "ルームID作成時にエラーが発生しました。\nしばらくしてもう一度お試しください。";
        public const string TITLE_ENTER_ROOM_ERROR = "エラー";
        public const string MSG_ENTER_ROOM_ERROR_CAPACITY_OVER = "他のプレイヤーが入室しています。\nルームに入室できるゲストは1人だけです。";
        public const string MSG_ENTER_ROOM_ERROR_NOT_FOUND = "入力されたルームIDのルームを\n見つけることができませんでした。\nルームIDが間違っていたか、\n入室できないルームの場合があります。";
        /// <summary>
        /// サーバーから流れてくる、ルームが見つからないメッセージ
        /// </summary>
        public const string SERVER_ERROR_MESSAGE_ROOM_NOT_FOUND = "invalidRoomId";

        public const string TITLE_INPUT_ENTER_ROOM_ID = "ルームIDの入力";
        public const string MSG_INPUT_ENTER_ROOM_ID = "参加したいルームIDを入力してください。";
        public const string TITLE_LEAVE_ROOM_HOST_SIDE = "";
        public const string MSG_LEAVE_ROOM_HOST_SIDE = "ホストが退室してしまうと、\nゲストがルームに入室できなくなります。\n退室しますか？";
        public const string TITLE_LEAVE_ROOM_GUEST_SIDE = "";
        public const string MSG_LEAVE_ROOM_GUEST_SIDE = "このルームを退室しますか？";
        public const string TITLE_OPPONENT_LEAVE_ROOM_HOST_SIDE = "";
        /// <summary>
        /// The text starts mid-sentence with an honorific, so it reads correctly only once a player
        /// name is placed in front of it.
        /// </summary>
        public const string MSG_OPPONENT_LEAVE_ROOM_HOST_SIDE = "さんが\n退室しました。";
        public const string TITLE_OPPONENT_LEAVE_ROOM_GUEST_SIDE = "";
        public const string MSG_OPPONENT_LEAVE_ROOM_GUEST_SIDE = "ホストがルームを破棄しました。\n\n退室してください。";

        /// <summary>
        /// Like the opponent-left text, this and the next message start with an honorific and need
        /// a player name put in front.
        /// </summary>
        public const string MSG_SEND_BATTLE_REQUEST = "さんに、\n対戦を申し込みました。";
        public const string MSG_RECIEVE_BATTLE_REQUEST = "さんから、\n対戦の申し込みを受けました。";
        public const string MSG_MATCHING_SUCCESS = "マッチングが完了しました。\nデッキ選択をおこないます。";

        public const string MSG_DISCONNECT_ROOM_HOST_SIDE = "ゲストの通信が不安定なようです。";
        public const string MSG_DISCONNECT_ROOM_GUEST_SIDE = "ホストの通信が不安定なようです。\n\n退室してください。";
    }

    /// <summary>
    /// None is the zero value, so a field of this type that was never assigned reads as None.
    /// </summary>
    public enum RoomMessageType
    {
        None,
        Entry,
        RecieveEntry,
        SendBattleRequest,
        RecieveBattleRequest,
        Leave,
    }

    /// <summary>
    /// None is the zero value, so an unassigned side defaults to it rather than to Host or Guest.
    /// </summary>
    public enum RoomPlayerSide
    {
        None,//(仮)
        Host,
        Guest,
    }
}
