// What the ball last touched.
public enum BounceLocation
{
    NONE,
    HOME_PLAYER,
    AWAY_PLAYER,
    BACKBOARD,
    RIM,
    FLOOR
}
