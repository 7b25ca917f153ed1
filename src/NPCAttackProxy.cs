/*
 * Holds a copy of the eleven firing, damage and ammo settings of an NPCAttack component.
 * CopyComponentValuesIntoProxy reads every field from a component, and
 * PasteProxyValuesIntoComponent writes the same fields back onto one. The typed Equals compares
 * the eleven fields. Both copy methods cast their argument to NPCAttack, so any other component
 * type throws InvalidCastException, and both return the component they were given.
 */
using UnityEngine;

public class NPCAttackProxy : ComponentProxy
{
	public float range = 100f;
	public float inaccuracy = .5f;
	public float fireRate = .097f;
	public int burstShots;
	public int randomShots;

	public float force = 20f;
	public float damage = 10f;
	public int bulletsPerClip = 50;
	public int ammo = 150;
	public float reloadTime = 1.75f;
	public float flashTime = .02f;

	public override Component CopyComponentValuesIntoProxy( Component c )
	{
		NPCAttack npcAttack = ( NPCAttack )c;
		range = npcAttack.range;
		inaccuracy = npcAttack.inaccuracy;
		fireRate = npcAttack.fireRate;
		burstShots = npcAttack.burstShots;
		randomShots = npcAttack.randomShots;
		force = npcAttack.force;
		damage = npcAttack.damage;
		bulletsPerClip = npcAttack.bulletsPerClip;
		ammo = npcAttack.ammo;
		reloadTime = npcAttack.reloadTime;
		flashTime = npcAttack.flashTime;
		return npcAttack;
	}

	public override Component PasteProxyValuesIntoComponent( Component c )
	{
		NPCAttack npcAttack = ( NPCAttack )c;
		npcAttack.range = range;
		npcAttack.inaccuracy = inaccuracy;
		npcAttack.fireRate = fireRate;
		npcAttack.burstShots = burstShots;
		npcAttack.randomShots = randomShots;
		
		npcAttack.force = force;
		npcAttack.damage = damage;
		npcAttack.bulletsPerClip = bulletsPerClip;
		npcAttack.ammo = ammo;
		npcAttack.reloadTime = reloadTime;
		npcAttack.flashTime = flashTime;
		return npcAttack;
	}

	public bool Equals( NPCAttackProxy other )
	{
		if ( other == null )
			return false;

		// Floats are compared exactly, so values that differ only by rounding count as different.
		// float.Equals also treats two NaN values as equal.
		return range.Equals( other.range ) && inaccuracy.Equals( other.inaccuracy ) && fireRate.Equals( other.fireRate )
				&& burstShots.Equals( other.burstShots ) && randomShots.Equals( other.randomShots ) && force.Equals( other.force ) && damage.Equals( other.damage )
				&& bulletsPerClip.Equals( other.bulletsPerClip ) && ammo.Equals( other.ammo ) && reloadTime.Equals( other.reloadTime )
				&& flashTime.Equals( other.flashTime );
	}

	/// <summary>
	/// A null argument or any object that is not an NPCAttackProxy becomes null through the `as`
	/// cast, so this returns false.
	/// </summary>
	public override bool Equals( object obj )
	{
		return Equals( obj as NPCAttackProxy );
	}
}
