/*
 * Plays the ball's sounds: a looping rolling clip whose volume follows speed while in contact,
 * one-shot hit clips chosen by ball type and surface tag, and two pickup clips. FixedUpdate clears
 * the contact flag and OnCollisionStay sets it again in the same physics step, so Update mutes
 * rolling on any frame with no contact reported.
 */
using UnityEngine;

public class BallSoundController : MonoBehaviour
{
	BallController control;
	public AudioClip[] walkSound = new AudioClip[3];
	public AudioClip[] paperHits;
	public AudioClip[] woodHits;
	public AudioClip[] stoneHits;
	public AudioClip[] extra = new AudioClip[2];
	/// <summary>
	/// Each one-shot spawns a temporary object with its own AudioSource and destroys it after the
	/// clip's length; Bonus sends these method names by SendMessage.
	/// </summary>
	public void PlayExtraGet()
	{
		GameObject sound = new GameObject("Extra get");
		sound.AddComponent("AudioSource");
		sound.transform.position = transform.position;
		sound.audio.clip = extra[0];
		sound.audio.Play();
		Destroy(sound, sound.audio.clip.length);
	}
	public void PlayExtraCollect()
	{
		GameObject sound = new GameObject("Extra collect");
		sound.AddComponent("AudioSource");
		sound.transform.position = transform.position;
		sound.audio.clip = extra[1];
		sound.audio.Play();
		Destroy(sound, sound.audio.clip.length);
	}
	private void Start()
	{
		control = (BallController)FindObjectOfType(typeof(BallController));
	}
	private void Update()
	{
		if(!audio.isPlaying)
		{
			audio.Play();
		}
		if(!collision)
		{
			audio.volume = 0;
		}
	}
	bool collision;
	void FixedUpdate()
	{
		collision = false;
	}
	private void OnCollisionStay(Collision other)
	{
		collision = true;
		// Volume is speed/5, clamped: 2.5 gives 0.5, and 5 or more gives 1. The clip follows
		// currentType, so walkSound needs three entries.
		float vol = rigidbody.velocity.magnitude;
		vol /= 5;
		vol = Mathf.Clamp(vol, 0, 1);
		audio.volume = vol;
		audio.clip = walkSound[control.currentType];
	}
	private void OnCollisionEnter(Collision other)
	{
		// Wood, Stone and Metal tags pick index 0..2 in the array for the ball type (0 paper, 1
		// wood, 2 stone); other surfaces stay silent. Volume is impact/3, e.g. 1.5 gives 0.5.
		if(other.relativeVelocity.magnitude >= 1f)//Hit sound
		{
			int clipType = -1;
			if(other.collider.CompareTag("Wood"))
			{
				clipType = 0;
			}
			if(other.collider.CompareTag("Stone"))
			{
				clipType = 1;
			}
			if(other.collider.CompareTag("Metal"))
			{
				clipType = 2;
			}
			if(clipType >= 0)
			{
				AudioClip[] hitClips = paperHits;
				if(control.currentType == 1)
				{
					hitClips = woodHits;
				}
				if(control.currentType == 2)
				{
					hitClips = stoneHits;
				}
				GameObject sound = new GameObject("Hit clip");
				sound.AddComponent("AudioSource");
				sound.transform.position = other.contacts[0].point;
				sound.audio.clip = hitClips[clipType];
				sound.audio.volume = other.relativeVelocity.magnitude / 3;
				sound.audio.Play();
				Destroy(sound, sound.audio.clip.length);
			}
		}
	}
}
