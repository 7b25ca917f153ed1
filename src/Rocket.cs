/*
 * On its first collision a rocket spawns the detonator and a scorch mark at the first contact
 * point, with their up axis along the contact normal, then destroys itself.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
	public GameObject detonator;
	public GameObject scorchMark;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	private void FixedUpdate()
	{
	}

	private void OnCollisionEnter(Collision other)
	{
		ContactPoint contact = other.contacts[0];
		Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
		
		Vector3 pos = contact.point;
		Instantiate(detonator, pos, rot);
		scorchMark = Instantiate(scorchMark, pos, rot);
		Destroy(this.gameObject);
	}
}
