/*
 * Starts the DeltaDNA SDK in Awake with the serialized environment key and URLs, so it runs before
 * Start makes its request. Start finds the fallback object if none is assigned, hides it, and
 * requests the "logoScreenShowed" engagement. A non-empty response has its "parameters" entry
 * passed as JSON to BalanceCentral, and an empty or null one shows the fallback object.
 */
using System.Collections.Generic;
using DeltaDNA;
using UnityEngine;

public class ABTest_LoadBalanceSettings : MonoBehaviour {
	[SerializeField] GameObject loadBalanceSettings;

	[SerializeField] string ENVIRONMENT_KEY = string.Empty;
	[SerializeField] string COLLECT_URL = string.Empty;
	[SerializeField] string ENGAGE_URL = string.Empty;

    GameObject loadBalanceSettingsParent;


    void Awake() {

        DDNA.Instance.ClientVersion = "1.0.0";
		DDNA.Instance.StartSDK(ENVIRONMENT_KEY, COLLECT_URL, ENGAGE_URL);
	}

	void Start() {

        if(loadBalanceSettings == null)
        {
            loadBalanceSettingsParent = GameObject.Find("LoadBalanceSettingsParent");
            var allObjects = loadBalanceSettingsParent.GetComponentsInChildren<Transform>(true);
            // GetComponentsInChildren includes the parent's own Transform at index 0, so index 1
            // is its first descendant. Passing true includes inactive ones.
            loadBalanceSettings = allObjects[1].gameObject;
            loadBalanceSettings.SetActive(false);
        }

        //Send an engagement with the plugin. The settings are saved and passed to the BalanceCentral class
        GetLoadBalanceSettings();
	}

    void GetLoadBalanceSettings()
    {
        DeltaDNA.Engagement engagement = new DeltaDNA.Engagement("logoScreenShowed");
        engagement.AddParam("decision_logoScreenNumber", 1);

        DDNA.Instance.RequestEngagement(engagement, response => {
            // Serializing and then deserializing turns the response into a plain MiniJSON
            // dictionary.
            string JSONstring = MiniJSON.Json.Serialize(response);


            if (response != null && response.Count > 0)
            {

                //Build a dictionary and pass it to the script that manages the plugin.
                Dictionary<string, System.Object> objectList = (Dictionary<string, System.Object>)MiniJSON.Json.Deserialize(JSONstring);

                // Stays empty when the response has no "parameters" key, and the empty string is
                // then passed on.
                string parametersJSONString = string.Empty;

                foreach (KeyValuePair<string, System.Object> pair in objectList)
                {
                    if (pair.Key == "parameters")
                    {
                        parametersJSONString = MiniJSON.Json.Serialize(pair.Value);
                    }
                }

                BalanceCentral.instance.UseNewSettings(parametersJSONString);
            }
            else 
            {
                  // The fallback object is shown when the request gives no response.
                  loadBalanceSettings.SetActive(true);
            }
           



        });
    }

}
