using UnityEngine;

public class MusicController : MonoBehaviour {
	VK vk;
	private UIToggle toggle;
	// Use this for initialization
	void Start () {
		vk = (VK)FindObjectOfType (typeof(VK));
		toggle = (UIToggle)GetComponent (typeof(UIToggle));
		// A checked toggle means music off; Update pushes the toggle state to the audio every
		// frame.
		toggle.value = !vk.audio.enabled;
	}
	
	// Update is called once per frame
	void Update () {
		vk.audio.enabled = !toggle.value;
	}
}
