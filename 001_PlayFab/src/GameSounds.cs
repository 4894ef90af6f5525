// Plays the game's sound effects by name. There is no audio output here, so a sound played is
// only remembered and logged.
public class GameSounds
{
    private static GameSounds _instance;
    public static GameSounds Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameSounds();
            }
            return _instance;
        }
    }

    public string LastSound { get; private set; }

    public void Play(string soundName)
    {
        LastSound = soundName;
        UnityEngine.Debug.Log("sound: " + soundName);
    }
}
