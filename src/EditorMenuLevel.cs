/*
 * Holds one editor menu row: its object, three buttons and a network icon.
 */
using UnityEngine;

public class EditorMenuLevel
{
	public GameObject go;
	public UIButton edit, release, play;
	public GameObject networkIcon;
	public EditorMenuLevel(GameObject go)
	{
		this.go = go;
	}
}
