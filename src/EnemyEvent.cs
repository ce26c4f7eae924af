/// <summary>
/// Codes an enemy reports to GameController.OnUnitEvent.
/// </summary>
public enum EnemyEvent
{
	KILL = 1,
	REACH = 2,
	SPAWN = 3
}
