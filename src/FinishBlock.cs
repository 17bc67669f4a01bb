/*
 * Calls BallController.Finish when the object named Ball enters, unless the run has already
 * finished.
 */
using UnityEngine;

public class FinishBlock : MonoBehaviour
{
	BallController control;
	void Start()
	{
		control = (BallController)FindObjectOfType(typeof(BallController));
	}
	void OnTriggerEnter(Collider other)
	{
		if(other.name == "Ball" && !control.finished)
		{
			control.Finish();
		}
	}
}
