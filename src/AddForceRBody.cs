/*
 * Gives its Rigidbody one push, along the main camera's forward and up scaled by thrustback and
 * thrustup, on the first physics step.
 */
using UnityEngine;

public class AddForceRBody : MonoBehaviour {

    public float thrustback;
    public float thrustup;
    public Rigidbody rb;
    public bool shouldIthrow = true;

    // Use this for initialization
    void Start () {
        rb = gameObject.GetComponent<Rigidbody>();
    }
	
    void FixedUpdate()
    {
        if (shouldIthrow){
            rb.AddForce(Camera.main.transform.forward * thrustback + Camera.main.transform.up * thrustup);
            shouldIthrow = false;
        }
    }
}
