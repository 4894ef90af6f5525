/// <summary>
/// Head expressions. Each name is also a texture name: Resources/{PlayerName}/Head{Expression}.
/// </summary>
public enum FacialExpressions
{
    Neutral,
    Smile,
    Grin,
    BigSmile,
    Laugh,
    Shocked,
    Unhappy,
    Upset
}
