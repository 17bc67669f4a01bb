/*
 * Shows another player's ball: this code never updates the public target fields after Awake, and
 * LateUpdate eases the transform toward whatever values they hold, keeps the hat on the ball and
 * draws a name label that shrinks with camera distance. Collider and physics are switched off
 * every frame, so this copy only follows those values.
 */
using UnityEngine;

public class BallPhotonView : MonoBehaviour
{
	public Vector3 latestCorrectPos = Vector3.zero;
	public Quaternion latestCorrectRotation = Quaternion.identity;
	public Vector3 lastMovement = Vector3.zero;
	public float lastTime;
	public BallController ballController;
	public Material[] materials;
	public UILabel myBallName;
	public Vector3 screenPosition;
	public string playerName;
	public int[] materialOffset;
	public GameObject hat;
	public int hatIndex;
	public Quaternion hatRotation;
	public void Awake()
	{
		ballController = (BallController)FindObjectOfType(typeof(BallController));
		materialOffset = new int[3];
		// Starting the target at the current position keeps the ball from sliding toward the
		// origin on the first frame.
		latestCorrectPos = transform.position;
	}
	void OnDestroy()
	{
		// The hat and the label live outside this object, so they are removed explicitly.
		if(hat)
		{
			Destroy(hat);
		}
		if(myBallName)
		{
			Destroy(myBallName.gameObject);
		}
	}
	public void LateUpdate()
	{
		// The target is extrapolated along lastMovement; at 60 fps each frame closes about 12% of
		// the gap.
		transform.localPosition = Vector3.Lerp(transform.localPosition, latestCorrectPos + lastMovement * Time.deltaTime * 7, Time.deltaTime * 7);
		transform.localRotation = Quaternion.Lerp(transform.localRotation, latestCorrectRotation, Time.deltaTime * 7);
		if(hat)
		{
			hat.transform.position = transform.position;
			hat.transform.rotation = Quaternion.Lerp(hat.transform.rotation, hatRotation, Time.deltaTime * 10);
		}
		collider.enabled = false;
		rigidbody.isKinematic = true;
		if(myBallName == null)
		{
			myBallName = NGUITools.AddWidget<UILabel>(GameObject.Find("!UI Root"));
		}
		if(renderer.isVisible && myBallName != null)
		{
			screenPosition = Camera.main.WorldToScreenPoint(transform.position + Vector3.up * 0.5f);
			// Scale is 1 - distance/20, clamped: 10 units gives 0.5, and 18 or more gives 0.1.
			float scale = 1f - Vector3.Distance(transform.position, Camera.main.transform.position) / 20;
			scale = Mathf.Clamp(scale, 0.1f, 1f);
			// Centres a 200x40 rect on the point; half the screen size is subtracted to move from
			// a bottom-left origin to a centred one.
			myBallName.SetRect(screenPosition.x - 100 - Screen.width / 2, screenPosition.y - 20 - Screen.height / 2, 200, 40);
			myBallName.transform.localScale = new Vector3(scale, scale, scale);
			// Three fixed names get yellow text and a prefix; all others are white.
			if(playerName == "Пётр Иванов" || playerName == "Сергей Смирнов" || playerName == "Олег Кузнецов")
			{
				myBallName.color = Color.yellow;
				myBallName.text = "[АДМИН] " + playerName;
			}else{
				myBallName.color = Color.white;
				myBallName.text = playerName;
			}
		}
	}
}
