/*
 * Breakable level part: when the object named Ball hits it with impact speed times the ball's mass
 * at or above energyToBreak, it hides itself, records itself in LevelEditor.destroyedParts,
 * activates its debris and destroys itself after four seconds.
 */
using UnityEngine;

public class BreakObject : MonoBehaviour 
{
	public GameObject[] miniObjects;
	LevelEditor editor;
	BallController control;
	public float energyToBreak = 5;
	void Start()
	{
		editor = (LevelEditor)FindObjectOfType(typeof(LevelEditor));
		control = (BallController)FindObjectOfType(typeof(BallController));
	}
	private void OnCollisionEnter(Collision other)
	{
		// Heavier ball types break parts at lower speed; with the default threshold 5, mass 2
		// needs a speed of 2.5.
		if(other.relativeVelocity.magnitude * other.collider.rigidbody.mass >= energyToBreak && other.collider.name == "Ball")
		{
			collider.enabled = false;
			renderer.enabled = false;
			editor.destroyedParts.Add(new DestroyedPart(transform.position, transform.rotation, GetComponent<LevelPart>().index));
			foreach(GameObject piece in miniObjects)
			{
				// Debris pieces vanish at random times between 1.5 and 4 seconds rather than all
				// at once.
				Destroy(piece, Random.Range(1.50f,4f));
				piece.SetActive(true);
			}
			Destroy(gameObject, 4f);
		}
	}
}
