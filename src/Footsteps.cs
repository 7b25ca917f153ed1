using UnityEngine;

/// <summary>
/// Plays a random step sound on this object's AudioSource while the player walks on the ground,
/// faster while running. SetDinoSteps swaps in the armored suit's steps.
/// </summary>
public class Footsteps : MonoBehaviour
{
    public AudioClip[] footSteps;
    public AudioClip[] dinoSteps;
    public float stepInterval = 0.5f;

    private AudioSource m_Audio;
    private FPSRigidBodyWalker m_Walker;
    private float m_NextStep;

    void Start()
    {
        m_Audio = GetComponent<AudioSource>();
        m_Walker = GetComponent<FPSRigidBodyWalker>();
    }

    void Update()
    {
        if (!m_Audio || !m_Walker || !m_Walker.moving || !m_Walker.grounded || footSteps == null || footSteps.Length == 0 || Time.time < m_NextStep)
        {
            return;
        }

        m_NextStep = Time.time + (m_Walker.canRun ? stepInterval / 1.5f : stepInterval);
        m_Audio.PlayOneShot(footSteps[Random.Range(0, footSteps.Length)]);
    }

    public void SetDinoSteps()
    {
        if (dinoSteps != null && dinoSteps.Length > 0)
        {
            footSteps = dinoSteps;
        }
    }
}
