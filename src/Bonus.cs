/*
 * Pickup: when the object named Ball enters the trigger, it adds an ExtraPoints entry to
 * BallController, records itself in LevelEditor.destroyedParts, hides its renderer and releases
 * four spheres that fly outward, then home in on the ball. Each sphere vanishes with a sound
 * within 0.3 of the ball, and the bonus destroys itself once all four are gone.
 */
using UnityEngine;

public class Bonus : MonoBehaviour 
{
	public GameObject[] spheres;
	public GameObject myBall;
	public Vector3[] startedDirections;
	bool pickedUp;
	float time;
	LevelEditor editor;
	BallController control;
	private void Start()
	{
		editor = (LevelEditor)FindObjectOfType(typeof(LevelEditor));
		control = (BallController)FindObjectOfType(typeof(BallController));
	}
	private void Update()
	{
		if(pickedUp)
		{
			// For the first second the spheres only fly outward; collection is checked once time
			// drops below zero.
			if(time >= 0)
			{
				time -= Time.deltaTime;
			}else{
				for(int i = 0; i < 4; i ++)
				{
					if(Vector3.Distance(spheres[i].transform.position, myBall.transform.position) < 0.3f && spheres[i].activeSelf)
					{
						myBall.SendMessage("PlayExtraCollect");
						spheres[i].SetActive(false);
					}
				}
			}
			bool destroyed = true;
			for(int i = 0; i < 4; i ++)
			{
				if(spheres[i].activeSelf)
				{
					destroyed = false;
					// Homing starts half a second after pickup; speed stays at 2 units per second.
					if(time <= 0.5f)
					{
						Vector3 vel = myBall.transform.position - spheres[i].transform.position;
						startedDirections[i] = Vector3.Lerp(startedDirections[i].normalized, 
					vel.normalized,
							Time.deltaTime * 2);
					}
					spheres[i].transform.position += startedDirections[i].normalized * Time.deltaTime * 2;
				}
			}
			if(destroyed)
			{
				Destroy(gameObject);
			}
		}
	}
	private void OnTriggerEnter(Collider other)
	{
		// pickedUp stops repeated triggers from counting the bonus twice.
		if(other.name == "Ball" && !pickedUp)
		{
			control.extraPoints.Add(new ExtraPoints(Time.time));
			editor.destroyedParts.Add(new DestroyedPart(transform.position, transform.rotation, GetComponent<LevelPart>().index));
			renderer.enabled = false;
			time = 1f;
			pickedUp = true;
			GetComponent<Animator>().enabled = false;
			myBall = other.gameObject;
			myBall.SendMessage("PlayExtraGet");
			for(int i = 0 ; i < 4; i ++)
			{
				// Integer Random.Range excludes its upper bound, so the sideways offsets are -1 or
				// 0 and the upward offset is 0..4.
				startedDirections[i] = spheres[i].transform.position - myBall.transform.position + Vector3.right * Random.Range(-1, 1) + Vector3.forward * Random.Range(-1, 1) + Vector3.up * Random.Range(0, 5);
			}
		}
	}
}
