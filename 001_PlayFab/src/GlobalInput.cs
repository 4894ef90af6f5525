using UnityEngine;

// Keyboard controls of the local players. Player 1: arrows or A/D to run, Up, W or Space to jump,
// Down or S to push. Player 2: J/L to run, I to jump, K to push.
public static class GlobalInput
{
    public static bool GetLeft(int playerId)
    {
        return playerId == 2 ? Input.GetKey(KeyCode.J) : Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A);
    }

    public static bool GetRight(int playerId)
    {
        return playerId == 2 ? Input.GetKey(KeyCode.L) : Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D);
    }

    // Held, so a release and a second press in the air can be told apart (the dunk).
    public static bool GetJump(int playerId)
    {
        return playerId == 2 ? Input.GetKey(KeyCode.I) : Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Space);
    }

    // One push per key press.
    public static bool GetPush(int playerId)
    {
        return playerId == 2 ? Input.GetKeyDown(KeyCode.K) : Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S);
    }

    public static bool GetAnyButton()
    {
        return Input.anyKeyDown;
    }
}
