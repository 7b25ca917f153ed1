/// <summary>
/// Captures an EnemyWeapon's "properties" value by field name through GetFieldValue, adjusts it,
/// and writes it back with SetFieldValue when pasting; proxies compare equal when their captured
/// properties are equal.
/// </summary>
public class EnemyWeaponProxy : ComponentProxy 
{
    public BaseEnemyWeapon.Properties properties;

    public EnemyWeaponProxy() { }

    public override UnityEngine.Component CopyComponentValuesIntoProxy(UnityEngine.Component c)
    {
        EnemyWeapon enemyWeapon = (EnemyWeapon)c;

        this.properties = (BaseEnemyWeapon.Properties)GetFieldValue(enemyWeapon, "properties");

        // Each capture replaces the component's own inaccuracy with -0.9 to 0.9, before any sniper
        // override.
        this.properties.inaccuracy = new FloatRange(-0.9f, 0.9f);

        // Objects whose name contains "BlockNPC-Sniper" get fixed stats instead, such as range 160
        // and no burst or random shots.
        if (c.gameObject.name.Contains("BlockNPC-Sniper")) 
        {
            this.properties.damage = 10f;
            this.properties.fireRate = 3f;
            this.properties.burstShots = 0;
            this.properties.randomShots = 0;
            this.properties.range = 160f;
        }

        return enemyWeapon;
    }

    public override UnityEngine.Component PasteProxyValuesIntoComponent(UnityEngine.Component c)
    {
        EnemyWeapon enemyWeapon = (EnemyWeapon)c;

        SetFieldValue(enemyWeapon, "properties", properties);
  
        return enemyWeapon;
    }

    public bool Equals(EnemyWeaponProxy other)
    {
        // A null argument, or a non-EnemyWeaponProxy passed on by Equals(object), returns false
        // here.
        if (other == null) { return false; }

        return this.properties.Equals(other.properties);
    }

    public override bool Equals(object obj) 
    {
        // objects of proxy class get Equals(proxy, proxy)
        return this.Equals(obj as EnemyWeaponProxy);
    }

}
