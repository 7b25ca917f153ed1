/*
 * Runs a ten-wave horde mode. Start finds the UI objects and hides the radar, and two seconds
 * later InitialWait starts Counter. Counter shows the wave number and a countdown, then starts
 * SpawnController, which starts EnemyCounter and spawns one enemy per interval until the wave's
 * total is reached. EnemyCounter then waits for the field to be empty and starts WaitForNewWave,
 * which either moves to the next wave and restarts Counter, or after the tenth wave stops
 * everything, sends completion analytics and opens the result screen. All coroutines are started
 * by name so they can be stopped by name, and they share currentWave and currentEnemySpawnNumber.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DeltaDNA;
using MiniJSON;
using UnityEngine.UI;
using System.Collections;

public class ABTest_HordeModeManager : MonoBehaviour {

    /// <summary>
    /// Start replaces this with the scene object named "horde_wave_panel", found even while
    /// inactive, and its Animator receives the startWave, finishCounter and finishWave triggers.
    /// </summary>
    [SerializeField]
    GameObject hordePanel;

    [SerializeField,Header("Scripts and objects")]
    GameObject enemyManagerObject;

    [SerializeField]
    GameObject radarPanel;

    [SerializeField]
    GameObject uiResultScreen;

    /// <summary>
    /// Start overwrites this with the scene object "enemy_counter_text", so the Inspector value is
    /// not kept.
    /// </summary>
    [Header("UI elements"),SerializeField]
    Text enemyCounterTxt;

    [SerializeField]
    Text waveNumberTxt;

    /// <summary>
    /// This, waveNumberTxt and waveTimerTxt are looked up by object name only when left empty in
    /// the Inspector.
    /// </summary>
    [SerializeField]
    Text endWaveTxt;

    [SerializeField]
    Text waveTimerTxt;



    [Header("Waves"),SerializeField]
    Transform[] spawnPoints;

    /// <summary>
    /// Seconds between two enemy spawns, indexed by currentWave from 0 to 9, so a full run needs
    /// ten entries.
    /// </summary>
    [SerializeField]
    float[] wavesSpawnRate;

    /// <summary>
    /// Enemies to spawn per wave, indexed like wavesSpawnRate, and it also decides when
    /// EnemyCounter may end a wave.
    /// </summary>
    [SerializeField]
    int[] wavesNumberOfTotalEnemies;

    /// <summary>
    /// Pause in seconds after the "End of wave" text before the next countdown or the level end.
    /// </summary>
    [SerializeField]
    float timeToWaitBetweenWaves;

    [Header("Objects"),SerializeField]
    Transform[] objectsSpawnPoints;

    /// <summary>
    /// Seconds between pickup rolls in SpawnObjects.
    /// </summary>
    [SerializeField]
    float objectSpawnRate;

    [SerializeField]
    GameObject healthPack;

    [SerializeField]
    GameObject[] weaponsList;

    

    /// <summary>
    /// Enemy prefabs for the first wave, also used for any wave index outside 0 to 9. Each prefab
    /// needs a NavMeshAgent and an Enemy component, because SpawnWithDelay reads both.
    /// </summary>
    [Header("Wave 1"),SerializeField]
    GameObject[] wave1Enemies;

    [Header("Wave 2"),SerializeField]
    GameObject[] wave2Enemies;

    [Header("Wave 3"),SerializeField]
    GameObject[] wave3Enemies;

    [Header("Wave 4"),SerializeField]
    GameObject[] wave4Enemies;

    [Header("Wave 5"),SerializeField]
    GameObject[] wave5Enemies;

    [Header("Wave 6"),SerializeField]
    GameObject[] wave6Enemies;

    [Header("Wave 7"),SerializeField]
    GameObject[] wave7Enemies;

    [Header("Wave 8"),SerializeField]
    GameObject[] wave8Enemies;

    [Header("Wave 9"),SerializeField]
    GameObject[] wave9Enemies;

    [Header("Wave 10"),SerializeField]
    GameObject[] wave10Enemies;

    

    //=========== Private Variables =================
    int currentWave;
    /// <summary>
    /// Counts enemies spawned in the current wave, not those still alive. WaitForNewWave resets it
    /// to zero.
    /// </summary>
    int currentEnemySpawnNumber;
    EnemyManager enemyManager;
    BaseEnemy spawnedEnemy;
    Animator hordeWavePanel;

    /// <summary>
    /// Cleared only when the last wave ends, which freezes levelTimer.
    /// </summary>
    [SerializeField, ReadOnly]
    bool isLevelTimeRunning;

    [SerializeField, ReadOnly]
    float levelTimer;
    
    //===============================================

    //Initialice all the necessary variables 
    void Start()
    {

        currentWave = 0;
        currentEnemySpawnNumber = 0;
        enemyManager = enemyManagerObject.GetComponent<EnemyManager>();
        isLevelTimeRunning = true;

        // GameObject.Find returns only active objects, so the panel is searched among all loaded
        // Transforms. The scene must contain an object with this name, or the next line has no
        // object to activate.
        hordePanel = FindDisabledObject("horde_wave_panel");
        hordePanel.SetActive(true);
        hordeWavePanel = hordePanel.GetComponent<Animator>();

        // Found only if active, so it may be null, which the check below allows for.
        radarPanel = GameObject.Find("radar_panel");
        enemyCounterTxt = GameObject.Find("enemy_counter_text").GetComponent<Text>();

        if (radarPanel != null)
        {
            radarPanel.SetActive(false);
        }

        enemyCounterTxt.text = "0";

        //Starts the coroutine to control the counter and the enemy counter to know how many enemies are in the field
        Invoke("InitialWait",2f);
    }

    //Count the time to finish the level
    private void Update()
    {
        if (isLevelTimeRunning)
        {
            // Adds scaled frame time, so the total is in seconds of game time since Start.
            levelTimer += Time.deltaTime;
        }
    }

    //If the player runs out of lives, then the level will not be completed. This function sends the event notifying so
    void ThrowDeathAnalytic()
    {
        // The level text is placed into the event name, so a text of "3" gives "Level3Not
        // Completed".
        var levelNum = UIInformationManager.Instance.m_LevelText.text;
        var gameEvent = "Level" + levelNum + "Not Completed";

        var eventData = new Dictionary<string, object>
        {
            { "NumberOfDeaths", AnalyticsManager.Instance.m_NumberOfDeaths },
            { "NumberOfDeathWatches", AnalyticsManager.Instance.m_NumberOfDeathWatches },
            { "NumberOfAmmoWatches", AnalyticsManager.Instance.m_NumberOfAmmoWatches },
            { "TimeOnLevel",levelTimer }
        };

        UnityEngine.Analytics.Analytics.CustomEvent(gameEvent, eventData);
    }

    void InitialWait()
    {
        Debug.Log("Initial wait");
        // Started by name so Counter can later be found and stopped the same way as the other
        // coroutines.
        StartCoroutine("Counter");
    }
    //Spawn enemies with a time difference
    void SpawnWithDelay()
    {

        // The prefab comes from the pool for the current wave.
        GameObject cloneEnemyPrefab = GameObject.Instantiate(GetTheCurrentWaveEnemyToSpawn());
        Vector3 currentSpawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)].position;
        var navMeshAgent = cloneEnemyPrefab.GetComponent<UnityEngine.AI.NavMeshAgent>();
        // Warp moves the agent onto the NavMesh at the chosen spawn point, instead of only setting
        // the transform.
        navMeshAgent.Warp(currentSpawnPoint);
        cloneEnemyPrefab.transform.SetParent(enemyManagerObject.transform);
        spawnedEnemy = cloneEnemyPrefab.GetComponent<Enemy>();
        spawnedEnemy.distance.follow = 1000f;
        spawnedEnemy.distance.listen = 1000f;
        // The manager rescans and reapplies its list, so the new clone is counted in Enemies
        // before the text is set.
        enemyManager.FindEnemies();
        enemyManager.SetEnemies();
        currentEnemySpawnNumber++;

        enemyCounterTxt.text = enemyManager.Enemies.Length.ToString();

    }

    //Check the current wave the player is at to spawn the corresponding enemy type
    GameObject GetTheCurrentWaveEnemyToSpawn()
    {
        // Wave index 0 to 9 picks pools wave1 to wave10. The integer Random.Range excludes its
        // upper bound, so any element of the pool can be chosen and none past its end.
        switch (currentWave)
        {
            case 0:
                return wave1Enemies[Random.Range(0, wave1Enemies.Length)];
            case 1:
                return wave2Enemies[Random.Range(0, wave2Enemies.Length)];
            case 2:
                return wave3Enemies[Random.Range(0, wave3Enemies.Length)];
            case 3:
                return wave4Enemies[Random.Range(0, wave4Enemies.Length)];
            case 4:
                return wave5Enemies[Random.Range(0, wave5Enemies.Length)];
            case 5:
                return wave6Enemies[Random.Range(0, wave6Enemies.Length)];
            case 6:
                return wave7Enemies[Random.Range(0, wave7Enemies.Length)];
            case 7:
                return wave8Enemies[Random.Range(0, wave8Enemies.Length)];
            case 8:
                return wave9Enemies[Random.Range(0, wave9Enemies.Length)];
            case 9:
                return wave10Enemies[Random.Range(0, wave10Enemies.Length)];
            default:
                return wave1Enemies[Random.Range(0, wave1Enemies.Length)];
        }

    }

    //Checs how many enemies are in the field
    IEnumerator EnemyCounter()
    {
        // Three seconds pass before the first poll, so the first spawn can take place before an
        // empty field is checked.
        yield return new WaitForSeconds(3f);

        while (true)
        {
            yield return new WaitForSeconds(1);
            // Rescans every second so enemies killed since the last poll drop out of the count.
            enemyManager.FindEnemies();
            enemyCounterTxt.text = enemyManager.Enemies.Length.ToString();
            // The wave ends only once all of its enemies have spawned and none is left.
            if (enemyManager.Enemies.Length == 0 && currentEnemySpawnNumber >= wavesNumberOfTotalEnemies[currentWave])
            {
                // WaitForNewWave starts before this coroutine stops itself, so control passes on
                // and the poll does not repeat.
                StartCoroutine("WaitForNewWave");
                StopCoroutine("EnemyCounter");
            }
        }

    }

    //Control the spawn of the enemies
    IEnumerator SpawnController()
    {

        // One EnemyCounter is started per wave, together with that wave's spawning.
        StartCoroutine("EnemyCounter");

        while (true)
        {
            
            // The rate is read again on each loop, so the first enemy also appears only after one
            // full interval.
            yield return new WaitForSeconds(wavesSpawnRate[currentWave]);
          
            Debug.Log("CURRENT WAVE " + (currentWave));

            // This guard stops extra spawns if the loop runs once more after the total is reached.
            if (currentEnemySpawnNumber < wavesNumberOfTotalEnemies[currentWave])
            {
                SpawnWithDelay();
            }
            // Checked again after a spawn, so the loop stops with the wave's last enemy.
            if (currentEnemySpawnNumber >= wavesNumberOfTotalEnemies[currentWave])
            {
                Debug.Log("The wave has finished spawning");
                // Stopping before starting keeps a single SpawnObjects loop. It keeps running
                // through later waves until the last wave ends.
                StopCoroutine("SpawnObjects");
                StartCoroutine("SpawnObjects");
                StopCoroutine("SpawnController");
            }
        }

    }

    //Control the wave spawn and the time until a new time is spawned. Checks if still no end of level has been reached
    IEnumerator WaitForNewWave()
    {
        // The animator trigger starts before the text is set, with a 0.3 second wait between them.
        hordeWavePanel.SetTrigger("finishWave");

        yield return new WaitForSeconds(0.3f);

        if(endWaveTxt == null)
        {
            endWaveTxt = GameObject.Find("end_wave_text").GetComponent<Text>();
        }

        // The index is zero-based, so currentWave 0 shows "End of wave 1".
        endWaveTxt.text = "End of wave " + (currentWave + 1);

        yield return new WaitForSeconds(timeToWaitBetweenWaves);

        // Indexes 0 to 8 move on to another wave. Finishing index 9 (the tenth wave) ends the
        // level.
        if (currentWave < 9)
        {
            //If there are waves left then a new wave will be spawned
            currentWave++;

            if(FindObjectOfType<LevelAnalytics>())
            {
                // Stores the one-based number of the new wave. For example, moving from index 2 to
                // 3 stores 4.
                FindObjectOfType<LevelAnalytics>().waves = currentWave + 1;
            }
            
            // This reset lets SpawnController spawn the new wave's full total.
            currentEnemySpawnNumber = 0;
            Debug.Log("The new wave has begunnnnn");

            // Restarts the countdown, spawning and counting cycle for the new wave.
            StartCoroutine("Counter");
            StopCoroutine("WaitForNewWave");
           
        }
        else
        {
            //If the wave was the last one, then the level will finish and a new scene will be loaded
            Debug.Log("The game has finished");
            // The timer is frozen before TimeToFinishLevel reads it.
            isLevelTimeRunning = false;
            StopCoroutine("SpawnObjects");
            StopCoroutine("SpawnController");
            StopCoroutine("EnemyCounter");

            if(ABTest_HordeModeEventRecorder.instance != null)
            {
                ABTest_HordeModeEventRecorder.instance.HordeModeFinished();
            }

            var levelNum = UIInformationManager.Instance.m_LevelText.text;
            // A level text of "3" gives the event name "Level3Completed".
            var gameEvent = "Level" + levelNum + "Completed";

            var eventData = new Dictionary<string, object>
            {
                { "NumberOfDeaths", AnalyticsManager.Instance.m_NumberOfDeaths },
                { "NumberOfDeathWatches", AnalyticsManager.Instance.m_NumberOfDeathWatches },
                { "NumberOfAmmoWatches", AnalyticsManager.Instance.m_NumberOfAmmoWatches },
                { "TimeToFinishLevel",levelTimer }
            };

            UnityEngine.Analytics.Analytics.CustomEvent(gameEvent, eventData);
            // The result screen opens after its own delay, while the analytics below are sent now.
            StartCoroutine("OpenResultScreen");
            StopCoroutine("WaitForNewWave");

            if (FindObjectOfType<LevelAnalytics>())
            {
                FindObjectOfType<LevelAnalytics>().isLevelfinished = true;
                FindObjectOfType<LevelAnalytics>().SendAnalytics();
            }
            
        }
    }

    //Opens the result screen
    IEnumerator OpenResultScreen()
    {
        // Waits three seconds through WaitForRealSeconds before building the result screen.
        yield return new WaitForRealSeconds(3f);
        StartResultScreen();
    }

    //Starts the result screen
    void StartResultScreen()
    {
        // Returns at once if there is no PointSystemManager. levelEndTriggered is set even when
        // the level is not complete, but the time bonus and the result screen follow only when
        // levelcomplete is true. Clearing it afterwards keeps a second call from opening the
        // screen again.
        var pointScript = Locator.Get<PointSystemManager>();
        if (!pointScript) return;
        pointScript.levelEndTriggered = true;
        if (!pointScript.levelcomplete) return;
        pointScript.SetTimeBonusPoints();

        var resultsUI = Locator.Get<ResultScreenController>();

        if (!resultsUI) return;
        resultsUI.Open();
        pointScript.levelcomplete = false;
    }

    //Spawn the health packs and the weapons. These are spaced by a certain wait time
    IEnumerator SpawnObjects()
    {
        while (true)
        {
            // One pickup roll happens per interval, with the first roll after a full wait.
            yield return new WaitForSeconds(objectSpawnRate);

            //The pickupType is: ammoPack = 0, healthPack = 1, weapon = 2
            int pickupType = Random.Range(0, 3);
            switch (pickupType)
            {
                // Type 0 spawns nothing, so about one roll in three gives no pickup.
                case 0:

                    break;
                case 1:

                    GameObject healPack = Instantiate(healthPack);
                    Vector3 spawnPoint1 = objectsSpawnPoints[Random.Range(0, objectsSpawnPoints.Length)].position;
                    // The float Random.Range adds 0 to 5.5 on the x axis only, so pickups from the
                    // same point do not stack exactly.
                    healPack.transform.position = new Vector3(spawnPoint1.x + Random.Range(0f, 5.5f), spawnPoint1.y, spawnPoint1.z);

                    break;
                case 2:
                    // Any weapon prefab in the list can be chosen, with the same spawn point
                    // offset as health packs.
                    GameObject weaponPack = Instantiate(weaponsList[Random.Range(0, weaponsList.Length)]);
                    Vector3 spawnPoint2 = objectsSpawnPoints[Random.Range(0, objectsSpawnPoints.Length)].position;
                    weaponPack.transform.position = new Vector3(spawnPoint2.x + Random.Range(0f, 5.5f), spawnPoint2.y, spawnPoint2.z);
                    break;
            }

        }
    }

    //Counts the beginning of the new wave
    IEnumerator Counter()
    {

        // The panel animation is triggered first, before the wave number is written.
        hordeWavePanel.SetTrigger("startWave");

        if(waveNumberTxt == null)
        {
            waveNumberTxt = GameObject.Find("wave_number_text").GetComponent<Text>();
        }
        
        // Shows the one-based wave number, so index 0 shows "1".
        waveNumberTxt.text = (currentWave + 1).ToString();

        yield return new WaitForSeconds(0.5f);

        if (waveTimerTxt == null)
        {
            waveTimerTxt = GameObject.Find("wave_timer_text").GetComponent<Text>();
        }

        //Counter from 3 to 0
        for (int currentCounter = 3; currentCounter >= 0; currentCounter--)
        {
            // Shows 3, 2, 1 and 0 for one second each. With the 0.5 second wait, spawning starts
            // 4.5 seconds after Counter begins.
            waveTimerTxt.text = currentCounter.ToString();

            yield return new WaitForSeconds(1f);

        }

        hordeWavePanel.SetTrigger("finishCounter");
        //Once the counter has finished then the enemies will begin to spawn
        StartCoroutine("SpawnController");

        // The recorder gets the one-based wave number, called only if it exists.
        if(ABTest_HordeModeEventRecorder.instance != null)
        {
            ABTest_HordeModeEventRecorder.instance.EnterWave(currentWave + 1);
        }

        

    }

    /// <summary>
    /// Undoes Start's UI changes by hiding the horde panel and showing the radar again when one was
    /// found.
    /// </summary>
    private void OnDisable()
    {
        hordePanel.SetActive(false);

        if (radarPanel != null)
        {
            radarPanel.SetActive(true);
        }
        
    }

    //A method to Find objects that are deactivated in the scene
    GameObject FindDisabledObject(string name)
    {

        // FindObjectsOfTypeAll also returns inactive objects. The first Transform whose name
        // matches is used.
        Transform[] allTransforms = Resources.FindObjectsOfTypeAll<Transform>();
        Debug.LogFormat("Number of objects: {0}", allTransforms.Length);
        for (int i = 0; i < allTransforms.Length; i++)
        {
            if (allTransforms[i].name == name)
            {
                Debug.LogFormat("{0} found", name);
                return allTransforms[i].gameObject;
            }                
        }

        Debug.LogFormat("{0} not found", name);
        // Null means no loaded object has that name.
        return null;
    }
}
