/*
 * Awake places a copy of each listed part through Place, tracks their lowest and highest corners
 * and mean position, hands any start block to BallController, then calls its LevelLoaded.
 * Restartlevel re-places the recorded parts, empties the list and calls Clear.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Builds the level from VK.loadedLevelData.levelString ("index,x,y,z,angle" parts joined by ';')
/// and puts destroyed parts back on restart.
/// </summary>
public class LevelEditor : MonoBehaviour
{
	public GameGUI gui;
	public GameObject[] parts;
	public List<DestroyedPart> destroyedParts;
	public float mininumHeigth;
	public Vector3 realAveragePosition;
	public Vector3[] loadingCorners;
	BallController control;
	void Awake()
	{
		gui.levelEditorGUILayer.SetActive(VK.loadedLevelData.editorMode);
		control = (BallController)FindObjectOfType(typeof(BallController));
		string level = VK.loadedLevelData.levelString;
		if(string.IsNullOrEmpty(level))
		{
			// An empty level becomes one start block at the origin, with no turn.
			level = "0,0,0,0,0";
		}
		string[] partStrings = level.Split(';');
		Vector3 sum = Vector3.zero;
		for(int i = 0; i < partStrings.Length; i++)
		{
			string[] v = partStrings[i].Split(',');
			// The fields are index, x, y, z and a turn in degrees about y; a part with fewer than
			// five fields throws.
			Vector3 position = new Vector3(Number(v[1]), Number(v[2]), Number(v[3]));
			GameObject part = Place(int.Parse(v[0]), position, Quaternion.Euler(0, Number(v[4]), 0));
			StartBlock start = part.GetComponent<StartBlock>();
			if(start)
			{
				// When several start blocks are listed, the last one is kept.
				control.start = start;
			}
			if(i == 0)
			{
				// The first part seeds both corners, which then grow axis by axis.
				loadingCorners = new Vector3[] { position, position };
			}
			loadingCorners[0] = Vector3.Min(loadingCorners[0], position);
			loadingCorners[1] = Vector3.Max(loadingCorners[1], position);
			sum += position;
		}
		realAveragePosition = sum / partStrings.Length;
		// If the lowest part position is at y 0, the minimum height is -5.
		mininumHeigth = loadingCorners[0].y - 5;
		control.LevelLoaded();
	}
	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
	GameObject Place(int index, Vector3 position, Quaternion rotation)
	{
		GameObject part = (GameObject)Instantiate(parts[index], position, rotation);
		part.GetComponent<LevelPart>().index = index;
		return part;
	}
	public void Restartlevel()
	{
		foreach(DestroyedPart part in destroyedParts)
		{
			Place(part.index, part.position, part.rotation);
		}
		destroyedParts.Clear();
		control.Clear();
	}
}
