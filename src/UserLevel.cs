/*
 * Pairs a level row's object with that level's index.
 */
using UnityEngine;

public class UserLevel
{
	public GameObject go;
	public int levelIndex;
}
