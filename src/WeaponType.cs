/// <summary>
/// Weapon families; pistols and revolvers play the short camera reload.
/// </summary>
public enum WeaponType
{
    Pistols,
    Revolvers,
}
