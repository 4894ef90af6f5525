using UnityEngine;

public class BasketMadeEvent : GameEvent
{
    // The hoop the ball went through: GameLogic.HOMEBASKET or AWAYBASKET.
    public int Basket;
}

public class ShotTakenEvent : GameEvent
{
    public Player Shooter;
}

public class BallBouncedEvent : GameEvent
{
    public Collider2D CollidedWith;
}

public class BallInPlayEvent : GameEvent
{
    public bool IsInPlay;
}

public class GameStateChangedEvent : GameEvent
{
    public GameState PrevState;
    public GameState NewState;
}

public class GameClockExpiredEvent : GameEvent
{
}

// Raised on the first floor bounce after the clock expired.
public class PeriodFullyOverEvent : GameEvent
{
}

public class GotPushedEvent : GameEvent
{
}

public class BurnCardFilledEvent : GameEvent
{
    public BurnCard Card;
}

public class BurnCardBeginActivateEvent : GameEvent
{
    public BurnCardComponent CardComponent;
}

public class BurnCardActivatedEvent : GameEvent
{
    public BurnCardComponent CardComponent;
}

public class BurnCardDeactivatedEvent : GameEvent
{
    public BurnCardComponent CardComponent;
}

public class PlayerLoggedInEvent : GameEvent
{
    public string Username;
    public string Password;
}

public class PlayerNotLoggedInEvent : GameEvent
{
}

public class PlayerInfoSavedEvent : GameEvent
{
}

public class PlayerCoinsUpdatedEvent : GameEvent
{
    public int Coins;
}

public class MultiplayerConnectEvent : GameEvent
{
    public ConnectEventType EventType;
    // Status line appended to the lobby log.
    public string EventDesc;
}
