using UnityEngine;

/// <summary>
/// Saves the ball's type and this respawn point the first time the ball passes, until Clear().
/// </summary>
public class Checkpoint : MonoBehaviour
{
	public GameObject respawnPoint;
	public int savedBallId;
	bool taken;
	BallController control;
	void Start()
	{
		control = (BallController)FindObjectOfType(typeof(BallController));
	}
	void OnTriggerEnter(Collider other)
	{
		if(other.name == "Ball" && !taken)
		{
			taken = true;
			savedBallId = control.currentType;
			control.checkpoints.Add(this);
		}
	}
	public void Clear()
	{
		taken = false;
	}
}
