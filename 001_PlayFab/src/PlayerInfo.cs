using UnityEngine;

/// <summary>
/// A character's stats: a level of 0 to 10 for each attribute, the limits boosters may raise
/// Jump, Shoot and Speed to, shot accuracy by distance and the head collider. Stored as XML in
/// Resources/SavedDefinitions/{name}.info and in the owned-player list.
/// </summary>
[System.Serializable]
public class PlayerInfo
{
    public string PlayerName;

    public int Speed = 5;
    public int Jump = 5;
    public int Shoot = 5;
    public int Special = 5;
    public int Range = 5;
    public int Height = 5;
    public int Clutch = 5;
    public int ThinkSpeed = 5;
    public int Pushiness = 5;
    public int Dunkiness = 5;

    public int SpeedLimit = 10;
    public int JumpLimit = 10;
    public int ShootLimit = 10;

    /// <summary>
    /// Auto-aim odds are scaled by these for short, mid and long shots.
    /// </summary>
    public float ShotShortMultiplier = 1f;
    public float ShotMidMultiplier = 0.8f;
    public float ShotLongMultiplier = 0.6f;

    public Vector2 HeadPos = new Vector2(0f, 0f);
    public Vector2 HeadColliderPos = new Vector2(0f, 2f);
    public float HeadColliderRadius = 14f;

    /// <summary>
    /// For name "Bob", gives "SavedDefinitions/Bob.info".
    /// </summary>
    public static string Filename(string playerName)
    {
        return string.Format("SavedDefinitions/{0}.info", playerName);
    }

    // Value ranges shared by all players; the level picks a point between min and max.
    public CharacterAttribute GetSpeedAttribute() { return MakeAttribute(Speed, 3000f, 9000f); }
    public CharacterAttribute GetJumpAttribute() { return MakeAttribute(Jump, 250f, 450f); }
    public CharacterAttribute GetShootAttribute() { return MakeAttribute(Shoot, 0.3f, 0.9f); }
    public CharacterAttribute GetSpecialAttribute() { return MakeAttribute(Special, 0f, 1f); }
    public CharacterAttribute GetRangeAttribute() { return MakeAttribute(Range, 300f, 500f); }
    public CharacterAttribute GetHeightAttribute() { return MakeAttribute(Height, 0.8f, 1.25f); }
    public CharacterAttribute GetClutchAttribute() { return MakeAttribute(Clutch, 0.05f, 0.5f); }
    // Seconds taken off the computer's 0.4 s thinking delay.
    public CharacterAttribute GetThinkSpeedAttribute() { return MakeAttribute(ThinkSpeed, 0f, 0.3f); }
    public CharacterAttribute GetPushinessAttribute() { return MakeAttribute(Pushiness, 0f, 1f); }
    public CharacterAttribute GetDunkinessAttribute() { return MakeAttribute(Dunkiness, 0f, 1f); }

    /// <summary>
    /// The attribute a booster raises; null for any other effect.
    /// </summary>
    public CharacterAttribute GetAttribute(BurnCardEffect boostEffect)
    {
        switch (boostEffect)
        {
            case BurnCardEffect.JUMP_BOOST:
                return GetJumpAttribute();
            case BurnCardEffect.SHOOT_BOOST:
                return GetShootAttribute();
            case BurnCardEffect.SPEED_BOOST:
                return GetSpeedAttribute();
        }
        return null;
    }

    public string SerializeToString()
    {
        return IOUtil.SerializeToString(this);
    }

    /// <summary>
    /// Reads the XML that SerializeToString writes; null when it does not parse.
    /// </summary>
    public static PlayerInfo DeserializeFromString(string xml)
    {
        return IOUtil.DeserializeFromString<PlayerInfo>(xml);
    }

    static CharacterAttribute MakeAttribute(int level, float min, float max)
    {
        return new CharacterAttribute { MinValue = min, MaxValue = max, Level = level };
    }
}
