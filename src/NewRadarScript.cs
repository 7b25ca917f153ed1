using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each blip is a child of navRadar with a NavBlipReference to its target and one "Arrow" image
/// child at index 0. Setup waits javanTime seconds after start or a level load.
/// </summary>
public class NewRadarScript : MonoBehaviour
{
	FPSPlayer player;
	EnemyManager enemyManager;
	GameObject npcVehiclesHolder;
	#region Variables

	// Radar properties
	[SerializeField] [Header("Radar properties")]
	int distance; // How far will the enemy blip appear on the radar view
	[SerializeField] bool mapRotation; // should the whole map or only the compass rotate.
	[SerializeField] bool shouldEdge; // should the blip go to the edge when off distance
	[SerializeField] Sprite navSprites; // This sprite is applied to the blips
	[SerializeField] Image navCompass; // This is the rotating compass sprite so that the player can tell whats left or right
	[SerializeField] Image navRadar; // This holds the blips instantiating on it
	
	// Enemies Height checking properties
	[SerializeField] [Header("Heights check")]
	float timeForChecking; // How much time interval between height check updates
	[SerializeField] float heightToCheck; // how much low or high enemies should be to show arrows
	[SerializeField] Color upArrowColor; // color of "up" arrows
	[SerializeField] Color downArrowColor; // color of "down" arrows
	[SerializeField] Sprite upArrow; // visual sprites for up
	[SerializeField] Sprite downArrow; // visual sprites for down
	[SerializeField] float arrowsSize; // the size of arrows for all the normal player enemies
	
	
	//Special Enemies: Tanks and Helicopters
	[SerializeField] [Header("Special enemies")]
	public bool hasSpecialEnemy;
	[SerializeField] Color specialEnemyColor; // BlipNav normalized map color
	[SerializeField] Color specialUpArrowColor; // upArrow normalized map color
	[SerializeField] Color specialDownArrowColor; // downArrow normalized map color
	[SerializeField] float specialArrowSize; // the size of arrows for special enemies
	Transform[] npcVehicles; // will hold NPCVehicles elements childs
	List<Transform> vehiclesList; // Will be used to add to vehiclesList those who are named "Tank" or "NPC-Helicopter"
	bool  npcVehiclesExist; // is there an NPCVehicles GameObject on the scene or not
	bool simpleScene = true;
	bool notSimpleScene;
	bool allAtOnce;
	
	
	float timeOfChecking;
	float timeForAllAtOnce;
	/// <summary>
	/// Delay in seconds before RadarScene runs once. It is counted in Update.
	/// </summary>
	float javanTime = 1f;


	/// <summary>
	/// Set or get the distance property of the radar
	/// </summary>
	public int Distance { get { return distance; } set { distance = value; } }
	#endregion
	
	
	#region Function Zones
	// Use this for initialization
	void Start()
	{
		timeOfChecking = 0;
		timeForAllAtOnce = 0;
		allAtOnce = true;
        notSimpleScene = false;
	}

    /// <summary>
    /// Resets the same state as Start, so the radar is built again after every scene load. With
    /// notSimpleScene false, Update does not read player until the rebuild.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        timeOfChecking = 0;
		timeForAllAtOnce = 0;
		allAtOnce = true;
		notSimpleScene = false;
		
	}

	/// <summary>
	/// The length check keeps Name[5] in range. "Tutorial" is 8 characters, so it passes the check
	/// too.
	/// </summary>
	void RadarScene()
	{
		//only scenes with a number at position 5 of their name, or the tutorial, get the radar
		if (SceneManagement.Name.Length >= 6 && (char.IsNumber(SceneManagement.Name[5]) || SceneManagement.Name == "Tutorial"))
		{
			//first destroy all touch input joystick bases and points
			DestroyBases();

			player = Locator.Get<FPSPlayer>();
			enemyManager = Locator.Get<EnemyManager>();

			//check if we do have special enemies in our scene
			if (hasSpecialEnemy)
			{
				// A new list for each scene, so transforms from a previous scene are not kept.
				vehiclesList = new List<Transform>();
				//search for npcVehicles holder
				npcVehiclesHolder = GameObject.Find("NPCVehicles");

				//if the gameobject exists
				if (npcVehiclesHolder)
				{
					npcVehiclesExist = true;
					//find tank enemies and put in the our list to call them later
					npcVehicles = npcVehiclesHolder.GetComponentsInChildren<Transform>();
					for (int i = 0; i < npcVehicles.Length; i++)
					{
						if (npcVehicles[i].name == "Tank" || npcVehicles[i].name == "NPC-Helicopter")
						{
							vehiclesList.Add(npcVehicles[i]);
						}
					}
				}
				else
				{
					npcVehiclesExist = false;
				}
			}

			//if Enemies holder and FPSPlayer holder exist, is not simple then start the radar
			if (player && enemyManager)
			{
				// If either is missing, notSimpleScene stays false and the radar never updates in
				// this scene.
				StartTheRadar();
			}
		}
		
	}

	//Start the radar ...
	public void StartTheRadar()
	{
		//Instantiate our RadarBlips to their places
		InstantiateRadarBlips();
		
		//Instantiate npc tanks and helicopters if they exist
		if (hasSpecialEnemy && npcVehiclesExist)
			InstantiateSpecialEnemies();
		
		// Set last, so Update only drives the radar once the blips exist.
		notSimpleScene = true;
	}
	/// <summary>
	/// Destroy runs at the end of the frame, so childCount does not shrink during the loop and
	/// every child is removed.
	/// </summary>
	void DestroyBases()
	{
		//first destroy all touch input joystick bases and points
		for(int i = 0; i < transform.childCount; i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
	}
	//Check if the enemy is way above or below the player so that the blip shows arrow
	void Update()
	{

        // One-shot timer: RadarScene runs on the first frame after more than javanTime seconds.
        if(allAtOnce)
        {
			timeForAllAtOnce += Time.deltaTime;
			if(timeForAllAtOnce > javanTime)
				{
					allAtOnce = false;
					RadarScene();
				}
		}

		if (notSimpleScene)
		{
			timeOfChecking += Time.deltaTime;

			// Height arrows refresh at most once per timeForChecking. A value of zero or less
			// refreshes them every frame.
			if (timeOfChecking > timeForChecking)
			{
			    CheckPlayerFromHeight();
			    timeOfChecking = 0;
			}

			//Rotate the map or compass to show where you are ...
			if (mapRotation)
			{
			    Vector3 mapAngles = new Vector3(0, 0, player.transform.eulerAngles.y);
			    transform.eulerAngles = mapAngles;
			}
			else
			{
			    Vector3 compassAngles = new Vector3(0, 0, -player.transform.eulerAngles.y);
			    navCompass.transform.eulerAngles = compassAngles;
			}

			UpdateBlipPosition();
		}
		
		
	}

	void CheckPlayerFromHeight()
	{
		
		// Above or below the player by more than heightToCheck shows an arrow and hides the blip
		// image. A target exactly at the threshold counts as level.
		int childs = navRadar.transform.childCount;
		for (int i = 0; i < childs; i++)
		{
			Transform blip = navRadar.transform.GetChild(i);
			// Every navRadar child must have a NavBlipReference and a child at index 0, or this
			// throws.
			Transform target = blip.GetComponent<NavBlipReference>().m_NavBlipReference;
			Transform arrow = blip.GetChild(0);

			if (target)
			{
				//if the enemy position is higher than that of FPSPlayer
				//up arrow -> on this blip
				if (target.position.y > player.transform.position.y + heightToCheck)
				{
					//disable mainblip image
					blip.gameObject.GetComponent<Image>().enabled = false;

					//set the up sprite image
					arrow.GetComponent<Image>().sprite = upArrow;
					
					// Special blips are recognised only by name. The name includes the vehicle's
					// object name, for example "Tank".
					if (blip.name.Contains("Tank") || blip.name.Contains("Helicopter"))
					{
						//because it is a special enemy so we need at least change its size
						arrow.localScale = new Vector3(specialArrowSize, specialArrowSize, specialArrowSize);
						arrow.GetComponent<Image>().color = specialUpArrowColor;
					}
					else //a normal enemy uses the normal arrow size and color
					{
						arrow.localScale = new Vector3(arrowsSize, arrowsSize, arrowsSize);
						arrow.GetComponent<Image>().color = upArrowColor;
					}

					arrow.gameObject.SetActive(true);
				}
				//if the enemy position is lower than that of FPSPlayer
				//down arrow -> this blip
				else if (target.position.y < player.transform.position.y - heightToCheck)
				{
					blip.gameObject.GetComponent<Image>().enabled = false;
					arrow.GetComponent<Image>().sprite = downArrow;
					
					if (blip.name.Contains("Tank") || blip.name.Contains("Helicopter"))
					{
						arrow.localScale = new Vector3(specialArrowSize, specialArrowSize, specialArrowSize);
						arrow.GetComponent<Image>().color = specialDownArrowColor;
					}
					else
					{
						arrow.localScale = new Vector3(arrowsSize, arrowsSize, arrowsSize);
						arrow.GetComponent<Image>().color = downArrowColor;
					}

					arrow.gameObject.SetActive(true);
				}
				else
				{
					blip.gameObject.GetComponent<Image>().enabled = true;
					arrow.gameObject.SetActive(false);
				}
			}
		}
	}

	void UpdateBlipPosition()
	{
		#region Local Variables

		int count = navRadar.transform.childCount;

		#endregion
		
		#region For loop

		for (int i = 0; i < count; i++)
		{
			
			#region Nav Blip elements of Nav Radar
			
			Transform blip = navRadar.transform.GetChild(i);
			
			#endregion
			
			#region Nav Blip reference of the blip (the enemy)

			Transform target = blip.GetComponent<NavBlipReference>().m_NavBlipReference;
			#endregion
			
			if (target)
			{
				// Keeps blips upright whichever way the radar or compass is rotated.
				blip.transform.rotation = Quaternion.LookRotation(Vector3.forward);

				#region Only take care of enemies up to our radar distance property
				// Squared 3D distance, height included, so no square root is needed. For example,
				// distance 50 compares against 2500.
				if (Vector3.SqrMagnitude(target.position - player.transform.position) <= distance * distance)
				{
					if (!blip.gameObject.activeSelf)
						blip.gameObject.SetActive(true);
					blip.localPosition = ReturnPointForCompassAndMapRotation(blip.GetComponent<NavBlipReference>().m_NavBlipReference.position);
				}
				else
				if (blip.GetComponent<NavBlipReference>().m_EdgeMode)
				{
					blip.gameObject.SetActive(true);
					blip.localPosition = ReturnPointForCompassAndMapRotation(blip.GetComponent<NavBlipReference>().m_NavBlipReference.position);
					// Clamps to a circle of radius distance. For example, an offset of (30,40)
					// with distance 20 becomes (12,16).
					blip.localPosition = blip.localPosition.normalized * distance;
				}
				else if (blip.gameObject.activeSelf)
					blip.gameObject.SetActive(false);
				#endregion
			}
			else
			{
				// Blips whose target was destroyed are hidden, not removed.
				if (blip.gameObject.activeSelf)
					blip.gameObject.SetActive(false);
			}
			
		}
		#endregion
	}

	void InstantiateRadarBlips()
	{
		#region Local Variables

		Transform enemy;

		#endregion
		
		#region For Statement

		// Null entries are skipped and get no blip.
		for (int i = 0; i < enemyManager.Children; i++)
		{
			
			#region Get the enemy
			
			enemy = enemyManager[i];
			if (!enemy)
				continue;
			#endregion
			
			#region Create the new blip
			
			GameObject blip = new GameObject();
			// GameObject's ToString gives its name plus type, for example "NavMesh_Tank
			// (UnityEngine.GameObject)".
			blip.name = "NavMesh_" + enemy.gameObject;
			blip.transform.parent = navRadar.transform;
			blip.transform.localScale = new Vector3(.05f, .05f, .05f);
			blip.transform.localPosition = ReturnPointForCompassAndMapRotation(enemy.position);
			
			#endregion
			
			#region Create NavBlip considerations
			
			blip.AddComponent<Image>().sprite = navSprites;
			blip.AddComponent<NavBlipReference>().m_NavBlipReference = enemy;

			if (shouldEdge)
				blip.GetComponent<NavBlipReference>().m_EdgeMode = true;
			else
				blip.GetComponent<NavBlipReference>().m_EdgeMode = false;
			
			
			// Starts hidden when out of range, even in edge mode. Update shows edge blips again on
			// the next frame.
			if (Vector3.SqrMagnitude(player.transform.position - enemy.position) > distance * distance)
				blip.SetActive(false);
			#endregion


			#region Create Arrow considerations
			
			GameObject arrow = new GameObject();
			arrow.name = "Arrow";
			arrow.transform.parent = blip.transform;
			arrow.transform.localScale = new Vector3(arrowsSize, arrowsSize, arrowsSize);
			arrow.transform.localPosition = Vector3.zero;
			arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
			arrow.AddComponent<Image>().sprite = upArrow;
			arrow.GetComponent<Image>().color = upArrowColor;
			arrow.SetActive(false);
			#endregion
		}
		#endregion
	}
	
	void InstantiateSpecialEnemies()
	{
		#region if condition

		if (vehiclesList != null && vehiclesList.Count > 0)
		{
		#endregion
			
			#region For loop

			for (int i = 0; i < vehiclesList.Count; i++)
			{

				Transform vehicle = vehiclesList[i];

				// Vehicles inactive at setup get no blip, and none is added later.
				if (vehicle && vehicle.gameObject.activeInHierarchy && vehicle.gameObject.name != "WayPoints")
				{
					
					#region Create the new blip
			
					GameObject blip = new GameObject();
					blip.name = "NavMesh_" + vehicle.gameObject;
					blip.transform.parent = navRadar.transform;
					// Special blips are twice the scale of normal ones (.1 against .05).
					blip.transform.localScale = new Vector3(.1f, .1f, .1f);
					blip.transform.localPosition = ReturnPointForCompassAndMapRotation(vehicle.position);
					
					#endregion

					#region Create NavBlip considerations

					blip.AddComponent<Image>().sprite = navSprites;
					blip.GetComponent<Image>().color = specialEnemyColor;
					blip.AddComponent<NavBlipReference>().m_NavBlipReference = vehicle;

					if(shouldEdge)
						blip.GetComponent<NavBlipReference>().m_EdgeMode = true;
					else
						blip.GetComponent<NavBlipReference>().m_EdgeMode = false;
					
					
					if(Vector3.SqrMagnitude(player.transform.position - vehicle.position) > distance * distance)
						blip.SetActive(false);
					#endregion

					#region Create Arrow considerations
					GameObject  arrow = new GameObject();
					arrow.name = "Arrow";
					arrow.transform.parent = blip.transform;
					arrow.transform.localScale = new Vector3(specialArrowSize, specialArrowSize, specialArrowSize);
					arrow.transform.localPosition = Vector3.zero;
					arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
					arrow.AddComponent<Image>().sprite = upArrow;
					arrow.GetComponent<Image>().color = specialUpArrowColor;
					arrow.SetActive(false);
					#endregion

				}
			}			
			#endregion
		}
	}
	#endregion
	
	#region Functions

	/// <summary>
	/// Drops height and maps world x/z straight to radar x/y at one world unit per radar unit. For
	/// example, player (10,0,10) and target (13,5,14) give (3,4). Rotation comes from rotating the
	/// radar transform, not from here.
	/// </summary>
	Vector2 ReturnPointForCompassAndMapRotation(Vector3 worldPosition)
	{
		Vector3 offset = worldPosition - player.transform.position;

		return new Vector2(offset.x, offset.z);
	}
	#endregion
}
