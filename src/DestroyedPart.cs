/*
 * Records a removed level part's position, turn and prefab index, so Restartlevel can place it
 * again.
 */
using UnityEngine;

public class DestroyedPart
{
	public Vector3 position;
	public Quaternion rotation;
	public int index;
	public DestroyedPart(Vector3 position, Quaternion rotation, int index)
	{
		this.position = position;
		this.rotation = rotation;
		this.index = index;
	}
}
