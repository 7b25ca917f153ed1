using UnityEngine;

/// <summary>
/// Moves the player on flat ground and keeps the movement state the weapons read. Axes
/// "Horizontal" and "Vertical" walk relative to where the player's SmoothMouseLook faces;
/// "Sprint" held runs forwards, "Crouch" toggles crouching, "Jump" jumps from the ground.
/// </summary>
public class FPSRigidBodyWalker : MonoBehaviour
{
    public float walkSpeed = 4f;
    public float sprintSpeed = 8f;
    public float jumpSpeed = 4f;
    public float standingCamHeight = 0.9f;

    [HideInInspector] public float inputX;
    [HideInInspector] public float inputY;
    [HideInInspector] public bool moving;
    [HideInInspector] public bool sprintActive;
    [HideInInspector] public bool cancelSprint;
    [HideInInspector] public bool canRun;
    [HideInInspector] public bool crouched;
    [HideInInspector] public bool grounded = true;
    [HideInInspector] public bool jumping;
    [HideInInspector] public float fallingDistance;
    [HideInInspector] public float midPos = 0.9f;

    // States no part of this game enters (no prone, ladders, water or hidden gun); kept for Weapon.
    [HideInInspector] public bool prone;
    [HideInInspector] public bool proneRisen;
    [HideInInspector] public bool hideWeapon;
    [HideInInspector] public bool lowerGunForClimb;
    [HideInInspector] public bool lowerGunForSwim;
    [HideInInspector] public bool holdingBreath;
    [HideInInspector] public float playerHeightMod;

    private SmoothMouseLook m_Look;
    private float m_GroundY;
    private float m_VerticalSpeed;

    void Start()
    {
        m_Look = GetComponentInChildren<SmoothMouseLook>();
        m_GroundY = transform.position.y;
        midPos = standingCamHeight;
    }

    void Update()
    {
        inputX = Input.GetAxisRaw("Horizontal");
        inputY = Input.GetAxisRaw("Vertical");
        moving = Mathf.Abs(inputX) > 0.1f || Mathf.Abs(inputY) > 0.1f;

        if (Input.GetButtonDown("Crouch"))
        {
            crouched = !crouched;
        }

        // Sprinting only runs forwards and upright.
        sprintActive = Input.GetButton("Sprint");
        cancelSprint = sprintActive && (inputY <= 0f || crouched);
        canRun = sprintActive && moving && !cancelSprint;

        if (grounded && Input.GetButtonDown("Jump"))
        {
            grounded = false;
            jumping = true;
            m_VerticalSpeed = jumpSpeed;
        }

        // The eye height sinks to half while crouched.
        midPos = Mathf.MoveTowards(midPos, crouched ? standingCamHeight / 2f : standingCamHeight, Time.deltaTime * 2f);
    }

    void FixedUpdate()
    {
        float speed = canRun ? sprintSpeed : crouched ? walkSpeed / 2f : walkSpeed;
        float yaw = m_Look ? m_Look.transform.eulerAngles.y : transform.eulerAngles.y;
        Vector3 move = Quaternion.Euler(0f, yaw, 0f) * Vector3.ClampMagnitude(new Vector3(inputX, 0f, inputY), 1f) * speed * Time.deltaTime;

        if (!grounded)
        {
            m_VerticalSpeed += Physics.gravity.y * Time.deltaTime;
            move.y = m_VerticalSpeed * Time.deltaTime;
            if (move.y < 0f)
            {
                fallingDistance -= move.y;
            }
        }

        Vector3 position = transform.position + move;

        // Landing on the height the player started at.
        if (!grounded && position.y <= m_GroundY)
        {
            position.y = m_GroundY;
            grounded = true;
            jumping = false;
            fallingDistance = 0f;
        }

        transform.position = position;
    }
}
