/*
 * Stores the prefab index that LevelEditor.Place gave this copy.
 */
using UnityEngine;

public class LevelPart : MonoBehaviour
{
	public int index;
}
