/*
 * Copies the five settings held by a RigidbodyProxy onto a Rigidbody, and tests whether two
 * rigidbodies agree on those same five settings.
 */
using UnityEngine;

[System.Serializable]
public static class RigidbodyExtension
{
	public static void Set(this Rigidbody rigidbody, RigidbodyProxy proxy)
	{
		rigidbody.mass = proxy.mass;
		rigidbody.drag = proxy.drag;
		rigidbody.angularDrag = proxy.angularDrag;
		rigidbody.useGravity = proxy.gravity;
		rigidbody.isKinematic = proxy.isKinematic;
	}
	
	public static bool Matches(this Rigidbody subject, Rigidbody target)
	{
		// A null target never matches. The floats are compared exactly, so any rounding difference
		// counts as a mismatch.
		if (target == null)
		{
			return false;
		}
		
		return subject.mass == target.mass &&
			   subject.drag == target.drag &&
			   subject.angularDrag == target.angularDrag &&
			   subject.useGravity == target.useGravity &&
			   subject.isKinematic == target.isKinematic;
	}
}
