using UnityEngine;
using DeltaDNA;

/// <summary>
/// Counts the ads shown in this level and records each one with DeltaDNA. ABTest_LevelTimer sends
/// the count with the missionCompleted event.
/// </summary>
public class ABTest_AdCounter : MonoBehaviour
{
    public static ABTest_AdCounter instance;

    public int AdCount { get; private set; }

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

    public void IncreaseAdCounter()
    {
        AdCount++;
    }

    //Ad shown textual measurements
    public void AdShownEvent(string adProvider, string missionName, string adSubSection)
    {
        if (DDNA.Instance.HasStarted)
        {
            GameEvent gameEvent = new GameEvent("ads_adShown");
            gameEvent.AddParam("ads_adProvider", adProvider);
            gameEvent.AddParam("missionName", missionName);
            gameEvent.AddParam("ads_adSubSection", adSubSection);
            gameEvent.AddParam("ads_numberOfAds", AdCount);

            DDNA.Instance.RecordEvent(gameEvent);
        }
    }
}
