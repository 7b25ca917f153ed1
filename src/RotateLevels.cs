/*
 * Turns the object each frame by rotationSpeed degrees per second about the axes of the chosen
 * space.
 */
using UnityEngine;

public class RotateLevels : MonoBehaviour
{
	public Vector3 rotationSpeed;
    public Space space;

	void Update() 
	{
		transform.Rotate(rotationSpeed * Time.deltaTime, space);
	}
}
