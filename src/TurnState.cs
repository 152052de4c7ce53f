/// <summary>
/// The states of a Turn; a new turn is Waiting.
/// </summary>
public enum TurnState
{
    Waiting,
    Playing
}
