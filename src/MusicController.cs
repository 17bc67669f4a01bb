using UnityEngine;

public class MusicController : MonoBehaviour {
	VK vk;
	private UIToggle me;
	// Use this for initialization
	void Start () {
		vk = (VK)FindObjectOfType (typeof(VK));
		me = (UIToggle)GetComponent (typeof(UIToggle));
		me.value = !vk.audio.enabled;
	}
	
	// Update is called once per frame
	void Update () {
		vk.audio.enabled = !me.value;
	}
}
