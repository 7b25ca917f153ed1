/*
 * Player character driven by the base class's animator states. Start fills enter, update and leave
 * callbacks keyed by state hash. FixedUpdate feeds smoothed and raw input into animator parameters
 * before the base update runs. The idle, restless and locomotion states turn the player and accept
 * attacks, and each attack enables one limb until its punch or kick state is left.
 */
using System;
using UnityEngine;

public class PlayerCharacterController : BaseCharacterController
{
  Vector3 inputAvg;
  Vector3 inputCur;
  int numOfFrameZero;

  //Tunable parameters
  public float speedMultiplier = 5;
  public float decelerationSpeed = 5.0f;
  public float turnRate = 720.0f;
  public float timeTillRestless = 5.0f;
  public float fieldOfView = 90.0f;
  public float sightRange = 5.0f;

  /// <summary>
  /// Indexed by each limb's Type cast to int, so if two limbs share a type only the last one found
  /// is kept.
  /// </summary>
  AttackLimb[] attackLimbs = new AttackLimb[4];
  AttackLimb activeAttackLimb = null;

  protected override void Start()
  {
    base.Start();

    foreach (var attackLimb in GetComponentsInChildren<AttackLimb>())
    {
      attackLimbs[(int)attackLimb.Type] = attackLimb;
      attackLimb.Enable(false);
    }

    EnterState[idleStateHash] = (oldState) =>
    {
      timeSpentInIdle = 0;
    };

    UpdateState[idleStateHash] = (deltaTime) =>
    {
      timeSpentInIdle += deltaTime;

      // With timeTillRestless 5, IsRestless is set once five seconds of idle time have built up;
      // it is cleared when the restless state is left.
      if (timeSpentInIdle >= timeTillRestless)
      {
        animController.SetBool("IsRestless", true);
      }

      UpdateOreintation();

      HandleAttacks();

    };

    LeaveState[idleStateHash] = (newState) =>
    {
      animController.SetBool("Stop", false);
    };

    UpdateState[restlessStateHash] = (deltaTime) =>
    {
      UpdateOreintation();

      HandleAttacks();
    };

    LeaveState[restlessStateHash] = (newState) =>
    {
      animController.SetBool("IsRestless", false);
    };

    UpdateState[locoStateHash] = (deltaTime) =>
    {
      UpdateOreintation();

      HandleAttacks();

      if (inputCur.magnitude < 0.01f)
      {
        numOfFrameZero++;

        // Stop is set only after ten consecutive near-zero updates, and the counter then restarts
        // from zero.
        if (numOfFrameZero == 0)
        {
          animController.SetFloat("StopSpeed", inputAvg.magnitude);
        }
        else if (numOfFrameZero == 10)
        {
          animController.SetBool("Stop", true);
          numOfFrameZero = 0;
        }
        else
        {
          animController.SetFloat("StopSpeed", animController.GetFloat("StopSpeed"));
        }
      }
      else
      {
        numOfFrameZero = 0;
      }

      if (!animController.GetBool("ChangeDir") 
          && inputCur.magnitude < 0.01f)
      {
        animController.SetFloat("StopSpeed", inputAvg.magnitude);
      }
    };

    UpdateState[stopStateHash] = (deltaTime) =>
    {
      UpdateOreintation();
    };

    LeaveState[stopStateHash] = (newState) =>
    {
      animController.SetBool("Stop", false);
    };

    LeaveState[punchStateHash] = (newState) =>
    {
      animController.SetBool("Punch", false);
      // The limb set by HandleAttacks is disabled here; clearing it lets the next attack start.
      activeAttackLimb.Enable(false);
      activeAttackLimb = null;
    };

    LeaveState[kickStateHash] = (newState) =>
    {
      animController.SetBool("Kick", false);
      activeAttackLimb.Enable(false);
      activeAttackLimb = null;
    };

    EnterState[changeDirIdleStateHash] = (oldState) =>
    {
      // Cleared on entry, so one reversal triggers the change-direction animation only once.
      animController.SetBool("ChangeDir", false);
    };

    EnterState[changeDirRunStateHash] = (oldState) =>
    {
      animController.SetBool("ChangeDir", false);
    };

  }

  void Update()
  {
  }

  protected override void FixedUpdate()
  {
    inputCur = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));

    //Smoothes the movement
    inputAvg = Vector3.Lerp(inputAvg, inputCur, Time.deltaTime * decelerationSpeed);

    // inputAvg has just moved a fixed fraction toward the raw input. In FixedUpdate,
    // Time.deltaTime is the fixed step, so a 0.02 s step with decelerationSpeed 5 closes 10% of
    // the gap.
    float input = inputAvg.magnitude;
    float rawInput = inputCur.magnitude;

    animController.SetFloat("VelocityX", inputAvg.x);
    animController.SetFloat("VelocityZ", inputAvg.z);
    animController.SetFloat("Speed", input);
    animController.SetFloat("RawSpeed", rawInput);

    Debug.DrawRay(transform.position + Vector3.up, transform.forward, Color.green);
    Debug.DrawRay(transform.position + Vector3.up, desiredOrientation, Color.blue);

    base.FixedUpdate();
  }

  void HandleAttacks()
  {
    // new attack will not be performed when there is an active attack
    if (activeAttackLimb == null)
    {
      if (Input.GetButtonDown("Fire1"))
      {
        eAttackLimb limbToUse = eAttackLimb.Hand_L;

        // Random.Range with ints excludes 4, so the type is 0 to 3; only type 1 uses the left
        // hand, and the others use the right.
        int attackType = UnityEngine.Random.Range(0, 4);

        animController.SetBool("Punch", true);
        animController.SetFloat("PunchType", attackType);

        limbToUse = (attackType == 1)? eAttackLimb.Hand_L: eAttackLimb.Hand_R;
        
        activeAttackLimb = attackLimbs[(int)limbToUse];
        activeAttackLimb.Enable(true);
      }
      else if (Input.GetButtonDown("Fire2"))
      {
        eAttackLimb limbToUse = eAttackLimb.Hand_L;

        // Only kick type 0 uses the left foot; types 1 to 3 use the right.
        int attackType = UnityEngine.Random.Range(0, 4);

        animController.SetBool("Kick", true);
        animController.SetFloat("KickType", attackType);

        limbToUse = (attackType == 0) ?eAttackLimb.Foot_L:eAttackLimb.Foot_R;

        activeAttackLimb = attackLimbs[(int)limbToUse];
        activeAttackLimb.Enable(true);
      }
    }
  }

  protected override void UpdateOrientationCasual()
  {
    bool repositioning = animController.GetBool("ChangeDir");

    if (inputCur.magnitude > 0.05)
    {
      // desiredOrientation always set to player's input relative to camera's viewport
      desiredOrientation = inputCur.normalized;
      
      // get angle of input compared to global Z axis
      float rotAngle1 = Mathf.Acos(desiredOrientation.z) * Mathf.Sign(desiredOrientation.x);
      // Input (1,0,0) gives an angle of π/2, so newZ1 is 1 and newX1 is 0. Straight-ahead input
      // gives 0, so newZ1 is 0 and newX1 is 1.
      float newZ1 = Mathf.Sin(rotAngle1);
      float newX1 = Mathf.Cos(rotAngle1);

      // rotate to face the direction of camera's viewport
      Vector3 cameraZ = Camera.main.transform.forward;
      cameraZ.y = 0;
      cameraZ.Normalize();

      // Turns that angle onto the flattened camera forward. Straight-ahead input yields the
      // camera's forward, and with the camera facing +Z, input (1,0,0) stays (1,0,0).
      desiredOrientation = new Vector3(newX1 * cameraZ.x + newZ1 * cameraZ.z,
                                       0,
                                       newX1 * cameraZ.z - newZ1 * cameraZ.x);
      desiredOrientation.Normalize();

      // check change direction animation
      if (!repositioning && Vector3.Dot(transform.forward, desiredOrientation) < -0.75f)
      {
        // A dot below -0.75 means the two directions are more than about 139 degrees apart. This
        // cross-product term picks the side: forward (0,0,1) and desired (0.1,0,-1) give -0.1, so
        // ChangeDirX is 1.
        float z1X2 = transform.forward.x * desiredOrientation.z - transform.forward.z * desiredOrientation.x;

        animController.SetBool("ChangeDir", true);
        animController.SetFloat("ChangeDirX", (z1X2 < 0) ? 1 : -1);
      }
    }

    if (!repositioning)
    {
      // Turning is frozen while ChangeDir was set at the start of this call. Otherwise, turnRate
      // 720 with a 0.02 s step moves forward about 25% of the way per call.
      transform.forward = Vector3.Lerp(transform.forward, desiredOrientation, Time.deltaTime * Mathf.Deg2Rad * turnRate);
    }
  }
}
