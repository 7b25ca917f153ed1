/*
 * Measures seconds since the scene started and reports it to DeltaDNA. Start sends missionStarted
 * with the scene name, and "Level1var1" is reported as "Level1". LevelFinished stops the timer and
 * sends missionCompleted with a minutes:seconds string and, when an ad counter exists, its count.
 */
using UnityEngine;
using DeltaDNA;
using UnityEngine.SceneManagement;

// Time since level started logic
public class ABTest_LevelTimer : MonoBehaviour
{
    public static ABTest_LevelTimer instance;
    float timer;
    bool isLevelTimeRunning;
    string levelName;
    int levelMinutes;
    int levelSeconds;

    // Use this for initialization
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

        // The timer starts at scene start and runs in Update until LevelFinished.
        timer = 0;
        isLevelTimeRunning = true;
        levelName = SceneManager.GetActiveScene().name;

        if(levelName == "Level1var1")
        {
            // Both level-1 variants share one mission name in the analytics.
            levelName = "Level1";
        }

        SendLevelGameEvent();
    }

    // Update is called once per frame
    void Update()
    { 
        if (isLevelTimeRunning)
        {
            timer += Time.deltaTime;
        }

    }
    //Send level started analytic
    void SendLevelGameEvent()
    {
        if (DDNA.Instance.HasStarted)
        {
            GameEvent gameEvent = new GameEvent("missionStarted");
            gameEvent.AddParam("isTutorial", false);
            gameEvent.AddParam("missionName", levelName);

            DDNA.Instance.RecordEvent(gameEvent);
        }
    }

    //Send level finished analytic
    public void LevelFinished()
    {
        if (DDNA.Instance.HasStarted)
        {
            // The timer stops only when the SDK has started. Otherwise it keeps counting.
            isLevelTimeRunning = false;
            // Fractions are dropped, with no zero padding. For example, 125.7 seconds gives 125,
            // then 2 minutes and 5 seconds, so the string is "2:5".
            int levelTotalSeconds = (int)timer;
            levelMinutes = levelTotalSeconds / 60;
            levelSeconds = levelTotalSeconds - (levelMinutes * 60);


            string time = levelMinutes + ":" + levelSeconds;


            GameEvent gameEvent = new GameEvent("missionCompleted");
            gameEvent.AddParam("isTutorial", false);
            gameEvent.AddParam("missionName", levelName);
            gameEvent.AddParam("missions_levelFinishedTimestamp",time);
            

            // The ad count is added only when an ABTest_AdCounter instance exists.
            if (ABTest_AdCounter.instance != null)
            {
                gameEvent.AddParam("ads_numberOfAds", ABTest_AdCounter.instance.AdCount);
            }

            DDNA.Instance.RecordEvent(gameEvent);
        }
    }
}
