using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a character by its animator's state. Subclasses fill the tables with callbacks keyed by
/// state hash; each FixedUpdate calls LeaveState of the old state and EnterState of the new one
/// when the animator's current state changed, then UpdateState of the current one.
/// </summary>
public class BaseCharacterController : MonoBehaviour
{
    protected static readonly int idleStateHash = Animator.StringToHash("Idle");
    protected static readonly int restlessStateHash = Animator.StringToHash("Restless");
    protected static readonly int locoStateHash = Animator.StringToHash("Locomotion");
    protected static readonly int stopStateHash = Animator.StringToHash("Stop");
    protected static readonly int punchStateHash = Animator.StringToHash("Punch");
    protected static readonly int kickStateHash = Animator.StringToHash("Kick");
    protected static readonly int changeDirIdleStateHash = Animator.StringToHash("ChangeDirIdle");
    protected static readonly int changeDirRunStateHash = Animator.StringToHash("ChangeDirRun");

    /// <summary>
    /// Called with the state left behind.
    /// </summary>
    protected Dictionary<int, Action<int>> EnterState = new Dictionary<int, Action<int>>();
    /// <summary>
    /// Called with the frame's delta time.
    /// </summary>
    protected Dictionary<int, Action<float>> UpdateState = new Dictionary<int, Action<float>>();
    /// <summary>
    /// Called with the state being entered.
    /// </summary>
    protected Dictionary<int, Action<int>> LeaveState = new Dictionary<int, Action<int>>();

    protected Animator animController;
    protected float timeSpentInIdle;
    protected Vector3 desiredOrientation;

    /// <summary>
    /// Hash of the animator state the tables last saw, by short name; 0 before the first update.
    /// </summary>
    int currentStateHash;

    protected virtual void Start()
    {
        animController = GetComponentInChildren<Animator>();
        desiredOrientation = transform.forward;
    }

    protected virtual void FixedUpdate()
    {
        int stateHash = animController.GetCurrentAnimatorStateInfo(0).shortNameHash;
        if (stateHash != currentStateHash)
        {
            int oldStateHash = currentStateHash;
            currentStateHash = stateHash;
            Action<int> callback;
            if (LeaveState.TryGetValue(oldStateHash, out callback))
            {
                callback(stateHash);
            }
            if (EnterState.TryGetValue(stateHash, out callback))
            {
                callback(oldStateHash);
            }
        }
        Action<float> update;
        if (UpdateState.TryGetValue(stateHash, out update))
        {
            update(Time.deltaTime);
        }
    }

    protected void UpdateOreintation()
    {
        UpdateOrientationCasual();
    }

    /// <summary>
    /// Subclasses turn the character toward desiredOrientation here.
    /// </summary>
    protected virtual void UpdateOrientationCasual()
    {
    }
}
