/*
 * Drives the end-of-level results popup. Opening it requests the scores from the point-system
 * controller, fills the labels a tenth of a second later and posts the total to the leaderboard.
 * The Start…Animation handlers count each bonus into the final-score label. Timed Invoke calls
 * then step through an optional highscore banner, an optional gold step and the leaderboard view
 * with its stars. All counts share one target field and one running flag, so only one count
 * coroutine runs at a time. Cancelling jumps straight to the final state, and disabling the object
 * resets animators, positions and flags so the popup can open again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames.BasicApi;

public class ResultScreenController : MonoBehaviour, IPopup
{

	#region serialized variables
	
	[SerializeField] private Text level;
	[SerializeField] private Text pointsCollected;
	[SerializeField] private Text FinishedLevelLabel;
	[SerializeField] private Text dificultyScore;
	[SerializeField] private Text timeBonusScore;
	[SerializeField] private Text levelBonusScore;
	[SerializeField] private Text cubesCollected;
	[SerializeField] private Text goldText;
	[SerializeField] private Text finalScore;
	[SerializeField] private Text finalScoreFly;
	[SerializeField] private Text OverAllScore;
	[SerializeField] private Text CubesScore;
	[SerializeField] private LeaderboardManager leaderboard;
	[SerializeField] private Animator resultScreenAnim;
	[SerializeField] private Animator anim;
	[SerializeField] private Animator leaderboardAnim;
	[SerializeField] private Animator HighscoreAnim;
	[SerializeField] private Animator GlowAnim;
	[SerializeField] private Animator goldAnim;
	[SerializeField] private GameObject Congratulations;
	[SerializeField] private GameObject[] congratulationsText;
	[SerializeField] private GameObject GoldObject;
	[SerializeField] private GameObject finalScoreUI;
	[SerializeField] private Transform bonusesUI;
	[SerializeField] private Transform finalScoreLabelUI;
	[SerializeField] private GameObject[] stars;
	[SerializeField] private GameObject overAllScoreObj;
	[SerializeField] private GameObject totalCubesUI;
	[SerializeField] private Sprite[] starsSprites;
	/// <summary>
	/// Delay in seconds between the steps chained by moveStuffUp; with the default of 2 and the
	/// gold step on, the leaderboard appears 4 seconds after the final score.
	/// </summary>
	[SerializeField] private float timeBetweenScores = 2f;
	[SerializeField] private bool Highscore;
	/// <summary>
	/// Stays true until the final score is shown or the animation is cancelled; while it is false
	/// the bonus handlers and CancelAnimation do nothing, and reset sets it back.
	/// </summary>
	[SerializeField] private bool doItOnce = true;
	/// <summary>
	/// When true the gold step sits between the highscore banner and the leaderboard; when false
	/// the leaderboard follows directly.
	/// </summary>
	[SerializeField] private bool isGoldBonus = true;
	[SerializeField] private GameObject parentCanvas;
	/// <summary>
	/// Seconds each bonus count takes to reach its target.
	/// </summary>
	[SerializeField] private float duration = 0.2f;

	#endregion
	
	#region private variables
	/// <summary>
	/// Sum of the bonus counts shown so far; each bonus handler counts up from it by its own score,
	/// so the handlers accumulate.
	/// </summary>
	int runningScore;
	/// <summary>
	/// Target shared by all counts; calling UpdateScore while a count runs only changes this, and
	/// the running coroutine heads for the new value.
	/// </summary>
	int scoreToUpdateTo;
	UIPoitSystemController UIPointSystem;
	bool doingCoroutine = false;
	
	#endregion

	private void Awake()
	{
		// Registering in Awake lets other components fetch this popup by type; Start then fetches
		// the point-system controller, and the null checks on it let the popup run without one.
		Locator.Add(this, true);
	}

	void Start()
	{
		UIPointSystem = Locator.Get<UIPoitSystemController>();
	}

	private void OnEnable()
	{
		// Registration here pairs with removal in OnDisable; the ABTest_ singletons are told the
		// level finished only if they exist.
		BackButton.AddPopup(this);

		if (ABTest_LevelTimer.instance != null)
		{
			ABTest_LevelTimer.instance.LevelFinished();
		}

		if (ABTest_Level1Measurements.instance != null)
		{
			ABTest_Level1Measurements.instance.Level1Finished();
		}
	}

	private void OnDisable()
	{
		// reset runs on every deactivation, CloseResultsScreen included, so the next opening
		// starts from the initial state.
		reset();
		BackButton.RemovePopup(this);
	}

	public void RemovePopup()
	{
		// Cancelling first stops coroutines and counts before the screen hides; scenes whose name
		// contains "Horde" then go to Menu, all others to LevelSelect.
		CancelAnimation();
		CloseResultsScreen();
		if (SceneManagement.Name.Contains("Horde"))
		{
			SceneManagement.Load("Menu");
		}
		else
		{
			SceneManagement.Load("LevelSelect");
		}
	}

	public void Open()
	{
		// Without a parent canvas nothing opens and no scores are requested.
		if (!parentCanvas) { return; }
		
		parentCanvas.SetActive(true);
		SetUIScores();
		leaderboard.LogIn();
	}

	public void SetUIScores()
	{
		if(UIPointSystem)
		{
			UIPointSystem.GetScores();
		}
		// SetScores runs 0.1 s after GetScores through Invoke by method name, so renaming it
		// breaks this call.
		Invoke("SetScores", 0.1f);
	}

	void SetScores()
	{
		// Scores indices: 0 collected points, 1 level bonus, 2 time bonus, 3 difficulty bonus, 4
		// final total. The final label starts at "0" so the bonus counts can build it up.
		if (UIPointSystem)
		{
			pointsCollected.text = UIPointSystem.Scores[0].ToString();
			dificultyScore.text = UIPointSystem.Scores[3].ToString();
			timeBonusScore.text = UIPointSystem.Scores[2].ToString();
			levelBonusScore.text = UIPointSystem.Scores[1].ToString();
			finalScore.text = "0";
			cubesCollected.text = UIPointSystem.cubesCollected.ToString();
			goldText.text = UIPointSystem.gold.ToString();
			level.text = "Level " + UIPointSystem.level + " Cleared!";
			FinishedLevelLabel.text = "Finish Level " + UIPointSystem.level;
			Highscore = UIPointSystem.highscoreFlag;
			OverAllScore.text = UIPointSystem.overAllScore.ToString();

			ReportScore();
		}
	}

	void ReportScore()
	{
		if (!leaderboard) { return; }

		// Levels 1 to 10 each pick their own ID; any other level keeps the ID set last, so the
		// score goes to that board. Level 3, for example, posts Scores[4] to the level-3 ID.
		switch (UIPointSystem.level)
		{
			case 1:
				leaderboard.leaderboardID = "LEADERBOARD_ID_LEVEL_1";
				break;
			case 2:
				leaderboard.leaderboardID = "LEADERBOARD_ID_LEVEL_2";
				break;
			case 3:
				leaderboard.leaderboardID = "LEADERBOARD_ID_LEVEL_3";
				break;
			case 4:
				leaderboard.leaderboardID = "LEADERBOARD_ID_LEVEL_4";
				break;
			case 5:
				leaderboard.leaderboardID = "LEADERBOARD_ID_LEVEL_5";
				break;
			case 6:
				leaderboard.leaderboardID = "LEADERBOARD_ID_LEVEL_6";
				break;
			case 7:
				leaderboard.leaderboardID = "LEADERBOARD_ID_LEVEL_7";
				break;
			case 8:
				leaderboard.leaderboardID = "LEADERBOARD_ID_LEVEL_8";
				break;
			case 9:
				leaderboard.leaderboardID = "LEADERBOARD_ID_LEVEL_9";
				break;
			case 10:
				leaderboard.leaderboardID = "LEADERBOARD_ID_LEVEL_10";
				break;
		}

		leaderboard.LogIn();
		leaderboard.AddScore(UIPointSystem.Scores[4], leaderboard.leaderboardID);
	}

	#region canvas buttons
	public void StartCounters()
	{
		// Only fires the trigger; counts start when the Start…Animation handlers below are called.
		anim.SetTrigger("CollectingEnemyBlocks");

	}
	public void StartCollectingEnemyBlocksAnimation()
	{
		if (doItOnce)
		{
			GlowAnim.SetTrigger("glow");
			// With runningScore 0 and Scores[0] 150 the final label climbs to 150 over duration
			// seconds; the next three handlers do the same with Scores[1], [2] and [3].
			UpdateScore(runningScore + UIPointSystem.Scores[0], duration, null, runningScore);
		}
	}
	public void StartLevelFinishBonusAnimation()
	{
		if (doItOnce)
		{
			GlowAnim.SetTrigger("glow");
			UpdateScore(runningScore + UIPointSystem.Scores[1], duration, null, runningScore);
		}
	}
	public void StartTimeCompletionBonusAnimation()
	{
		if (doItOnce)
		{
			GlowAnim.SetTrigger("glow");
			UpdateScore(runningScore + UIPointSystem.Scores[2], duration, null, runningScore);
		}
	}
	public void StartDifficultyBonusAnimation()
	{
		if (doItOnce)
		{
			GlowAnim.SetTrigger("glow");
			UpdateScore(runningScore + UIPointSystem.Scores[3], duration, null, runningScore);
		}
	}

	/// <summary>
	/// Not gated by doItOnce; moveStuffUp clears doItOnce, so bonus handlers called after this are
	/// ignored.
	/// </summary>
	public void StartFinalScoreAnimation()
	{
		GlowAnim.SetTrigger("glow");
		finalScore.text = UIPointSystem.Scores[4].ToString();
		finalScoreFly.text = UIPointSystem.Scores[4].ToString();
		moveStuffUp();
	}

	void StartHighScore()
	{
		anim.SetTrigger("HighScore");
	}
	#endregion
	void moveStuffUp()
	{
		// Each branch schedules one Invoke after timeBetweenScores, to the gold step when
		// isGoldBonus is set and to the leaderboard otherwise; the highscore banner is shown first
		// only when Highscore is set.
		doItOnce = false;
		if (Highscore)
		{
			HighscoreAnim.gameObject.SetActive(true);
			if (isGoldBonus)
				Invoke("StartGoldBonusPoints", timeBetweenScores);
			else
				Invoke("StartLeaderboardAnimation", timeBetweenScores);
		}

		else if (isGoldBonus)
		{
			Invoke("StartGoldBonusPoints",timeBetweenScores);
		}
		else
		{
			Invoke("StartLeaderboardAnimation", timeBetweenScores);
		}
	}

	void StartGoldBonusPoints()
	{
		HighscoreAnim.SetTrigger("reset");
		HighscoreAnim.gameObject.SetActive(false);
		GoldObject.SetActive(true);
		Invoke("StartLeaderboardAnimation", timeBetweenScores);
	}
	void StartLeaderboardAnimation()
	{
		HighscoreAnim.gameObject.SetActive(false);
		GetComponent<Animator>().SetTrigger("leaderboard");
		StarAnimation();
	}

	public void SetOverAllScore()
	{
		overAllScoreObj.GetComponent<Animator>().enabled = true;
		// The count runs over one second from the stored overall score before the addition below.
		// With 1000 stored and a final of 250, the label counts 1000→1250 and 1250 is stored and
		// passed to PointSystemManager if one is registered.
		UpdateScore(UIPointSystem.overAllScore + UIPointSystem.Scores[4], 1f,
			() => {
				SetOverallScore();
			}, UIPointSystem.overAllScore, 2);
		UIPointSystem.overAllScore += UIPointSystem.Scores[4];
		PointSystemManager pointSystemManager = Locator.Get<PointSystemManager>();
		if(pointSystemManager)
		{
			pointSystemManager.SetOverallScore(UIPointSystem.overAllScore);
		}
	}

	public void SetLeaderboardValues()
	{
		if (!leaderboard) { return; }
		leaderboard.ClearLeaderboard();
		leaderboard.LoadScores(LeaderboardTimeSpan.AllTime);
	}

	void StarAnimation()
	{
		StartCoroutine(CheckFinalScore(() => {
			SetOverallScore();
		}));
		// Difficulty 0 gives stars 1 and 2 starsSprites[1], difficulty 1 only star 2, and any
		// other value leaves them as they are; reset restores starsSprites[0].
		switch (UIPointSystem.dificulty) 
		{
			case 0:
				stars[1].GetComponent<Image>().sprite = starsSprites[1];
				stars[2].GetComponent<Image>().sprite = starsSprites[1];
				break;
			case 1:
				stars[2].GetComponent<Image>().sprite = starsSprites[1];
				break;
			default:
				break;
		}
		StartCoroutine(StarsAppearance(() => {
			SetOverallScore();
		}));
	}

	public void ShowLeaderboard()
	{
		leaderboard.OnShowLeaderBoard();	
	}

	void SetOverallScore()
	{

	}

	IEnumerator CheckFinalScore(UnityEngine.Events.UnityAction onComplete)
	{
		// Writes Scores[4] into the final label each frame until a frame begins with the label
		// already showing it, then runs onComplete.
		while(int.Parse(finalScore.text) != UIPointSystem.Scores[4])
		{
			finalScore.text = UIPointSystem.Scores[4].ToString();
			yield return null;
		}
		if (onComplete != null)
			onComplete.Invoke();
	}
	IEnumerator StarsAppearance(UnityEngine.Events.UnityAction onComplete)
	{
		// Activates the stars in order, half a second apart.
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(true);
			yield return new WaitForSeconds(0.5f);
		}
		if (onComplete != null)
			onComplete.Invoke();
	}

	void PrepareForLeaderboardAnimation() 
	{
		// Reaches the end state in one step: both final labels show the total and the leaderboard,
		// highscore and gold animators get their triggers before the stars run.
		finalScore.text = UIPointSystem.Scores[4].ToString();
		finalScoreFly.text = UIPointSystem.Scores[4].ToString();
		resultScreenAnim.SetTrigger("leaderboard");
		leaderboardAnim.SetTrigger("open");
		HighscoreAnim.SetTrigger("reset");
		goldAnim.SetTrigger("reset");
		StarAnimation();
	}

	public void CancelAnimation()
	{
		if (doItOnce)
		{
			doItOnce = false;
			// StopAllCoroutines ends any running count without reaching its last line, so
			// doingCoroutine is cleared here or later UpdateScore calls would never start a
			// coroutine.
			StopAllCoroutines();
			doingCoroutine = false;
			anim.SetTrigger("CancelAnimation");
			PrepareForLeaderboardAnimation();
		}
	}

	public void AddGoldCubes()
	{
		int gold = (UIPointSystem) ? UIPointSystem.gold : 0; // Gold collected from the level
		int balance = BlockCurrency.Balance; // Current currency holdings

		// Just save the data first before playing the bonus cubes animation incase the player quits during results screen
		BlockCurrency.Add(gold);

		// Counts the cubes label from the balance read before the Add; holding 40 with 12 gold
		// counts "x 40" to "x 52".
		UpdateScore(balance + gold, 1f,
			() => {
				SetOverallScore();
			}, balance, 1);
		totalCubesUI.GetComponent<Animator>().enabled = true;
	}

	void UpdateScore(int target, float duration, UnityEngine.Events.UnityAction onComplete, int startScore, int UItarget = 0)
	{
		scoreToUpdateTo = target;
		// While a count runs, the new duration, onComplete, start value and label choice are
		// dropped and only the target changes.
		if (!doingCoroutine)
		{
			StartCoroutine(IE_UpdateScore(duration, onComplete, UItarget, startScore));
		}
	}

	IEnumerator IE_UpdateScore(float duration, UnityEngine.Events.UnityAction onComplete, int UItarget, int scoreNumber)
	{
		doingCoroutine = true;
		float startValue = scoreNumber;
		float lerpedScore = scoreNumber;

		float t = 0;
		while (scoreNumber != scoreToUpdateTo)
		{
			// Mathf.Lerp clamps t to 1, so after about duration seconds the value equals the
			// target and the loop ends. deltaTime is scaled, so the count halts while
			// Time.timeScale is 0.
			t += Time.deltaTime / duration;
			lerpedScore = Mathf.Lerp(startValue, scoreToUpdateTo, t);
			scoreNumber = (int)lerpedScore;
			// UItarget 0 writes runningScore and the final label, 1 the cubes label, and any other
			// value the overall label.
			if (UItarget == 0)
			{
				runningScore = scoreNumber;
				finalScore.text = scoreNumber.ToString();
			}
			else if (UItarget == 1)
				CubesScore.text = "x " + scoreNumber;
			else
				OverAllScore.text = scoreNumber.ToString();

			yield return null;
		}
		if (onComplete != null)
			onComplete.Invoke();
		doingCoroutine = false;
	}

	public void CloseResultsScreen()
	{
		// Deactivating this object runs OnDisable, which resets the popup and unregisters it from
		// BackButton.
		gameObject.SetActive(false);
		parentCanvas.gameObject.SetActive(false);
	}

	public void PauseGame()
	{
		// With timeScale 0, the Invoke delays, WaitForSeconds waits and score counts all stop;
		// NextLevel sets the scale back to 1.
		Time.timeScale = 0;
	}

	#region level complete buttons

	public void GoHome()
	{
		UIManager uIManager = Locator.Get<UIManager>();

		// Uses the UI manager's loader when both exist and otherwise loads Menu directly.
		if(!uIManager || !uIManager.Loader)
		{
			SceneManagement.LoadAsync("Menu");
			return;
		}

		uIManager.Loader.LoadAsync("Menu");
	}
	public void Retry()
	{
		UIManager uIManager = Locator.Get<UIManager>();

		if (!uIManager || !uIManager.Loader)
		{
			// Without a loader the scene reloads by build index; with one the canvas is hidden
			// first and the scene reloads by name.
			SceneManagement.LoadAsync(SceneManagement.Active.buildIndex);
			return;
		}

		parentCanvas.SetActive(false);
		uIManager.Loader.LoadAsync(SceneManagement.Name);
	}

	public void NextLevel()
	{
		Debug.LogFormat("Current Level Name: {0}", SceneManagement.Name);
		Time.timeScale = 1;

		UIManager uIManager = Locator.Get<UIManager>();
		LaunchController launchController = Locator.Get<LaunchController>();
		int nextLevelIndex = SceneManagement.LevelIndex + 1;

		parentCanvas.SetActive(false);
		// Until GameFinished is 1, the next index is stored as LevelToZoom with ComesFromMenu set
		// to 1.
		if(PlayerPrefs.GetInt("GameFinished") != 1)
		{
			PlayerPrefs.SetInt("LevelToZoom", nextLevelIndex);
			PlayerPrefs.SetInt("ComesFromMenu", 1);
		}
		else
		{
			PlayerPrefs.SetInt("ComesFromMenu", 0);
		}

		// With 10 levels, level 9 gives index 10 and goes on, while level 10 gives 11, marks
		// GameFinished and returns to Menu or LevelSelect.
		if (nextLevelIndex < launchController.levelCount + 1)
		{
			Debug.LogFormat("next level index: {0}, levelCount: {1}", nextLevelIndex, launchController.levelCount + 1);
			// Without a UI manager there is no rate-us prompt to lead on, so the next scene loads.
			if (!uIManager)
			{
				SceneManagement.LoadAsync(SceneManagement.Index + 1);
				return;
			}
			// With a UI manager only the rate-us object is shown; no scene is loaded here.
			uIManager.rateUsGameObject.SetActive(true);
		}
		else
		{
			PlayerPrefs.SetInt("GameFinished", 1);
			if (SceneManagement.Name.Contains("Horde"))
			{
				SceneManagement.Load("Menu");
			}
			else
			{
				SceneManagement.Load("LevelSelect");
			}
		}
	}
	#endregion

	void reset()
	{
		// Zeroing runningScore makes the next bonus counts start from nothing; doItOnce set to
		// true below re-arms the bonus handlers and CancelAnimation.
		runningScore = 0;
		Animator anim = GetComponent<Animator>();
		if(anim && anim.isInitialized) {
			anim.SetTrigger("reset");
		}

		if (this.anim.isInitialized)
		{
			this.anim.SetTrigger("reset");
		}
		if(leaderboardAnim.isInitialized) {
			leaderboardAnim.SetTrigger("reset");
		}
		leaderboardAnim.gameObject.SetActive(false);
		HighscoreAnim.SetTrigger("reset");
		HighscoreAnim.gameObject.SetActive(false);
		goldAnim.SetTrigger("reset");
		overAllScoreObj.GetComponent<Animator>().enabled = false;
		finalScoreUI.SetActive(false);
		// The bonuses block and the final-score label go back to fixed local positions.
		bonusesUI.localPosition = new Vector3(0, 0, 0);
		finalScoreLabelUI.localPosition = new Vector3(0, 14.47499f, 0);
		goldAnim.gameObject.SetActive(false);
		doItOnce = true;
		// Deactivation stopped any running count.
		doingCoroutine = false;
		stars[1].GetComponent<Image>().sprite = starsSprites[0];
		stars[2].GetComponent<Image>().sprite = starsSprites[0];
		GoldObject.SetActive(false);
		totalCubesUI.GetComponent<Animator>().enabled = false;
	}
}
