/*
 * The game's current state. Also holds the GameState enum.
 */
public class GameManager : SingletonMonoBehaviour<GameManager>
{
    public GameState CurrentGameState;
}

public enum GameState
{
    Menu,
    Characters
}
