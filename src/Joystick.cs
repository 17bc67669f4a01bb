using UnityEngine;

/// <summary>
/// On-screen stick: a drag moves the axes by delta / radius within -1..1; release centres them.
/// </summary>
public class Joystick : MonoBehaviour
{
	public float AxisX, AxisY;
	public float radius = 100;
	void OnDrag(Vector2 delta)
	{
		AxisX = Mathf.Clamp(AxisX + delta.x / radius, -1f, 1f);
		AxisY = Mathf.Clamp(AxisY + delta.y / radius, -1f, 1f);
	}
	void OnPress(bool pressed)
	{
		if(!pressed)
		{
			AxisX = 0;
			AxisY = 0;
		}
	}
}
