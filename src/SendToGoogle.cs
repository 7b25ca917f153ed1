/*
 * Collects a level's play statistics and posts them as one form response to BASE_URL. SetData
 * stores the values along with the app identifier, the version and ReadLoadBVC.BVC, then calls
 * Send. Pressing U also calls Send with whatever is stored, so any unset fields go out as "no
 * data". Send posts only while onlyOnce is true and then clears it, and Update sets it back two
 * seconds later, so calls made within that window are dropped. The first Awake sets Instance and
 * later ones leave it unchanged.
 */
using UnityEngine;
using System.Collections;

public class SendToGoogle : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it pointing at that first one.
    /// </summary>
    public static SendToGoogle Instance;
    /// <summary>
    /// Seconds since the last accepted Send; it counts only while onlyOnce is false.
    /// </summary>
    private float timerOnlyOnce = 0;

    /// <summary>
    /// Each of these fields defaults to "no data", which is the value posted for anything SetData
    /// has not yet supplied.
    /// </summary>
    string Name = "no data";
    string version = "no data";
    string BVC = "no data";
    string Level = "no data";
    string TimeToFinishLevel = "no data";
    string AmmoWatchesLog = "no data";
    string DeathWatchesLog = "no data";
    string WeaponsPickedLog = "no data";
    string AmmosPickedLog = "no data";
    string HealthsPickedLog = "no data";
    string ShotsFiredLog = "no data";
    string AccuracyLog = "no data";
    string AverageDieTimeLog = "no data";
    string LowDieTimeLog = "no data";
    string deathTimeArray = "no data";
    string deathPlacesString = "no data";
    string AverageAmmoTimeLog = "no data";
    string LowAmmoTimeLog = "no data";
    string AmmoPlaceLowLog = "no data";
    string ammoPlacesString = "no data";
    string DistanceBtwDeaths = "no data";
    string DistanceBtwAmmo = "no data";
    string MapURL = "no data";
    string RealAccuracy = "no data";

    /// <summary>
    /// True while a send may go out. It is serialized, so setting it false in the inspector blocks
    /// the first send until Update has counted two seconds.
    /// </summary>
    [SerializeField]
    private bool onlyOnce = true;
    [SerializeField]
    private string BASE_URL = "https://docs.google.com/forms/d/e/YOUR_FORM_ID/formResponse";

    void Awake()
    {
        if (Instance)
        {
            return;
        }
        Instance = this;
    }

    void Update()
    {
        if (!onlyOnce)
        {
            // Uses scaled deltaTime, so the two-second cooldown stalls while Time.timeScale is 0.
            timerOnlyOnce += Time.deltaTime;
            if (timerOnlyOnce > 2)
            {
                timerOnlyOnce = 0;
                onlyOnce = true;
            }
        }

        if (Input.GetKeyDown(KeyCode.U))
        {
            Debug.LogFormat("<color=blue>Sending data to google</color>");
            Send();
        }
    }

    /// <summary>
    /// Parameters map one-to-one onto the fields, in order. A second SetData within the cooldown
    /// still stores its values, but they are only posted by the next Send that gets through.
    /// </summary>
    public void SetData(string level_G,
    string timeLog_G,
    string AmmoWatchesLog_G,
    string DeathWatchesLog_G,
    string WeaponsPickedLog_G,
    string AmmosPickedLog_G,
    string HealthsPickedLog_G,
    string ShotsFiredLog_G,
    string AccuracyLog_G,
    string AverageDieTimeLog_G,
    string LowDieTimeLog_G,
    string deathTimeArray_G,
    string deathPlacesString_G,
    string AverageAmmoTimeLog_G,
    string LowAmmoTimeLog_G,
    string AmmoPlaceLowLog_G,
    string ammoPlacesString_G,
    string DistanceBtwDeaths_G,
    string DistanceBtwAmmo_G,
    string MapFullURL_G,
    string realAccuracy_G)
    {
        Name = Application.identifier;
        version = Application.version;
        BVC = ReadLoadBVC.BVC;
        Level = level_G;
        TimeToFinishLevel = timeLog_G;
        AmmoWatchesLog = AmmoWatchesLog_G;
        DeathWatchesLog = DeathWatchesLog_G;
        WeaponsPickedLog = WeaponsPickedLog_G;
        AmmosPickedLog = AmmosPickedLog_G;
        HealthsPickedLog = HealthsPickedLog_G;
        ShotsFiredLog = ShotsFiredLog_G;
        AccuracyLog = AccuracyLog_G;
        AverageDieTimeLog = AverageDieTimeLog_G;
        LowDieTimeLog = LowDieTimeLog_G;
        deathTimeArray = deathTimeArray_G;
        deathPlacesString = deathPlacesString_G;
        AverageAmmoTimeLog = AverageAmmoTimeLog_G;
        LowAmmoTimeLog = LowAmmoTimeLog_G;
        AmmoPlaceLowLog = AmmoPlaceLowLog_G;
        ammoPlacesString = ammoPlacesString_G;
        DistanceBtwDeaths = DistanceBtwDeaths_G;
        DistanceBtwAmmo = DistanceBtwAmmo_G;
        MapURL = MapFullURL_G;
        RealAccuracy = realAccuracy_G;
        Send();
    }

    /// <summary>
    /// Hands the current field values to Post as arguments when the coroutine starts, so later
    /// SetData calls do not alter a request already in flight.
    /// </summary>
    public void Send()
    {

        if (onlyOnce)
        {
            onlyOnce = false;
            StartCoroutine(Post(Name,
                version,
                BVC,
                Level,
                TimeToFinishLevel,
                AmmoWatchesLog,
                DeathWatchesLog,
                WeaponsPickedLog,
                AmmosPickedLog,
                HealthsPickedLog,
                ShotsFiredLog,
                AccuracyLog,
                AverageDieTimeLog,
                LowDieTimeLog,
                deathTimeArray,
                deathPlacesString,
                AverageAmmoTimeLog,
                LowAmmoTimeLog,
                AmmoPlaceLowLog,
                ammoPlacesString,
                DistanceBtwDeaths,
                DistanceBtwAmmo,
                MapURL,
                RealAccuracy));
        }

    }



    /// <summary>
    /// Each value is posted under a fixed entry key. Moving a value to a different AddField line
    /// sends it under another entry's key.
    /// </summary>
    IEnumerator Post(string name,
        string version,
        string bvc,
        string level,
        string timeLog,
        string AmmoWatchesLog,
        string DeathWatchesLog,
        string WeaponsPickedLog,
        string AmmosPickedLog,
        string HealthsPickedLog,
        string ShotsFiredLog,
        string AccuracyLog,
        string AverageDieTimeLog,
        string LowDieTimeLog,
        string deathTimeArray,
        string deathPlacesString,
        string AverageAmmoTimeLog,
        string LowAmmoTimeLog,
        string AmmoPlaceLowLog,
        string ammoPlacesString,
        string DistanceBtwDeaths,
        string DistanceBtwAmmo,
        string MapURL,
        string RealAccuracy)
    {

        WWWForm form = new WWWForm();
        form.AddField("entry.643253983", name);
        form.AddField("entry.1536995864", version);
        form.AddField("entry.728566669", bvc);
        form.AddField("entry.1891192937", level);
        form.AddField("entry.273792491", timeLog);
        form.AddField("entry.940789225", AmmoWatchesLog);
        form.AddField("entry.1285771376", DeathWatchesLog);
        form.AddField("entry.1112704049", WeaponsPickedLog);
        form.AddField("entry.751195323", AmmosPickedLog);
        form.AddField("entry.1485494873", HealthsPickedLog);

        form.AddField("entry.1709031375", ShotsFiredLog);
        form.AddField("entry.464646996", AccuracyLog);

        form.AddField("entry.1428747630", AverageDieTimeLog);
        form.AddField("entry.48208257", LowDieTimeLog);
        
        form.AddField("entry.149706360", deathTimeArray);
        form.AddField("entry.1962661042", deathPlacesString);
        form.AddField("entry.260279047", AverageAmmoTimeLog);
        form.AddField("entry.1016256643", LowAmmoTimeLog);
        form.AddField("entry.611810427", AmmoPlaceLowLog);
        form.AddField("entry.2089447108", ammoPlacesString);

        form.AddField("entry.1097706292", DistanceBtwDeaths);
        form.AddField("entry.1118889163", DistanceBtwAmmo);

        form.AddField("entry.1043418432", MapURL);
        form.AddField("entry.1856912743", RealAccuracy);

        // The encoded form body is sent as the request data, and the request starts as soon as the
        // WWW is constructed.
        WWW www = new WWW(BASE_URL, form.data);

        // Logged when the request starts, before the yield waits for it to finish.
        Debug.LogFormat("<color=green>Data sent to google</color>");
        yield return www;
        www.Dispose();

    }

}
