/*
 * Asset describing one weapon: its id, cost, Weapon reference and upgrade list. GetValues sums
 * onto a base set of values the upgrades whose attachment is currently enabled in the given
 * attachment manager.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "NewWeaponStas", menuName = "Custom/Weapon Stats")]
public class WeaponStats : ScriptableObject 
{
    [SerializeField]
    private WeaponID _id;

    [SerializeField]
    private int cost;
    
    [SerializeField]
    private Weapon _weapon;

    [SerializeField, HideInInspector]
    private WeaponUpgrade [] upgrade;

    public int WeaponCost { get { return cost; } }

    public WeaponID id 
	{
		get { return _id; }
	}

	public Weapon weapon 
	{
		get { return _weapon; }
	}

    public WeaponUpgrade[] Upgrade { get { return upgrade; } }

    /// <summary>
    /// Linear search that returns the first upgrade with the given id, or null when none matches.
    /// </summary>
    public WeaponUpgrade GetUpgrade (WeaponUpgrade.ID id)
    {
        for (int i = 0; i < upgrade.Length; i++)
        {
            if (upgrade[i].id == id)
            {
                return upgrade[i];
            }
        }

        return null;
    }

    public Weapon.Values GetValues(Weapon.Values values, WeaponAttachmentManager attachManager)
    {
        WeaponAttachment attach = null;
        for (int i = 0; i < upgrade.Length; i++)
        {
            // An upgrade counts only when the manager reports an enabled attachment for its id;
            // otherwise it adds nothing.
            attach = attachManager.GetFirstEnable(upgrade[i].id);
            if (attach == null)
            {
                continue;
            }

            values += upgrade[i].values;
            // For a scope, fov is taken from that upgrade alone instead of the summed value; any
            // other attachment type keeps the fov produced by the addition above.
            values.fov = attach.type == WeaponAttachType.Scope ? upgrade[i].values.fov : values.fov;
        }


        return values;
    }
}
