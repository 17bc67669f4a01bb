/*
 * When the Old pref is 1, hides every object in disable and shows myWindow. OpenHelp opens a fixed
 * help page.
 */
using UnityEngine;

public class OldVersion : MonoBehaviour {
	public GameObject[] disable;
	public GameObject myWindow;
	
	void Start () {
		if(PlayerPrefs.GetInt("Old")==1) {
			foreach (GameObject go in disable) {
				go.SetActive(false);
			}
			myWindow.SetActive(true);
		}
	}
	public void OpenHelp() {
		Application.OpenURL("http://help.yandex.ru/common/browsers-settings/browsers-cache.xml");
	}
}
