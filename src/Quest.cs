/*
 * Wraps one quest's UI object; Scenes.Menu makes three of these.
 */
using UnityEngine;

public class Quest
{
	public GameObject gui;
}
