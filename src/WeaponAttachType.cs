/// <summary>
/// Kinds of weapon attachment; a Scope sets the weapon's fov to its upgrade's fov, any other
/// (None: a barrel, a grip) leaves it.
/// </summary>
public enum WeaponAttachType
{
    None,
    Scope,
}
