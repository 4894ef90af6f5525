// NONE comes first so a new GameLogic's State differs from GAME_INIT, which SetState would
// otherwise ignore as unchanged.
public enum GameState
{
    NONE,
    GAME_INIT,
    PRE_JUMP_BALL,
    JUMP_BALL_TOSS,
    JUMP_BALL_IN_AIR,
    BALL_IN_PLAY_NOT_TOUCHED,
    BALL_IN_PLAY,
    BALL_THROUGH_BASKET,
    OVERTIME
}
