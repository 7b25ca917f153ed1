using UnityEngine;
using DeltaDNA;
using UnityEngine.SceneManagement;

/// <summary>
/// Records horde mode progress with DeltaDNA: each wave entered, and the mode finished with the
/// last wave reached. Every event is dropped if the SDK has not started.
/// </summary>
public class ABTest_HordeModeEventRecorder : MonoBehaviour
{
    public static ABTest_HordeModeEventRecorder instance;
    int currentWave;

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    //Wave started textual measurements; waves are counted from 1
    public void EnterWave(int wave)
    {
        currentWave = wave;
        if (DDNA.Instance.HasStarted)
        {
            GameEvent gameEvent = new GameEvent("missions_hordeWaveStarted");
            gameEvent.AddParam("missionName", SceneManager.GetActiveScene().name);
            gameEvent.AddParam("missions_waveNumber", wave);

            DDNA.Instance.RecordEvent(gameEvent);
        }
    }

    //Horde mode finished textual measurements
    public void HordeModeFinished()
    {
        if (DDNA.Instance.HasStarted)
        {
            GameEvent gameEvent = new GameEvent("missions_hordeModeFinished");
            gameEvent.AddParam("missionName", SceneManager.GetActiveScene().name);
            gameEvent.AddParam("missions_waveNumber", currentWave);

            DDNA.Instance.RecordEvent(gameEvent);
        }
    }
}
