/// <summary>
/// The limbs a character attacks with; values index PlayerCharacterController's limb table.
/// </summary>
public enum eAttackLimb
{
    Hand_L,
    Hand_R,
    Foot_L,
    Foot_R
}
