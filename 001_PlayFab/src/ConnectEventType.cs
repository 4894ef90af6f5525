public enum ConnectEventType
{
    CONNECTED,
    ROOM_JOINED,
    OPPONENT_JOINED,
    OPPONENT_LEFT,
    CHAT_MESSAGE
}
