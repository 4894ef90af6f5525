/// <summary>
/// Burn card powers and attribute boosters. 0 is "no card". The names are resource names
/// (BurnCards/BurnCard_{name}, BurnCardEffects/{name}), so renaming one needs matching assets.
/// </summary>
public enum BurnCardEffect
{
    NONE = 0,
    // Second spelling used by the burn card panel. Declared after NONE so 0 still prints "NONE".
    None = NONE,
    HOT_SHOT,
    GROW_BIG,
    SHRINK_OPPONENT,
    BRICK_LAYER,
    HIGH_FLYER,
    LIGHTNING,
    SLOW_OPPONENT,
    SUPER_SPEED,
    JUMP_BOOST,
    SHOOT_BOOST,
    SPEED_BOOST
}
