/*
 * Records DeltaDNA level events. Start keeps one static instance and checks the active scene name:
 * "Level2" records a level-2 start, while "Level1" or "Level1var1" record a level-1 start and set
 * isLevel1a. Level1Finished records only when that flag is set. The ad counter can be called from
 * other code. Each method records an event only after the DeltaDNA SDK has started, and otherwise
 * the event is dropped.
 */
using UnityEngine;
using DeltaDNA;
using UnityEngine.SceneManagement;

public class ABTest_Level1Measurements : MonoBehaviour
{
    public static ABTest_Level1Measurements instance;
    /// <summary>
    /// Set only in the two level-1 scenes, and Level1Finished checks it.
    /// </summary>
    bool isLevel1a;
    bool isLevel2;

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

        if(SceneManager.GetActiveScene().name == "Level2")
        {
            isLevel2 = true;
            Level2Started();
        }else if(SceneManager.GetActiveScene().name == "Level1" || SceneManager.GetActiveScene().name == "Level1var1")
        {
            isLevel1a = true;
            Level1Started();
        }
        
    }
    //Level 1 started textual measurements
    public void Level1Started()
    {
        // Without a started SDK the event is not recorded, and nothing retries it later.
        if (DDNA.Instance.HasStarted)
        {
            GameEvent gameEvent = new GameEvent("missions_level1Started");
            DDNA.Instance.RecordEvent(gameEvent);
            
            
            Debug.Log("LEVEL 1 STARTED RECORDED");
        }
    }

    //Level 1 finished textual measurements
    public void Level1Finished()
    {
        if (DDNA.Instance.HasStarted && isLevel1a)
        {
            GameEvent gameEvent = new GameEvent("missions_level1Finished");
            DDNA.Instance.RecordEvent(gameEvent);

            Debug.Log("LEVEL 1 FINISHED RECORDED");
        }
    }

    //Level 1 Ads texutal measurementsnt
    public void Level1AdsCount(string adSubSection)
    {
        if (DDNA.Instance.HasStarted)
        {
            GameEvent gameEvent = new GameEvent("ads_level1AdsCounter");
            // The caller's subsection string is sent as is under ads_adSubSection.
            gameEvent.AddParam("ads_adSubSection", adSubSection);

            DDNA.Instance.RecordEvent(gameEvent);
        }
    }

    //Level 2 started textual measurements
    public void Level2Started()
    {
        if (DDNA.Instance.HasStarted)
        {
            GameEvent gameEvent = new GameEvent("missions_level2Started");
            DDNA.Instance.RecordEvent(gameEvent);

            Debug.Log("LEVEL 2 STARTED RECORDED");
        }
    }

}
