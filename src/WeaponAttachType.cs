/// <summary>
/// Kinds of weapon attachment; a Scope sets the weapon's fov to its upgrade's fov.
/// </summary>
public enum WeaponAttachType
{
    Scope,
}
