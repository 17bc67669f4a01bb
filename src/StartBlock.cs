/*
 * Marks a start part and keeps the respawn point that Scenes.Parts puts on it.
 */
using UnityEngine;

public class StartBlock : MonoBehaviour
{
	public GameObject respawnPoint;
}
