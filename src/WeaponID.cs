/// <summary>
/// Identifies a weapon. 0 is no weapon; PauseManager leaves weapons with id 0 out of the carousel.
/// The names are also the PlayerPrefs keys of ammo stored for each weapon.
/// </summary>
public enum WeaponID
{
    None = 0,
    Bow,
    Crossbow,
    FireBow,
    IceBow,
    PlasmaBow,
    SimpleCrossbow,
}
