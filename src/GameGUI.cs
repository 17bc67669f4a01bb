/*
 * Holds the game scene's joysticks, layers, windows, labels and tweens; Scenes.Game fills them,
 * and LevelEditor and Program read them.
 */
using UnityEngine;

public class GameGUI : MonoBehaviour
{
	public Joystick joyH, joyV, joyO;
	public GameObject guiLayer, levelEditorGUILayer, recordingIcon, reallyRelease, completeWindow;
	public GameObject[] vote, haveRecord, oneCube, threeCube;
	public UILabel levelNameLabel, levelCompleteLabel, currentHighscore, scorelabel, levelHighscoreLabel;
	public UITweener releaseHelp;
	public UITweener[] gameStartTweens;
}
