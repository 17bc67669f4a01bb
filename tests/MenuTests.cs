/*
 * Boots the menu from chosen prefs and checks settings, sign-in, status labels, highscore boards,
 * level lists, scenario unlocking, tutorial pages, own-level editing and release, music, and the
 * old-version notice. Each test except M12, which starts with OwnLevel, begins with Program.Boot.
 * It then clicks, toggles or chooses controls through Do and asserts on menu widgets, PlayerPrefs,
 * QualitySettings and the loaded scene. The loadedLevel checks show scene 1 as the menu and scene
 * 2 as the game. Own level prefs are '#'-separated fields: name, a flag, the level string and an
 * optional record.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : Driving
{
	[Fact]
	public void M1_SavedSettingsShowAndSignInRepeats()
	{
		// Joy=0 shows as two joysticks and Q=medium as quality level 1. GooglePlay=1 connects
		// during boot, so the connect button is hidden, and s4=1 enables the editor button.
		Program.Boot("Joy=0", "Everyplay=1", "Q=medium", "GooglePlay=1", "s4=1");
		Assert.Equal("two joysticks", Menu.joys.text);
		Assert.True(Menu.everyplayToggle.value);
		Assert.Equal("medium", Menu.qualityPopup.value);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		Assert.False(Shown("GooglePlayConnect"));
		Assert.True(Menu.editorButton.collider.enabled);
	}

	[Fact]
	public void M2_SignInSendsReleasedLevelsAndFillsStars()
	{
		// Slot 0 carries record 40 and slot 1 none. After sign-in, only slot 0 has its flag raised
		// to 1 and shows the network icon.
		Program.Boot("ownLevel0=A#0#" + Straight + "#40", "ownLevel1=B#0#" + Straight);
		Do("click GooglePlayConnect", "wait 1.1");
		Assert.False(Shown("GooglePlayConnect"));
		Assert.True(Menu.userLevelsButton.collider.enabled && Menu.seasonsButton.collider.enabled);
		Assert.Equal("A#1#" + Straight + "#40", PlayerPrefs.GetString("ownLevel0"));
		Assert.Equal("B#0#" + Straight, PlayerPrefs.GetString("ownLevel1"));
		Assert.True(Menu.levelsInGrid[0].networkIcon.activeSelf);
		// Another viewer posts a three-star vote; reloading scene 1 shows 3 in the stars label and
		// saves it as Stars.
		Post("Vote.php", "viewer_id", "5", "level", "9", "stars", "3");
		Application.LoadLevel(1);
		Do("wait 0.2");
		Assert.Equal("3", Menu.starsLabel.text);
		Assert.Equal(3, PlayerPrefs.GetInt("Stars"));
	}

	[Fact]
	public void M3_StatusFollowsPrefsAndSignedOutLocks()
	{
		Program.Boot("Cups=3", "Stars=7");
		Assert.Equal("3", Menu.pointsLabel.text);
		Assert.Equal("7", Menu.starsLabel.text);
		// While signed out, clicking OpenLevels is expected to throw, and the seasons and editor
		// buttons stay disabled.
		Assert.Throws<Exception>(() => Do("click OpenLevels"));
		Assert.False(Menu.seasonsButton.collider.enabled || Menu.editorButton.collider.enabled);
		// Changing Cups while the menu is open updates the label without a reload.
		Do("pref Cups 4");
		Assert.Equal("4", Menu.pointsLabel.text);
	}

	[Fact]
	public void M4_SettingsSavePrefs()
	{
		Program.Boot();
		// Two joysticks save Joy 0 and medium sets quality level 1. The second round saves Q as
		// "High", level 2, Everyplay 0 and Joy 1.
		Do("click Settings", "toggle Everyplay on", "choose Joystick two joysticks", "choose Quality medium");
		Assert.Equal(1, PlayerPrefs.GetInt("Everyplay"));
		Assert.Equal(0, PlayerPrefs.GetInt("Joy"));
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Do("choose Quality High", "toggle Everyplay off", "choose Joystick one joystick");
		Assert.Equal("High", PlayerPrefs.GetString("Q"));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(0, PlayerPrefs.GetInt("Everyplay"));
		Assert.Equal(1, PlayerPrefs.GetInt("Joy"));
		// Settings toggles its window: a second click closes it, and so does CloseSettings.
		Do("click Settings");
		Assert.False(Shown("Settings window"));
		Do("click Settings", "click CloseSettings");
		Assert.False(Shown("Settings window"));
	}

	[Fact]
	public void M5_HighscoresShowLeaderboardsAndSeasons()
	{
		Program.Boot("GooglePlay=1");
		Do("click OpenHighscore", "toggle SeasonsBool on", "click Builders");
		Assert.True(Menu.seasons);
		Assert.Equal("YOUR_BUILDERS_LEADERBOARD_ID", SA_Singleton<GooglePlayManager>.instance.shownLeaderBoard);
		// Switching SeasonsBool off after the window is closed leaves Menu.seasons true.
		Do("click Gamers", "click CloseHighscore", "toggle SeasonsBool off");
		Assert.Equal("YOUR_GAMERS_LEADERBOARD_ID", SA_Singleton<GooglePlayManager>.instance.shownLeaderBoard);
		Assert.False(Shown("Highscore window"));
		Assert.True(Menu.seasons);
	}

	[Fact]
	public void M6_UserLevelsPageThroughTheServer()
	{
		Program.Boot("GooglePlay=1");
		Do("click OpenLevels");
		MainMenu menu = Find<MainMenu>();
		// The first page holds eight levels, with "Level 8" first.
		Assert.Equal(8, menu.levels.Count);
		Assert.Equal("Level 8", menu.levels[0].go.transform.FindChild("Level Name").GetComponent<UILabel>().text);
		Do("click NextPage");
		Assert.Equal("2", Menu.currentPageLabel.text);
		Assert.Empty(menu.levels);
		// Page 2 is empty. Two PreviousPage clicks stop at page 0, and the label shows page plus
		// one.
		Do("click PreviousPage", "click PreviousPage");
		Assert.Equal(0, Menu.page);
		Assert.Equal("1", Menu.currentPageLabel.text);
		Assert.Equal(8, menu.levels.Count);
		Do("click CLoseLevels");
		Assert.False(Shown("Levels window"));
	}

	[Fact]
	public void M7_PlayAListedLevel()
	{
		Program.Boot("GooglePlay=1");
		// Entry 1 is the second listed, "Level 7". It loads scene 2 with neither editor nor
		// release mode.
		Do("click OpenLevels", "click 1", "wait 0.1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(7, VK.loadedLevelData.levelIndex);
		Assert.Equal("Level 7", Gui.levelNameLabel.text);
		Assert.False(VK.loadedLevelData.editorMode || VK.loadedLevelData.releaseMode);
	}

	[Fact]
	public void M8_ScenarioUnlocksInOrder()
	{
		// Only the first complete mark shows. Level 3 stays locked, so its click throws, while
		// level 2 loads.
		Program.Boot("s1=1");
		Do("click Scenario");
		Assert.True(Menu.scenarioCompletes[0].activeSelf);
		Assert.False(Menu.scenarioCompletes[1].activeSelf);
		Assert.Throws<Exception>(() => Do("click 3"));
		Do("click CloseScenario");
		Assert.False(Shown("Scenario window"));
		Do("click Scenario", "click 2", "wait 0.1");
		Assert.Equal("Level 2", Gui.levelNameLabel.text);
		Assert.Equal(2, VK.loadedLevelData.levelIndex);
	}

	[Fact]
	public void M9_TutorialShowsOnePage()
	{
		Program.Boot();
		Do("click Tutorial3");
		// Tutorial3 shows only element 3; Skip(1) leaves element 0 out of the check.
		Assert.Equal(new[] { false, false, true, false, false, false }, Menu.tutorial.Skip(1).Select(t => t.activeSelf));
		Do("click CloseTutorial");
		Assert.False(Shown("Tutorial window"));
	}

	[Fact]
	public void M10_OwnLevelsListedByState()
	{
		// Slot 0 has no record, slot 1 a record with flag 0, slot 2 a record with flag 1. Only the
		// first can be edited and released; the others can be played, and only the flagged one
		// shows the network icon.
		Program.Boot("s4=1", "ownLevel0=A#0#" + Straight, "ownLevel1=B#0#" + Straight + "#9", "ownLevel2=C#1#" + Straight + "#9");
		Do("click OpenEditor");
		Assert.True(Shown("0/Edit") && Shown("0/Release") && !Shown("0/Play"));
		Assert.True(!Shown("1/Edit") && !Shown("1/Release") && Shown("1/Play") && !Shown("1/Play/Network"));
		Assert.True(Shown("2/Play/Network"));
		Do("click CloseEditor");
		Assert.False(Shown("Editor window"));
	}

	[Fact]
	public void M11_CreateLevelOpensAnEmptyLevelInTheNextSlot()
	{
		Program.Boot("s4=1", "ownLevel0=A#0#" + Straight);
		// With slot 0 taken, the new level opens in editor mode in slot 1, holding a StartBlock
		// and exactly one LevelPart.
		Do("click OpenEditor", "click CreateLevel", "wait 0.1");
		Assert.True(VK.loadedLevelData.editorMode && Gui.levelEditorGUILayer.activeSelf);
		Assert.Equal(1, VK.loadedLevelData.slotIndex);
		Assert.NotNull(Find<StartBlock>());
		Assert.Single(Object.FindObjectsOfType(typeof(LevelPart)));
	}

	[Fact]
	public void M12_EditReleaseAndPlayOwnLevels()
	{
		OwnLevel(Straight, "Edit");
		Assert.True(VK.loadedLevelData.editorMode && Gui.levelEditorGUILayer.activeSelf && !Gui.guiLayer.activeSelf);
		OwnLevel(Straight, "Release");
		Assert.True(VK.loadedLevelData.releaseMode && Gui.releaseHelp.playing);
		// A flagged slot with record 30 plays from the editor list in plain mode and shows
		// "Record: 30".
		Program.Boot("s4=1", "ownLevel0=T#1#" + Straight + "#30");
		Do("click OpenEditor", "click 0/Play", "wait 0.1");
		Assert.False(VK.loadedLevelData.editorMode || VK.loadedLevelData.releaseMode);
		Assert.Equal("Record: 30", Gui.levelHighscoreLabel.text);
	}

	[Fact]
	public void M13_PlayerPagePlaysTheClickedLevel()
	{
		Program.Boot();
		// Builds a player-page entry by hand: a PlayLevel button under the entry calls
		// PlayLevelFromPlayerPage, and the entry is registered with level index 5.
		GameObject entry = new GameObject("Entry"), button = new GameObject("PlayLevel");
		entry.transform.parent = Menu.playerPageobject.transform;
		button.transform.parent = entry.transform;
		button.AddComponent<UIButton>().onClick.Add(new EventDelegate(Find<MainMenu>(), "PlayLevelFromPlayerPage"));
		VK.playerPage.levels.Add(new PlayerLevelInGrid { inGridObject = entry, levelIndex = 5 });
		Menu.playerPageobject.SetActive(true);
		Do("click Entry/PlayLevel", "wait 0.1");
		Assert.Equal("Level 5", Gui.levelNameLabel.text);
	}

	[Fact]
	public void M14_MusicToggleSwitchesTheMusicSource()
	{
		Program.Boot();
		// Switching Music on disables the VK audio source, and switching it off enables it.
		Do("toggle Music on");
		Assert.False(Find<VK>().audio.enabled);
		Do("toggle Music off");
		Assert.True(Find<VK>().audio.enabled);
	}

	[Fact]
	public void M15_OldVersionShowsTheNotice()
	{
		// Old=1 hides the main panel. The help button must open a URL.
		Program.Boot("Old=1");
		Assert.False(Shown("Main panel"));
		Do("click OpenHelp");
		Assert.NotNull(Application.openedURL);
	}

	[Fact]
	public void SendingLeavesALevelUnsentWhenTheServerFails()
	{
		// Slot 0's record field is the non-numeric "x", and after sign-in the slot keeps flag 0
		// unchanged.
		Program.Boot("ownLevel0=A#0#" + Straight + "#x");
		Do("click GooglePlayConnect", "wait 1.1");
		Assert.Equal("A#0#" + Straight + "#x", PlayerPrefs.GetString("ownLevel0"));
	}

	[Fact]
	public void AnUnknownLevelLeavesTheMenu()
	{
		Program.Boot();
		// Index 99 matches no level: the menu scene stays loaded with the main panel shown.
		Find<MainMenu>().PlayUserLevels(99);
		Do("wait 0.1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Shown("Main panel"));
	}
}
