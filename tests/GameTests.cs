/*
 * Drives the game scene with scripted input and checks ball movement, camera turning, score,
 * respawn, checkpoints, level parts, sounds, completion rewards, voting, release and remote balls.
 * Every test first loads a level, through a scenario with pref overrides, an own level string or a
 * boot, then passes Do a sequence of commands (waits, joystick axes, key presses, clicks). It then
 * asserts on scene objects, PlayerPrefs and server replies. Steering tests wait 3.1 seconds first
 * because, as G1 shows, the ball ignores the stick until the start countdown ends. Remote spawns
 * the networked balls for the name-tag test.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests : Driving
{
	[Fact]
	public void G1_LevelStartsOnTheStartBlockWithCountdown()
	{
		// Joy=0 is the two-joystick layout (M4 saves Joy 0 for "two joysticks"), so the horizontal
		// and vertical sticks show and the single one stays hidden.
		Scenario("Joy=0");
		Assert.True(BallAt.x == 0 && BallAt.z == 0 && BallAt.y >= 1 && BallAt.y <= 1.5f);
		Assert.Equal(0, Ball.cameraRotation);
		Assert.Equal("Level 1", Gui.levelNameLabel.text);
		Assert.Equal("Record: unknown", Gui.levelHighscoreLabel.text);
		Assert.True(Gui.joyH.gameObject.activeSelf && Gui.joyV.gameObject.activeSelf && !Gui.joyO.gameObject.activeSelf);
		Assert.False(Ball.GetComponent<SSAOEffect>().enabled);
		Assert.NotNull(BannerView.shown);
		Assert.True(VK.loadedLevelData.voteLoaded);
		// Timing trace: two seconds after the stick is pushed, the ball is still at z 0 and the
		// fourth start tween is idle. At 3.2 seconds in total that tween plays and the ball has
		// moved, so the countdown ends between those two marks.
		Do("joy 0 1", "wait 2");
		Assert.True(Gui.gameStartTweens[0].playing && !Gui.gameStartTweens[3].playing);
		Assert.Equal(0, BallAt.z, 3);
		Do("wait 1.2");
		Assert.True(Gui.gameStartTweens[3].playing);
		Assert.True(BallAt.z > 0);
	}

	[Fact]
	public void G2_JoystickDrivesTheBallAndTheCameraFollows()
	{
		Scenario();
		Do("wait 3.1", "joy 0 5", "wait 0.5");
		// The stick is set to 5 but AxisY reads back 1, so axis input is capped at one.
		Assert.Equal(1, Gui.joyO.AxisY);
		Assert.True(BallAt.z > 0.3f && Math.Abs(BallAt.x) < 0.01f);
		Assert.True(Camera.main.transform.position.z < BallAt.z);
		// One click from the starting type gives the Stone ball with mass 3; G16 traces the full
		// cycle.
		Do("click ChangeType", "wait 0.1");
		Assert.Equal(3, Ball.myBall.rigidbody.mass);
		Assert.Equal("Stone", Ball.myBall.renderer.material.name);
	}

	[Fact]
	public void DrivingPushesAwayFromTheCameraInEveryRotation()
	{
		// Going by the positions the tests use, each semicolon entry reads as part type, x, y, z
		// and angle. Here the start block faces 90 and four type-1 parts sit 4 units out along
		// plus and minus x and z.
		OwnLevel("0,0,0,0,90;1,-4,0,0,0;1,4,0,0,0;1,0,0,-4,0;1,0,0,4,0");
		Do("wait 3.1");
		for (int rotation = 0; rotation < 4; rotation++)
		{
			Ball.cameraRotation = rotation;
			Do("wait 0.3", "joy 0 1", "wait 0.2");
			Vector3 away = BallAt - Camera.main.transform.position, velocity = Ball.myBall.rigidbody.velocity;
			// The horizontal camera-to-ball offset and the velocity must point within about 26
			// degrees of each other (cosine above 0.9). velocity.magnitude also counts vertical
			// speed, which only makes the check stricter.
			Assert.True(away.x * velocity.x + away.z * velocity.z > 0.9f * velocity.magnitude * new Vector3(away.x, 0, away.z).magnitude);
			Do("joy 0 0");
			// The ball goes back to the respawn point at rest, so each rotation is measured from
			// the same standstill.
			Ball.myBall.transform.position = Ball.start.respawnPoint.transform.position;
			Ball.myBall.rigidbody.velocity = Vector3.zero;
		}
	}

	[Fact]
	public void G3_ShiftKeysTurnTheCameraAndWrap()
	{
		Scenario();
		// Trace: Shift+A turns 0 to 1. Shift+LeftArrow and two more Shift+A add three steps, and 4
		// wraps to 0. Shift+D steps back and wraps to 3, Shift+RightArrow gives 2, and D without
		// Shift leaves it at 2.
		Do("key LeftShift A");
		Assert.Equal(1, Ball.cameraRotation);
		Do("key RightShift LeftArrow", "key LeftShift A", "key LeftShift A");
		Assert.Equal(0, Ball.cameraRotation);
		Do("key LeftShift D");
		Assert.Equal(3, Ball.cameraRotation);
		Do("key RightShift RightArrow", "key D");
		Assert.Equal(2, Ball.cameraRotation);
	}

	[Fact]
	public void StartBlockFacingSetsTheCameraRotation()
	{
		// Facing 90 gives rotation 0, and each 90 degrees less adds one: 0 gives 1, 270 gives 2,
		// 180 gives 3. An off-grid 45 lands on 0, like 90.
		foreach ((string angle, int rotation) in new[] { ("90", 0), ("0", 1), ("270", 2), ("180", 3), ("45", 0) })
		{
			OwnLevel("0,0,0,0," + angle);
			Assert.Equal(rotation, Ball.cameraRotation);
		}
	}

	[Fact]
	public void G4_ScoreFallsASecondAndStopsAtZero()
	{
		Scenario();
		Do("wait 3.1");
		// The countdown costs no points: the label reads 749 or 750 after 3.1 seconds, then drops
		// one per second to 747 or 748.
		Assert.InRange(int.Parse(Gui.scorelabel.text), 749, 750);
		Do("wait 2");
		Assert.InRange(int.Parse(Gui.scorelabel.text), 747, 748);
		// A 1000-second jump would take the score far below zero, yet the label must read 0.
		Time.time += 1000;
		Do("wait 0.02");
		Assert.Equal("0", Gui.scorelabel.text);
	}

	[Fact]
	public void G5_FallingRespawnsOnTheStartBlockAsType1()
	{
		OwnLevel("0,0,0,0,90");
		// The type is changed once before the fall, yet after respawn it reads 1 again, so falling
		// resets the type as well as the position.
		Do("click ChangeType", "wait 3.1", "joy 0 1", "wait 1.5", "joy 0 0", "wait 1.5");
		Assert.True(Math.Abs(BallAt.z) < 0.01f && BallAt.y > 0.9f);
		Assert.Equal(1, Ball.currentType);
	}

	[Fact]
	public void G6_CheckpointSavesRespawnAndTypeUntilTryAgain()
	{
		OwnLevel("0,0,0,0,90;3,0,0,4,0");
		// The checkpoint at z 4 is passed before the fall, so respawn happens there with type 2
		// kept from the click. TryAgain empties the list, and riding over the checkpoint again
		// records it anew.
		Do("click ChangeType", "wait 3.1", "joy 0 1", "wait 2", "joy 0 0", "wait 1.5");
		Assert.Single(Ball.checkpoints);
		Assert.Equal(4, BallAt.z, 2);
		Assert.Equal(2, Ball.currentType);
		Do("click TryAgain");
		Assert.Empty(Ball.checkpoints);
		Do("wait 3.1", "joy 0 1", "wait 1");
		Assert.Single(Ball.checkpoints);
	}

	[Fact]
	public void G7_BonusCountsAndItsSpheresReturn()
	{
		OwnLevel("0,0,0,0,90;4,0,1,0,0");
		// The bonus sits on the start block and is taken at load: it counts, shows "Extra get" and
		// is logged in destroyedParts before any wait.
		Assert.Single(Ball.extraPoints);
		Assert.True(Shown("Extra get"));
		Assert.Single(Find<LevelEditor>().destroyedParts);
		Do("wait 3.1");
		// The label reads 874 to 875 here, against 749 to 750 in G4, so the bonus adds 125.
		Assert.InRange(int.Parse(Gui.scorelabel.text), 874, 875);
		Do("wait 3");
		Assert.Null(Find<Bonus>());
	}

	[Fact]
	public void G8_AHardHitBreaksTheBreakable()
	{
		OwnLevel("0,0,0,0,90;1,0,0,4,0;5,0,1,4,0");
		// A full-stick run into the breakable at z 4 disables its collider, activates every piece
		// and logs the part in destroyedParts.
		Do("wait 3.1", "joy 0 1", "wait 1.5");
		BreakObject breakable = Find<BreakObject>();
		Assert.False(breakable.collider.enabled);
		Assert.True(breakable.miniObjects.All(piece => piece.activeSelf));
		Assert.Single(Find<LevelEditor>().destroyedParts);
	}

	[Fact]
	public void G9_WaterLiftsWithASplashAndVintLiftsPaper()
	{
		OwnLevel("0,0,0,0,90;6,0,-3,12,0;7,0,0,20,0");
		Do("wait 3.1");
		// The ball is moved straight into the water part at z 12 instead of riding there.
		Ball.myBall.transform.position = new Vector3(0, -2, 12);
		Do("wait 0.56");
		Assert.True(Shown("Splash(Clone)"));
		Assert.True(Ball.oB.inWater);
		Assert.Equal(5f / 3, Ball.current, 3);
		Do("wait 2");
		// Two seconds later the ball must still be between y -4 and -1.9, held near the water.
		Assert.InRange(BallAt.y, -4f, -1.9f);
		// Per G16, two clicks from type 1 give type 0. Placed at z 20 over the type-7 part, the
		// ball must rise above 1.5 within a second.
		Do("click ChangeType", "click ChangeType");
		Ball.myBall.transform.position = new Vector3(0, 1, 20);
		Do("wait 1");
		Assert.True(BallAt.y > 1.5f);
	}

	[Fact]
	public void G10_BallSoundsFollowContact()
	{
		OwnLevel(Straight);
		Do("wait 0.3");
		// At 0.3 seconds only the landing on the start block has happened, so the hit clip is
		// checked. The roll clip is checked after half a second of driving.
		Assert.Equal("Wood hit 2", GameObject.Find("Hit clip").audio.clip.name);
		Do("wait 3.1", "joy 0 1", "wait 0.5");
		Assert.True(Ball.myBall.audio.volume > 0.3f);
		Assert.Equal("Roll 2", Ball.myBall.audio.clip.name);
	}

	[Fact]
	public void G11_FinishCompletesTheLevel()
	{
		// Both prefs are set so that the finish can post to the gamers leaderboard and offer
		// Everyplay sharing.
		Scenario("GooglePlay=1", "Everyplay=1");
		RideToFinish();
		Assert.True(Gui.completeWindow.activeSelf);
		Assert.Equal("Level completed!", Gui.levelCompleteLabel.text);
		// "1" under s1 marks scenario level 1 done; M8 shows the same pref unlocking level 2.
		Assert.Equal("1", PlayerPrefs.GetString("s1"));
		Assert.Equal(1, PlayerPrefs.GetInt("PlayedLevels"));
		Assert.Equal(1, PlayerPrefs.GetInt("Cups"));
		Assert.Equal(1, SA_Singleton<GooglePlayManager>.instance.scores["YOUR_GAMERS_LEADERBOARD_ID"]);
		Assert.True(Gui.haveRecord[1].activeSelf && Gui.vote[0].activeSelf && Gui.oneCube[0].activeSelf && !Gui.threeCube[0].activeSelf);
		Assert.True(Everyplay.sharing && !Everyplay.IsRecording());
		Assert.Null(BannerView.shown);
		Assert.NotNull(InterstitialAd.shown);
		// The server record for level 1, split on '#', carries the final score in its third field.
		Assert.Equal(Gui.scorelabel.text, Post("LoadLevel.php", "level", "1").Split('#')[2]);
		Do("wait 3");
		Assert.True(Vector3.Distance(Camera.main.transform.position, new Vector3(3.08f, 4, 8)) < 0.5f);
	}

	[Fact]
	public void ACupComesOncePerLevelAndNeverToTheOwner()
	{
		Scenario();
		RideToFinish();
		// A second finish of the same level raises PlayedLevels to 2 but leaves Cups at 1.
		Do("click TryAgain");
		RideToFinish();
		Assert.Equal(2, PlayerPrefs.GetInt("PlayedLevels"));
		Assert.Equal(1, PlayerPrefs.GetInt("Cups"));
		// The reboot brings an own level with record 10. Sign-in sends it, and finishing it from
		// the levels list leaves Cups at 0 and shows the third record panel instead of the vote
		// stars.
		Program.Boot("ownLevel0=Mine#0#" + Straight + "#10");
		Do("click GooglePlayConnect", "wait 1.1", "click OpenLevels", "click 0", "wait 0.1");
		RideToFinish();
		Assert.Equal(0, PlayerPrefs.GetInt("Cups"));
		Assert.True(Gui.haveRecord[2].activeSelf && !Gui.haveRecord[1].activeSelf && !Gui.vote[0].activeSelf);
	}

	[Fact]
	public void G12_AStarSendsTheVote()
	{
		Scenario();
		RideToFinish();
		Do("click 4");
		// The fourth star flips the vote panels and the voted flag; the CheckVote and GetData
		// replies pin what the server stored.
		Assert.True(Gui.vote[1].activeSelf && !Gui.vote[0].activeSelf && VK.loadedLevelData.voted);
		Assert.Equal("1", Post("CheckVote.php", "viewer_id", VK.vk_id + "", "level", "1"));
		Assert.Equal("4#0", Post("GetData.php", "viewer_id", "0"));
	}

	[Fact]
	public void G13_ReallyReleaseSavesTheScoreAsRecord()
	{
		OwnLevel(Straight, "Release");
		RideToFinish();
		// In release mode the finish asks for confirmation instead of opening the complete window.
		// Confirming rewrites slot 0 with the achieved score as record and returns to scene 1
		// without an interstitial.
		Assert.True(Gui.reallyRelease.activeSelf && !Gui.completeWindow.activeSelf);
		string score = Gui.scorelabel.text;
		Do("click ReallyRelease", "wait 0.1");
		Assert.Equal("T#0#" + Straight + "#" + score, PlayerPrefs.GetString("ownLevel0"));
		Assert.Equal(1, Application.loadedLevel);
		Assert.Null(InterstitialAd.shown);
	}

	[Fact]
	public void G14_TryAgainRestoresPartsAndRestarts()
	{
		OwnLevel("0,0,0,0,90;4,0,1,0,0");
		// TryAgain restores the bonus taken at load and collects it again, so each list again
		// holds one entry. The finished flag, complete window and fourth start tween are all
		// reset.
		Do("wait 3.1", "click TryAgain");
		Assert.Single(Find<LevelEditor>().destroyedParts);
		Assert.Single(Ball.extraPoints);
		Assert.False(Ball.finished || Gui.completeWindow.activeSelf || Gui.gameStartTweens[3].playing);
	}

	[Fact]
	public void G15_ExitAsksOnceInPlayModeOnly()
	{
		Scenario();
		// In play mode the first Exit only opens the not-completed window and the second leaves;
		// in edit mode one click leaves.
		Do("click Exit");
		Assert.Equal("Level not completed", Gui.levelCompleteLabel.text);
		Assert.True(Gui.haveRecord[3].activeSelf && Gui.vote[0].activeSelf);
		Do("click Exit", "wait 0.1");
		Assert.Equal(1, Application.loadedLevel);
		OwnLevel(Straight, "Edit");
		Do("click Exit", "wait 0.1");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void G16_ChangeTypeCyclesAndFullScreen()
	{
		Scenario();
		int[] types = Enumerable.Range(0, 3).Select(i => { Do("click ChangeType"); return Ball.currentType; }).ToArray();
		// Three clicks read 2, 0, 1, so from the starting type 1 the cycle runs 1, 2, 0, 1.
		Assert.Equal(new[] { 2, 0, 1 }, types);
		Do("click FullScreen");
		Assert.True(Screen.fullScreen);
	}

	[Fact]
	public void G17_RecordingFollowsTheEveryplayPref()
	{
		Scenario("Everyplay=1");
		Assert.Equal("Level 1", Everyplay.metadata["level_name"]);
		Assert.True(Everyplay.IsRecording() && Gui.recordingIcon.activeSelf);
		// Rebooting without the Everyplay pref must stop recording and hide the icon.
		Scenario();
		Assert.False(Everyplay.IsRecording() || Gui.recordingIcon.activeSelf);
	}

	[Fact]
	public void G18_RemoteBallFollowsWithItsNameTag()
	{
		Scenario();
		BallPhotonView admin = Remote("Пётр Иванов"), player = Remote("Bob");
		// latestCorrectPos is the target the remote ball is pulled to. After a second it must sit
		// within 0.1 of (2, 2, 4), kinematic and without a collider.
		admin.latestCorrectPos = new Vector3(2, 2, 4);
		Do("wait 1");
		Assert.True(Vector3.Distance(admin.transform.position, new Vector3(2, 2, 4)) < 0.1f);
		Assert.True(admin.rigidbody.isKinematic && !admin.collider.enabled);
		// The first name gets the admin prefix and a yellow tag; the second name stays plain and
		// white.
		Assert.Equal("[АДМИН] Пётр Иванов", admin.myBallName.text);
		Assert.Equal(Color.yellow, admin.myBallName.color);
		Assert.Equal("Bob", player.myBallName.text);
		Assert.Equal(Color.white, player.myBallName.color);
		// The tag is destroyed and the reference nulled, so within a frame or two the view must
		// build a new tag under "!UI Root".
		Object.Destroy(player.myBallName.gameObject);
		player.myBallName = null;
		Do("wait 0.05");
		Assert.Equal("Bob", player.myBallName.text);
		Assert.Equal("!UI Root", player.myBallName.transform.parent.name);
	}

	/// <summary>
	/// Spawns the remote ball prefab at (0, 2, 4) and sets its player name. It then waits 0.02
	/// seconds so the view runs an update before the caller inspects it.
	/// </summary>
	static BallPhotonView Remote(string name)
	{
		BallPhotonView view = ((GameObject)Object.Instantiate(Scenes.remoteBall, new Vector3(0, 2, 4), Quaternion.identity)).GetComponent<BallPhotonView>();
		view.playerName = name;
		Do("wait 0.02");
		return view;
	}
}
