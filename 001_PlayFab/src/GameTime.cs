using UnityEngine;

// The match clock, in seconds. It counts down only while the ball is in play: BallInPlayEvent
// starts and stops it, and Start() cannot run it while the ball is dead. Unity also sends Start()
// as the start message when the scene loads; the ball is not in play then, so the clock stays
// stopped until the jump-ball toss. At zero it stops and raises GameClockExpiredEvent.
public class GameTime : MonoBehaviour
{
    public static GameTime Instance { get; private set; }

    public double TotalSecondsLeft { get; private set; }
    public bool IsRunning { get; private set; }

    private bool isBallInPlay;

    void Awake()
    {
        Instance = this;
        GameEvents.Instance.AddListener<BallInPlayEvent>(OnBallInPlay);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        GameEvents.Instance.RemoveListener<BallInPlayEvent>(OnBallInPlay);
    }

    // A new period: full time on the clock, stopped.
    public void Init(int periodSeconds)
    {
        TotalSecondsLeft = periodSeconds;
        IsRunning = false;
    }

    public void Start()
    {
        IsRunning = isBallInPlay && TotalSecondsLeft > 0;
    }

    public void Stop()
    {
        IsRunning = false;
    }

    private void OnBallInPlay(BallInPlayEvent e)
    {
        isBallInPlay = e.IsInPlay;
        if (isBallInPlay)
        {
            Start();
        }
        else
        {
            Stop();
        }
    }

    void Update()
    {
        if (IsRunning)
        {
            TotalSecondsLeft -= Time.deltaTime;
            if (TotalSecondsLeft <= 0)
            {
                TotalSecondsLeft = 0;
                IsRunning = false;
                GameEvents.Instance.Raise(new GameClockExpiredEvent());
            }
        }
    }
}
