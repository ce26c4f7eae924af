/// <summary>
/// Codes for GameController.OnPlayerEvent.
/// </summary>
public enum PlayerEvent
{
	DEATH = 1,
	LEVELUP = 2
}
