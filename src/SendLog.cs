/*
 * Posts the log string as the action form field to postDataURL when the object starts, and again
 * whenever SendPlayerAILog is called. It then writes either the response text or the error to the
 * console.
 */
using UnityEngine;
using System.Collections;

public class SendLog : MonoBehaviour {

	public string postDataURL = "http://www.gamelogs.example/TopGame/PlayerAI/WriteLog.php";
	public string log = "No log added";
	string url = string.Empty;
	// Use this for initialization
	void Start () {
		SendPlayerAILog();
	}
	
    public void SendPlayerAILog()
    {
		StartCoroutine(PostData( log ));
    }

	IEnumerator PostData(string action)
	{
		// A random number is added as the var query value so each request URL differs, for example
		// ?var=0.4172.
		url = string.Format("{0}?var={1}", postDataURL, Random.value.ToString());
		Debug.Log("URL: "+url);
		WWWForm form = new WWWForm();
		form.AddField("action", action );
		
		WWW www = new WWW(url, form);
		Debug.Log("SendingData");
		yield return www;
		
		Debug.Log("receiving feedback");
		if (www.error != null)
		{
			Debug.Log("There was an error saving data: " + www.error);
		}
		else
		{
			Debug.Log(www.text);
		}
		// Runs after the yield, once the request has finished.
		www.Dispose();
	}
}
