/*
 * Draws an aiming aid for the weapon on the same GameObject. A second after it is enabled, a
 * coroutine starts launching a dummy projectile from the weapon's point of origin at every
 * interval. In dots mode the dummy is a generated body carrying TrajectoryDot and the shared dot
 * pool, with the dots cleared unless the active weapon is the bow. Otherwise it is an instance of
 * dummyObject with a trail that is destroyed after one second. Contact with an enemy-tagged object
 * shows a crosshair marker facing the player, and disabling stops the loop and hides the dots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class WeaponTrajectory : MonoBehaviour
{
    //Weapon component
    private Weapon gun;

    //Dot that goes into the thing
    [SerializeField]
    private GameObject dotMesh;

    //Target crosshair
    [SerializeField]
    private GameObject crosshair;

    private Vector3 crosshairPosition;

    //Trajectory dummy
    private GameObject trajectoryDummy;

    //Crosshair UI
    [SerializeField, ReadOnly]
    private GameObject crosshairUI;

    //Arrow Projectile
    private GameObject projectilePrefab;

    //Dummy balls
    public Coroutine invokeDummyBall;

    //Is player
    public FPSPlayer player;

    //Active weapon id
    public WeaponID id;

    //Crosshair against cover
    private GameObject crosshairAtMesh;


    //Trail of the trajectory dummy
    private TrailRenderer dummyTrail;

    //Bow on/off using dots
    [SerializeField]
    private bool isUsingDots;

    //Dummy object is the second option, flick-and-forget
    [SerializeField]
    private GameObject dummyObject;

    //Dot number
    [SerializeField]
    private int numberOfDots = 30;

    //Dot mom
    [SerializeField, ReadOnly]
    private List<GameObject> dotsPool = new List<GameObject>();

    //Time between dummy ball spawn
    [SerializeField]
    private float timeBetweenDummies = 0.2f;

    //Mass of the projectile
    [SerializeField]
    private float arrowMass = 1.0f;

	private void Start ()
	{
		// All of these are looked up at runtime, so a Weapon must sit on this GameObject and an
		// FPSPlayer must be in the scene before Start runs.
		gun = GetComponent<Weapon>();
        player = FindObjectOfType<FPSPlayer>();

        InitializeDots();
        Invoke("FirstTimeCoroutine", 1.0f);
        crosshairUI = FindGameObject("crosshairs_icon");
        projectilePrefab = (GameObject)gun.projectileObj;

        // One marker is created and reused for every hit; it stays hidden until a hit with an
        // enemy-tagged object.
        crosshairAtMesh = Instantiate(crosshair, Vector3.zero, Quaternion.identity);
        crosshairAtMesh.SetActive(false);
	}

    private void FirstTimeCoroutine()
    {
        // Stops any running loop first so only one launch loop runs. OnEnable and Start both
        // schedule this call on first activation, and this step keeps the second call from adding
        // a second loop.
        if (invokeDummyBall != null)
            StopCoroutine(invokeDummyBall);
        invokeDummyBall = StartCoroutine("InvBall");
    }
    
    //Instantiate all dots
    private void InitializeDots()
    {
        // The pool is filled once, with numberOfDots inactive dots (30 by default), and the same
        // objects are reused by every dummy.
        for (int i = 0; i < numberOfDots; i++)
        {
            GameObject dot = Instantiate(dotMesh, new Vector3(), Quaternion.identity);
            dot.name = "dot" + i;
            dotsPool.Add(dot);
            dot.SetActive(false);
        }
    }

    //Spawn trajectory object for the active weapon
    private void LaunchDummy()
    {
        // Read on every launch so a weapon switch takes effect on the next dummy; the serialized
        // arrowMass is overwritten here by the prefab's Rigidbody mass.
        id = player.weaponManager.activeWeapon.id;
        arrowMass = projectilePrefab.GetComponent<Rigidbody>().mass;

        if (isUsingDots)
        {
            trajectoryDummy = new GameObject();
            trajectoryDummy.name = "TrajectoryGenerator";
            trajectoryDummy.AddComponent<Rigidbody>();
            trajectoryDummy.GetComponent<Rigidbody>().mass = arrowMass;
            trajectoryDummy.AddComponent<BoxCollider>();
            trajectoryDummy.GetComponent<BoxCollider>().isTrigger = true;
            // The collider is added as a disabled trigger.
            trajectoryDummy.GetComponent<BoxCollider>().enabled = false;
            trajectoryDummy.AddComponent<ConstantForce>();
            // The weapon's negativeGravity is applied on the y axis every physics step, so the
            // dummy falls like the real projectile.
            trajectoryDummy.GetComponent<ConstantForce>().force = new Vector3(0f, gameObject.GetComponent<Weapon>().negativeGravity, 0f);
            trajectoryDummy.AddComponent<TrajectoryDot>();

            // For any weapon other than the bow, TrajectoryDot is disabled and all dots are moved
            // to the origin and hidden, although the pool is still handed over below.
            if (id != WeaponID.Bow)
            {
                trajectoryDummy.GetComponent<TrajectoryDot>().enabled = false;
                for(int i = 0;i < dotsPool.Count;i++)
                {
                    dotsPool[i].transform.position = Vector3.zero;
                    dotsPool[i].SetActive(false);
                }
            }
            trajectoryDummy.GetComponent<TrajectoryDot>().dotsPool = dotsPool;
            trajectoryDummy.GetComponent<TrajectoryDot>().id = gun.id;
        }
        else
        {
            trajectoryDummy = Instantiate(dummyObject, gun.projectilePointOfOrigin.transform.position, Quaternion.identity);
            trajectoryDummy.GetComponent<Rigidbody>().mass = arrowMass;
            trajectoryDummy.GetComponent<BoxCollider>().isTrigger = true;
            trajectoryDummy.GetComponent<BoxCollider>().enabled = false;
            trajectoryDummy.GetComponent<ConstantForce>().force = new Vector3(0f, gameObject.GetComponent<Weapon>().negativeGravity, 0f);
            dummyTrail = trajectoryDummy.GetComponent<TrailRenderer>();
            // Removed a second after launch, as TrajectoryDot removes the dots' dummy.
            Destroy(trajectoryDummy, 1f);
        }
        

        // Facing is set before the impulse because AddRelativeForce works in local axes, so the
        // local z impulse of arrowMaxPower points along gun.direction.
        trajectoryDummy.transform.forward = gun.direction;

		trajectoryDummy.transform.position = gun.projectilePointOfOrigin.transform.position;
        trajectoryDummy.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0, 0, gun.arrowMaxPower), ForceMode.Impulse);
        // After launch the dummy is parented under the point of origin.
        trajectoryDummy.transform.parent = gun.projectilePointOfOrigin.transform;
    }


    private void FixedUpdate()
    {
        
    }

    /// <summary>
    /// Unity calls this for contacts on this component's own GameObject. Tag.Contains matches any
    /// tag with "Enemy" anywhere in it, and the marker goes to this object's position, turned
    /// toward the player.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        Debug.LogFormat("Dummyball hit trigger with: {0}", other.gameObject.name);
        if (other.gameObject.tag.Contains("Enemy"))
        {
            crosshairAtMesh.SetActive(true);
            crosshairAtMesh.transform.position = this.transform.position;
            crosshairAtMesh.transform.LookAt(player.transform);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        Debug.LogFormat("Dummyball hit with: {0}", collision.gameObject.name);
        if (collision.gameObject.tag.Contains("Enemy"))
        {
            crosshairAtMesh.SetActive(true);
            crosshairAtMesh.transform.position = this.transform.position;
            crosshairAtMesh.transform.LookAt(player.transform);
            // Only a collision stops the launch loop; a trigger contact leaves it running.
            StopCoroutine(invokeDummyBall);
        }
    }

    /// <summary>
    /// Loops until stopped by OnCollisionEnter or OnDisable, or restarted by FirstTimeCoroutine.
    /// </summary>
    private IEnumerator InvBall()
    {
        Debug.Log("Creating dummyBalls");
        
        while (true)
        {
            LaunchDummy();

            // Pauses timeBetweenDummies between launches; the loop has no exit of its own.
            yield return new WaitForRealSeconds(timeBetweenDummies);
        }
    }

    public void OnDisable()
    {
        // Looked up again because the crosshair icon may be inactive, and it is switched back on
        // whenever this aid is turned off.
        crosshairUI = FindGameObject("crosshairs_icon");
        if (crosshairUI != null)
        {
            crosshairUI.SetActive(true);
        }
        // The loop would lay the dots again while off; OnEnable starts it anew.
        if (invokeDummyBall != null)
            StopCoroutine(invokeDummyBall);
        // Dots are only deactivated; they stay in the pool for the next run.
        for (int i = 0; i < dotsPool.Count;i ++)
        {
            dotsPool[i].SetActive(false);
        }
    }

    public void OnEnable()
    {
        // Uses the same one-second delay as Start.
        Invoke("FirstTimeCoroutine", 1.0f);
        crosshairUI = FindGameObject("crosshairs_icon");
    }

    //Finding object based on name due to inavailability to serialize in unity
    private GameObject FindGameObject(string name)
    {
        // FindObjectsOfTypeAll also returns inactive objects, which is why an inactive crosshair
        // icon can still be found. The scan returns the first name match, or null when there is
        // none.
        Transform[] objs = Resources.FindObjectsOfTypeAll<Transform>();
        Debug.LogFormat("Number of objects: {0}", objs.Length);
        for (int i = 0; i < objs.Length; i++)
        {
            if (objs[i].name == name)
            {
                Debug.LogFormat("{0} found", name);
                return objs[i].gameObject;
            }
        }
        Debug.LogFormat("{0} not found", name);
        return null;
    }
}
