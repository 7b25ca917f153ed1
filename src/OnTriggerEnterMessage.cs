/*
 * Invokes the assigned UnityEvent when a collider tagged targetTag enters this trigger. Colliders
 * with other tags are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnTriggerEnterMessage : MonoBehaviour
{
	public string targetTag;
	public UnityEvent action;

	void OnTriggerEnter( Collider o )
	{
		if ( !o.CompareTag( targetTag ) )
			return;

		if ( action == null )
			return;

		action.Invoke();
	}
}
