/*
 * Holds the menu scene's quests, buttons, windows, labels, grids and row prefabs, which
 * Scenes.Menu fills in. Scenes.Menu leaves levelsInGrid, page, lastPage and seasons at their
 * defaults, so the list starts as null.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuGUI : MonoBehaviour
{
	public Quest groupMember, inviteFriends, daily;
	public TweenAlpha mainPanelAlpha;
	public GameObject googlePlayButton, userLevelsButton, seasonsButton, editorButton;
	public GameObject shopObject, highscoreObject, scenarioWindow, energy, editorWindow, settingsWindow, levelsWindow, playerPageobject;
	public GameObject[] tutorial, scenarioCompletes;
	public UILabel pointsLabel, starsLabel, currentPageLabel, joys;
	public UIToggle everyplayToggle;
	public UIPopupList qualityPopup;
	public UIGrid userLevelsGrid, gridForLevelsInEditor;
	public GameObject userLevelInGridPrefab, myLevelInGridPrefab;
	public List<EditorMenuLevel> levelsInGrid;
	public int page, lastPage;
	public bool seasons;
}
