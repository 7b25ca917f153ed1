/*
 * Serializable snapshot of a Rigidbody's mass, drag, angular drag, gravity and kinematic flag. It
 * is built from raw values, from a live body or from defaults, and it copies these values into or
 * out of a component through the ComponentProxy overrides. Equality compares all five fields by
 * value.
 */
using UnityEngine;

[System.Serializable]
public class RigidbodyProxy : ComponentProxy
{
	public float mass;
	public float drag;
	public float angularDrag;
	public bool gravity;
	public bool isKinematic;

	public RigidbodyProxy(float mass, float drag, float angularDrag, bool gravity, bool isKinematic)
	{
		this.mass = mass;
		this.drag = drag;
		this.angularDrag = angularDrag;
		this.gravity = gravity;
		this.isKinematic = isKinematic;
	}

	public RigidbodyProxy(Rigidbody rigidbody)
	: this(
		rigidbody.mass,
		rigidbody.drag,
		rigidbody.angularDrag,
		rigidbody.useGravity,
		rigidbody.isKinematic)
	{
	}

	/// <summary>
	/// Defaults: mass 1, no drag, angular drag 0.05, gravity on, not kinematic.
	/// </summary>
	public RigidbodyProxy() : this(1f, 0f, 0.05f, true, false)
	{
	}

	public override Component CopyComponentValuesIntoProxy(Component c)
	{
		// The cast throws if the component is not a Rigidbody; the same component is returned.
		Rigidbody rigidbody = (Rigidbody)c;
		mass = rigidbody.mass;
		drag = rigidbody.drag;
		angularDrag = rigidbody.angularDrag;
		gravity = rigidbody.useGravity;
		isKinematic = rigidbody.isKinematic;
		return rigidbody;
	}

	public override Component PasteProxyValuesIntoComponent(Component c)
	{
		Rigidbody rigidbody = (Rigidbody)c;
		rigidbody.mass = mass;
		rigidbody.drag = drag;
		rigidbody.angularDrag = angularDrag;
		rigidbody.useGravity = gravity;
		rigidbody.isKinematic = isKinematic;
		return rigidbody;
	}

	public override string ToString()
	{
		return $"[RigidbodyProxy] Mass: {mass}, Drag: {drag}, angularDrag: {angularDrag}, gravity: {gravity}, isKinematic: {isKinematic}";
	}

	public bool Equals(RigidbodyProxy rbp)
	{
		if (rbp == null)
		{
			return false;
		}
		return mass == rbp.mass &&
			drag == rbp.drag &&
			angularDrag == rbp.angularDrag &&
			gravity == rbp.gravity &&
			isKinematic == rbp.isKinematic;
	}
	
	public override bool Equals(object obj)
	=> Equals(obj as RigidbodyProxy);

	/// <summary>
	/// Only the three floats feed the hash; proxies that differ only in their flags share a hash,
	/// which Equals still tells apart.
	/// </summary>
	public override int GetHashCode() =>
	mass.GetHashCode() ^ drag.GetHashCode() ^ angularDrag.GetHashCode();
	
}
