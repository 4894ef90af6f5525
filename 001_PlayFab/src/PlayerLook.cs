using UnityEngine;

/// <summary>
/// A character's face parts and eye settings, stored as XML in
/// Resources/SavedDefinitions/{name}.look. Each part is placed on the "Head" bone.
/// </summary>
[System.Serializable]
public class PlayerLook
{
    public PlayerBoneSprite Head = new PlayerBoneSprite();
    public PlayerBoneSprite Eyes = new PlayerBoneSprite();
    public PlayerBoneSprite Eyeballs = new PlayerBoneSprite();
    public PlayerBoneSprite Mouth = new PlayerBoneSprite();
    public PlayerBoneSprite LeftEyebrow = new PlayerBoneSprite();
    public PlayerBoneSprite RightEyebrow = new PlayerBoneSprite();

    public Color EyeColor = Color.white;
    /// <summary>
    /// How far the eyeballs move from the eye centre toward what they look at.
    /// </summary>
    public float EyeballRadius = 1f;

    /// <summary>
    /// For name "Bob", gives "SavedDefinitions/Bob.look".
    /// </summary>
    public static string Filename(string playerName)
    {
        return string.Format("SavedDefinitions/{0}.look", playerName);
    }

    /// <summary>
    /// A deep copy without the sprite renderers; missing parts stay null.
    /// </summary>
    public PlayerLook Copy()
    {
        return new PlayerLook
        {
            Head = CopyPart(Head),
            Eyes = CopyPart(Eyes),
            Eyeballs = CopyPart(Eyeballs),
            Mouth = CopyPart(Mouth),
            LeftEyebrow = CopyPart(LeftEyebrow),
            RightEyebrow = CopyPart(RightEyebrow),
            EyeColor = EyeColor,
            EyeballRadius = EyeballRadius
        };
    }

    static PlayerBoneSprite CopyPart(PlayerBoneSprite part)
    {
        return part != null ? part.Copy() : null;
    }
}
