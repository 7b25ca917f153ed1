using UnityEngine;


[System.Serializable]
public class WeaponUpgrade 
{
	/// <summary>
	/// None is 0, so an id that was never set reads as None.
	/// </summary>
	public enum ID
	{
		None = 0,
		Upgrade1,
		Upgrade2,
		Upgrade3,
	}

	public ID id;

    [SerializeField]
    private int cost;

    public int Cost { get { return cost; } }
	
	public Weapon.Values values;

}
