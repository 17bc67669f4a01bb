/*
 * Drives the player's ball during a level: it resets the ball at the start block, runs a countdown
 * before input is accepted, turns joystick input into physics force relative to one of four camera
 * headings, follows the ball with the camera and keeps the running score. The finished flag splits
 * the work: while it is false, FixedUpdate scores, steers and chases the ball; while it is true,
 * LateUpdate orbits the camera around the level centre that LevelEditor provides. Start calls
 * Clear, which picks the camera heading, empties checkpoints and bonus entries and sets force and
 * mass for the ball type. Finish and Exit fill the end window, store cups in PlayerPrefs, report
 * to VK, and handle banner and interstitial ads and Everyplay recording.
 */
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

public class BallController : MonoBehaviour 
{
	// Core
	public GameGUI gui;
	/// <summary>
	/// Stays true while play is stopped: during the reset inside Clear, and after Finish or Exit;
	/// FixedUpdate skips scoring, steering and the chase camera while it is set.
	/// </summary>
	public bool finished;
	public GameObject myBall;
	public GameObject shadow;
	// Ball types
	public int currentType = 0;
	public Material[] materials;
	public float[] maximumForce;
	public float[] masses;
	/// <summary>
	/// Per-axis force applied this step: maximumForce for the type, divided by 3 while the buoyancy
	/// component reports the ball in water.
	/// </summary>
	public float current;
	//Hats
	public GameObject[] hats;
	public GameObject currentHat;
	// Level objects
	public int cameraRotation = 0;
	public GameObject ballCellsPrefab;
	public List<Checkpoint> checkpoints;
	public StartBlock start;
	public List<ExtraPoints> extraPoints;
	public int realScore;
	/// <summary>
	/// Kept in units of 2.3 per displayed point: base 1725 is 750 points, each bonus adds 287.5
	/// (125 points) and each second costs 2.3 (one point).
	/// </summary>
	public float score = 1725f;
	float timeStart;
	bool canRide;
	LevelEditor editor;
	public ObjectByoacity oB;
	public float[] byoacityArray;
	public float[] upDisplaceArray;
	public Vector3 averagePosition;
	Vector3 lastLookRotation;
	public float backOffset = 4f;
	public float upOffset = 2f;
	VK vk;
	BannerView bannerView;
	InterstitialAd interstitial;
	bool recordIsSupported;
	/// <summary>
	/// Joy pref 0, which is also the value when unset, shows two separate stick widgets; any other
	/// value shows the single combined stick that FixedUpdate prefers when it is active.
	/// </summary>
	private void Start()
	{
		Everyplay.ReadyForRecording += OnReadyForRecording;
		string adUnitId = "ca-app-pub-0000000000000000/0000000000";
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);

		if(PlayerPrefs.GetInt("Joy") == 0)
		{
			gui.joyH.gameObject.SetActive(true);
			gui.joyV.gameObject.SetActive(true);
			gui.joyO.gameObject.SetActive(false);
		}else{
			gui.joyH.gameObject.SetActive(false);
			gui.joyV.gameObject.SetActive(false);
			gui.joyO.gameObject.SetActive(true);
		}
		vk = (VK)FindObjectOfType(typeof(VK));
		if(PlayerPrefs.GetInt("SSAO") == 0)
		{
			GetComponent<SSAOEffect>().enabled = false;
		}
		editor = (LevelEditor)FindObjectOfType(typeof(LevelEditor));
		// Outside the editor the game GUI is shown; release mode plays the publishing help tween,
		// normal play fetches the level's vote state.
		if(!VK.loadedLevelData.editorMode)//Если мы играем в не редакторе
		{
			finished = true;
			gui.guiLayer.SetActive(true);
			gui.levelNameLabel.text = VK.loadedLevelData.levelname;
			if(VK.loadedLevelData.releaseMode)//Если режим публикации
			{
				gui.releaseHelp.ResetToBeginning();
				gui.releaseHelp.Play();
			}else{
				StartCoroutine(VK.CheckVote());
			}
		}
		oB = myBall.GetComponent<ObjectByoacity>();
		// Clear runs last so the ball starts at the respawn point with type 1 settings.
		Clear();
	}
	void OnDestroy()
	{
		// Unsubscribing stops Everyplay from calling back into this destroyed component.
		Everyplay.ReadyForRecording -= OnReadyForRecording;
		bannerView.Destroy();
		if(interstitial != null)
		{
			interstitial.Destroy();
		}
	}
	/// <summary>
	/// Recording counts as supported only when Everyplay is ready and the Everyplay pref is
	/// non-zero; when enabled is false the flag keeps its earlier value.
	/// </summary>
	public void OnReadyForRecording(bool enabled)
	{
		if(enabled)
		{
			Everyplay.SetMetadata("gamename", "Ball Balance");
			Everyplay.SetMetadata("level_name", VK.loadedLevelData.levelname);
			recordIsSupported = true;
			if(PlayerPrefs.GetInt("Everyplay") == 0)
			{
				recordIsSupported = false;
			}
		}
		if(!recordIsSupported)
		{
			gui.recordingIcon.SetActive(false);
		}
	}
	public void SelectStar()
	{
		// The star number comes from the clicked button's name, e.g. "3" gives index 2 and a vote
		// of 3; a name that is not a number makes int.Parse throw.
		int starIndex = int.Parse(UIButton.current.name) - 1;
		gui.vote[0].SetActive(false);
		gui.vote[1].SetActive(true);
		StartCoroutine(VK.Vote(starIndex + 1));
	}
	public void ReallyRelease()
	{
		bannerView.Hide();
		StartCoroutine(VK.ReleaseLevel(realScore));
		gui.reallyRelease.SetActive(false);
	}
	public void TryAgain()
	{
		// finished is cleared so FixedUpdate resumes scoring and steering after the editor
		// restarts the level.
		editor.Restartlevel();
		finished = false;
		gui.completeWindow.SetActive(false);
	}
	public void Exit()
	{
		bannerView.Hide();
		// In normal play the first Exit opens the end window as "not completed"; a second Exit,
		// with the window open, loads scene 1. Release and editor modes leave at once.
		if(!VK.loadedLevelData.releaseMode && !VK.loadedLevelData.editorMode)
		{
			if(gui.completeWindow.activeSelf)
			{
				Application.LoadLevel(1);
			}else{
				gui.levelCompleteLabel.text = "Level not completed";
				gui.completeWindow.SetActive(true);
				gui.vote[0].SetActive(false);
				// The vote panel shows only when votes are loaded, the player has not voted and is
				// not the level's owner.
				if(VK.loadedLevelData.voteLoaded && !VK.loadedLevelData.voted)
				{
					gui.vote[0].SetActive(true);
				}
				if(VK.loadedLevelData.owner == VK.vk_id)
				{
					gui.vote[0].SetActive(false);
				}
				gui.vote[1].SetActive(VK.loadedLevelData.voted);
				finished = true;
				gui.currentHighscore.text = gui.scorelabel.text;
				gui.haveRecord[0].SetActive(false);
				gui.haveRecord[1].SetActive(false);
				gui.haveRecord[2].SetActive(false);
				gui.haveRecord[3].SetActive(true);
				if(VK.loadedLevelData.owner == VK.vk_id)
				{
					gui.vote[0].SetActive(false);
					gui.vote[1].SetActive(false);
					gui.haveRecord[0].SetActive(false);
					gui.haveRecord[1].SetActive(false);
					gui.haveRecord[2].SetActive(true);
				}
			}
		}else{
			Application.LoadLevel(1);
		}
	}
	public void LevelLoaded()
	{
		gui.levelNameLabel.text = VK.loadedLevelData.levelname;
		if(VK.loadedLevelData.record > 0)
		{
			gui.levelHighscoreLabel.text = "Record: " + VK.loadedLevelData.record;
		}else{
			gui.levelHighscoreLabel.text = "Record: unknown";
		}
	}
	/// <summary>
	/// Heading comes from the start block's negative right axis, using Unity's approximate vector
	/// equality; if it matches none of the four world axes, cameraRotation keeps its previous
	/// value.
	/// </summary>
	public void Clear()
	{
		if(- start.transform.right == Vector3.forward)
		{
			cameraRotation = 0;
		}else if(- start.transform.right == Vector3.left)
		{
			cameraRotation = 1;
		}else if(- start.transform.right == Vector3.right)
		{
			cameraRotation = 3;
		}else if(- start.transform.right == Vector3.back)
		{
			cameraRotation = 2;
		}
		finished = true;
		canRide = false;
		// Emptying the bonus list resets the score bonus, and emptying checkpoints makes a fall
		// respawn at the start.
		extraPoints.Clear();
		timeStart = Time.time;
		currentType = 1;
		foreach(Checkpoint check in checkpoints)
		{
			check.Clear();
		}
		checkpoints.Clear();
		myBall.transform.position = start.respawnPoint.transform.position;
		myBall.rigidbody.velocity = Vector3.zero;
		myBall.rigidbody.angularVelocity = Vector3.zero;
		current = maximumForce[currentType];
		myBall.rigidbody.mass = masses[currentType];
		finished = false;
		// In play mode (editor GUI hidden, game GUI shown) control waits for the countdown; in the
		// editor the ball can be steered at once.
		if(!editor.gui.levelEditorGUILayer.activeSelf && gui.guiLayer.activeSelf)
		{
			StartCoroutine(StartTweens());
		}else{
			canRide = true;
		}
	}

	/// <summary>
	/// Countdown: the four tweens are reset, one frame passes so the reset takes effect, then they
	/// play one second apart. The ball is snapped back to the start at about two seconds to undo
	/// any drift, and input opens at about three seconds.
	/// </summary>
	IEnumerator StartTweens()
	{
		bannerView.Show();
		if(PlayerPrefs.GetInt("Everyplay") == 1)
		{
			if(!Everyplay.IsRecording() && Everyplay.IsRecordingSupported())
			{
				Everyplay.StartRecording();
			}
		}
		gui.gameStartTweens[0].ResetToBeginning();
		gui.gameStartTweens[1].ResetToBeginning();
		gui.gameStartTweens[2].ResetToBeginning();
		gui.gameStartTweens[3].ResetToBeginning();
		canRide = false;
		yield return new WaitForEndOfFrame();

		gui.gameStartTweens[0].Play();

		yield return new WaitForSeconds(1f);

		gui.gameStartTweens[1].Play();

		yield return new WaitForSeconds(1f);

		gui.gameStartTweens[2].Play();

		myBall.transform.position = start.respawnPoint.transform.position;
		myBall.rigidbody.velocity = Vector3.zero;
		myBall.rigidbody.angularVelocity = Vector3.zero;
		yield return new WaitForSeconds(1f);
		canRide = true;
		gui.gameStartTweens[3].Play();
	}
	private void FixedUpdate()
	{
		if(!myBall)
		{
			myBall = GameObject.Find("Ball");
		}
		if(gui.guiLayer.activeSelf && !finished)
		{
			// The 3-second offset matches the countdown. Example: 13 s after Clear with 2 bonuses,
			// penalty (13-3)*2.3 = 23, score 1725-23+575 = 2277, realScore 990.
			float timePenalty = (Time.time - timeStart - 3) * 2.3f;
			float extraPointsCount = 0;
			// Each entry adds a flat 287.5 whatever it holds.
			foreach(ExtraPoints extra in extraPoints)
			{
				extraPointsCount += 287.5f;
			}
			score = 1725 - timePenalty + extraPointsCount;
			realScore = (int)(score / 2.3f);
			realScore = Mathf.Clamp(realScore, 0, 99999999);
			gui.scorelabel.text = realScore.ToString();
		}
		// Type-dependent physics is applied on every step, even while finished.
		oB.upOffset = upDisplaceArray[currentType];
		oB.upForce = byoacityArray[currentType];
		if(!oB.inWater)
		{
			current = maximumForce[currentType];
		}else{
			current = maximumForce[currentType] / 3f;
		}
		myBall.renderer.material = materials[currentType];
		myBall.rigidbody.mass = masses[currentType];
		// Holding left shift suspends steering, because Update uses shift with arrows to turn the
		// camera.
		if(!Input.GetKey(KeyCode.LeftShift))
		{
			if(canRide && !finished)
			{
				
				float horizontal = gui.joyH.AxisX;
				float vertical = gui.joyV.AxisY;
				if(gui.joyO.gameObject.activeSelf)
				{
					horizontal = gui.joyO.AxisX;
					vertical = gui.joyO.AxisY;
				}
				// Each heading rotates the input so that pushing the stick forward moves the ball
				// away from the camera; e.g. heading 1 puts the camera on +X, so vertical input
				// becomes -X force.
				if(cameraRotation == 0)
				{
					myBall.GetComponent<Rigidbody>().AddForce(
						new Vector3(
							current * horizontal,
							0,
							current * vertical
						)
					);
				}else if(cameraRotation == 1)
				{
					myBall.GetComponent<Rigidbody>().AddForce(
						new Vector3(
							current * - vertical,
							0,
							current * horizontal
						)
					);
				}else if(cameraRotation == 2)
				{
					myBall.GetComponent<Rigidbody>().AddForce(
						new Vector3(
							current * - horizontal,
							0,
							current * - vertical
						)
					);
				}else if(cameraRotation == 3)
				{
					myBall.GetComponent<Rigidbody>().AddForce(
						new Vector3(
							current * vertical,
							0,
							current * - horizontal
						)
					);
				}
			}
		}
		if(!finished)
		{
			myBall.rigidbody.isKinematic = false;
			if(cameraRotation == 0)
			{
				// Time.deltaTime inside FixedUpdate is the fixed step; at 0.02 s the camera closes
				// 40% of the gap each step.
				Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, 
				myBall.transform.position + Vector3.back * backOffset + Vector3.up * upOffset, Time.deltaTime * 20);
			}else if(cameraRotation == 1)
			{
				Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, 
				myBall.transform.position + Vector3.right * backOffset + Vector3.up * upOffset, Time.deltaTime * 20);
			}else if(cameraRotation == 2)
			{
				Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, 
				myBall.transform.position + Vector3.forward * backOffset + Vector3.up * upOffset, Time.deltaTime * 20);
			}else if(cameraRotation == 3)
			{
				Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, 
				myBall.transform.position + Vector3.left * backOffset + Vector3.up * upOffset, Time.deltaTime * 20);
			}
			Camera.main.transform.LookAt(myBall.transform.position);
		}
		// Type 0 only: each surface tagged Vint directly below lifts the ball by 3*(1-dist/4),
		// capped at 0.25 before scaling. At dist 3.5 the force is 0.375; at 3 or less it is 0.75.
		if(currentType == 0)
		{
			RaycastHit[] hits = Physics.RaycastAll(new Ray(myBall.transform.position, - Vector3.up));
			foreach(RaycastHit hit in hits)
			{
				if(hit.collider.CompareTag("Vint"))
				{
					float dist = Vector3.Distance(myBall.transform.position, hit.point);
					dist = Mathf.Clamp(dist, 0, 4f);
					float lift = 1f - dist / 4f;
					lift = Mathf.Clamp(lift, 0, 0.25f);
					myBall.GetComponent<Rigidbody>().AddForce(Vector3.up * lift * 3);
				}
			}
		}
		// A fall below the editor's minimum height respawns the ball at the latest checkpoint with
		// that checkpoint's saved type, or at the start with type 1, and zeroes its velocity.
		if(myBall.transform.position.y <= editor.mininumHeigth)
		{
			if(checkpoints.Count == 0)
			{
				myBall.transform.position = start.respawnPoint.transform.position;
				currentType = 1;
			}else{
				myBall.transform.position = checkpoints[checkpoints.Count - 1].respawnPoint.transform.position;
				currentType = checkpoints[checkpoints.Count - 1].savedBallId;
			}
			myBall.rigidbody.velocity = Vector3.zero;
			myBall.rigidbody.angularVelocity = Vector3.zero;
		}
	}
	private void LateUpdate()
	{
		gui.recordingIcon.SetActive(Everyplay.IsRecording());
		// The hat turns only above 0.05 speed, because LookRotation needs a non-zero direction;
		// the -90° pitch adjusts the hat's facing.
		if(currentHat && myBall)
		{
			currentHat.transform.position = myBall.transform.position;
			if(myBall.rigidbody.velocity.magnitude > 0.05f)
			{
				currentHat.transform.rotation = Quaternion.Lerp(currentHat.transform.rotation, 
				Quaternion.LookRotation(myBall.rigidbody.velocity) * Quaternion.Euler(new Vector3(-90,0,0)) , Time.deltaTime * 10);
			}
		}
		if(finished)
		{
			averagePosition = Vector3.Lerp(averagePosition, editor.realAveragePosition, Time.deltaTime * 3);
			// Example for heading 0: corners 20 apart give halfDiagonal 10, and the camera eases
			// toward centre + (7.7, 10, 10). The look target trails the real centre more slowly.
			float halfDiagonal = Vector3.Distance(editor.loadingCorners[0], editor.loadingCorners[1]) / 2;
			if(cameraRotation == 0)
			{
				Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, 
				editor.realAveragePosition - Vector3.back * halfDiagonal - Vector3.left * halfDiagonal / 1.3f + Vector3.up * halfDiagonal, Time.deltaTime * 2);
			}else if(cameraRotation == 1)
			{
				Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, 
				editor.realAveragePosition - Vector3.right * halfDiagonal - Vector3.back * halfDiagonal / 1.3f + Vector3.up * halfDiagonal, Time.deltaTime * 2);
			}else if(cameraRotation == 2)
			{
				Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, 
				editor.realAveragePosition - Vector3.forward * halfDiagonal - Vector3.right * halfDiagonal / 1.3f + Vector3.up * halfDiagonal, Time.deltaTime * 2);
			}else if(cameraRotation == 3)
			{
				Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, 
				editor.realAveragePosition - Vector3.left * halfDiagonal - Vector3.forward * halfDiagonal / 1.3f + Vector3.up * halfDiagonal, Time.deltaTime * 2);
			}
			Camera.main.transform.LookAt(averagePosition);
		}
		shadow.transform.position = myBall.transform.position;
	}
	void Update()
	{
		// Shift with left or A raises the heading and with right or D lowers it, wrapping in 0..3;
		// e.g. 3 plus left gives 0.
		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
			{
				cameraRotation++;
				if(cameraRotation >= 4)
				{
					cameraRotation = 0;
				}
			}
			if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
			{
				cameraRotation--;
				if(cameraRotation < 0)
				{
					cameraRotation = 3;
				}
			}
		}
	}
	public void VoteLoaded(bool voted)
	{
		
	}
	public void Finish()
	{
		bannerView.Hide();
		string adUnitId = "ca-app-pub-0000000000000000/0000000000";//Release
		// Any earlier interstitial is destroyed before a new one is created, and the new one is
		// shown as soon as it loads.
		if(interstitial != null)
		{
			interstitial.Destroy();
		}
        interstitial = new InterstitialAd(adUnitId);
        interstitial.AdLoaded += (sender, args) => interstitial.Show();
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
		gui.levelCompleteLabel.text = "Level completed!";
		if(!VK.loadedLevelData.releaseMode && !VK.loadedLevelData.editorMode)
		{
			StartCoroutine(VK.EndLevel(realScore));
		}
		PlayerPrefs.SetInt("PlayedLevels", PlayerPrefs.GetInt("PlayedLevels", 0) + 1);
		Everyplay.SetMetadata("gamename", "Ball Balance");
		Everyplay.SetMetadata("score", realScore);
		Everyplay.SetMetadata("level_name", VK.loadedLevelData.levelname);
		finished = true;
		if(!VK.loadedLevelData.releaseMode)
		{
			gui.completeWindow.SetActive(true);
		}else{
			gui.reallyRelease.SetActive(true);
		}
		gui.currentHighscore.text = gui.scorelabel.text;
		if(VK.loadedLevelData.gold)
		{
			gui.oneCube[0].SetActive(false);
			gui.oneCube[1].SetActive(false);
			gui.threeCube[0].SetActive(true);
			gui.threeCube[1].SetActive(true);
		}else{
			gui.oneCube[0].SetActive(true);
			gui.oneCube[1].SetActive(true);
			gui.threeCube[0].SetActive(false);
			gui.threeCube[1].SetActive(false);
		}
		// With a record of 0 any score qualifies. A cup is added only the first time the level
		// index is missing from vk.playedLevels; the index is then appended to the comma-separated
		// Levels pref, e.g. "17" then "17,23".
		if(realScore >= VK.loadedLevelData.record && VK.vk_id != VK.loadedLevelData.owner)
		{
			if(!vk.playedLevels.Contains(VK.loadedLevelData.levelIndex))
			{
				PlayerPrefs.SetInt("Cups", PlayerPrefs.GetInt("Cups") + 1);
				if(PlayerPrefs.GetString("Levels") == string.Empty)
				{
					PlayerPrefs.SetString("Levels", VK.loadedLevelData.levelIndex + "");
				}else{
					PlayerPrefs.SetString("Levels", PlayerPrefs.GetString("Levels") + "," + VK.loadedLevelData.levelIndex);
				}
				// Leaderboards are refreshed only when Google Play is connected and the network is
				// reachable.
				if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
				{
					if(Application.internetReachability != NetworkReachability.NotReachable)
					{
						SA_Singleton<GooglePlayManager>.instance.addEventListener("leaderboards_loaded", vk.OnLeaderBoardsLoaded);
						SA_Singleton<GooglePlayManager>.instance.LoadLeaderBoards();
					}
				}
			}
			gui.haveRecord[1].SetActive(true);
			gui.haveRecord[0].SetActive(false);
		}else{
			gui.haveRecord[0].SetActive(true);
			gui.haveRecord[1].SetActive(false);
		}
		if(Everyplay.IsRecording())
		{
			Everyplay.StopRecording();
			Everyplay.ShowSharingModal();
		}
		gui.vote[0].SetActive(false);
		if(VK.loadedLevelData.voteLoaded && !VK.loadedLevelData.voted)
		{
			gui.vote[0].SetActive(true);
		}
		if(VK.loadedLevelData.owner == VK.vk_id)
		{
			gui.vote[0].SetActive(false);
		}
		gui.vote[1].SetActive(VK.loadedLevelData.voted);
		if(VK.loadedLevelData.owner == VK.vk_id)
		{
			gui.vote[0].SetActive(false);
			gui.vote[1].SetActive(false);
			gui.haveRecord[0].SetActive(false);
			gui.haveRecord[1].SetActive(false);
			gui.haveRecord[2].SetActive(true);
		}
	}
	/// <summary>
	/// Cycles 0, 1, 2, 0.
	/// </summary>
	public void ChangeType()
	{
		currentType ++;
		if(currentType > 2)
		{
			currentType = 0;
		}
	}
	public void FullScreen()
	{
		// Switches to fullscreen at the display's current resolution; does nothing if already
		// fullscreen.
		if(!Screen.fullScreen)
		{
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		}
	}
}
