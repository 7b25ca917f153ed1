/// <summary>
/// The weapon enemies carry; its settings are the inherited properties.
/// </summary>
public class EnemyWeapon : BaseEnemyWeapon
{
}
