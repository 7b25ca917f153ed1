/// <summary>
/// An ordinary enemy. EnemyManager counts the enabled ones under it as the enemies still alive.
/// </summary>
public class Enemy : BaseEnemy
{
}
