using UnityEngine;

/// <summary>
/// Spins around world Y at 100 degrees per second, keeping the X and Z angles from Start.
/// </summary>
public class Rotate : MonoBehaviour
{
	Vector3 rot;
	// Use this for initialization
	void Start()
	{
		rot = transform.eulerAngles;
	}

	// Update is called once per frame
	void Update()
	{
		rot.y += Time.deltaTime * 100;
		transform.eulerAngles = rot;
	}
}
