/*
 * Pairs a grid row's object with a level index.
 */
using UnityEngine;

public class PlayerLevelInGrid
{
	public GameObject inGridObject;
	public int levelIndex;
}
