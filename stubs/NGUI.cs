// Stand-in for NGUI, the UI plug-in: widgets, buttons, toggles, popup lists, grids and tweens keep
// their state and run their event delegates; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public void SetRect(float x, float y, float width, float height) => transform.localPosition = new Vector3(x + width / 2, y + height / 2, 0);
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public Color defaultColor = Color.white;
	public State state;
	public void SetState(State state, bool instant) => this.state = state;
	public void UpdateColor(bool instant) { }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	/// <summary>
	/// Runs every onClick delegate and leaves current set afterwards, unlike NGUI, which skips a
	/// disabled button and clears current once the delegates finish.
	/// </summary>
	void OnClick()
	{
		current = this;
		EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool state;
	public bool value
	{
		get => state;
		set
		{
			if (state == value)
				return;
			state = value;
			current = this;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public UILabel textLabel;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string selection;
	public string value
	{
		get => selection;
		set
		{
			if (selection == value)
				return;
			selection = value;
			textLabel.text = value;
			current = this;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIPlayTween : MonoBehaviour
{
}

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;
	public List<Transform> GetChildList() => new List<Transform>(transform.children);
	/// <summary>
	/// Stacks the children 60 apart down one column, unlike NGUI, whose grid lays them out by its
	/// cell size and arrangement.
	/// </summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
			list[i].localPosition = new Vector3(0, -60 * i, 0);
	}
	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() => transform.localPosition = Vector3.zero;
}

public class UITweener : MonoBehaviour
{
	public bool playing, reversed;
	public void ResetToBeginning() => playing = false;
	public void Play() => playing = !(reversed = false);
	public void PlayReverse() => playing = reversed = true;
}

public class TweenAlpha : UITweener
{
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		go.transform.parent = parent.transform;
		return go;
	}
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		GameObject child = new GameObject(typeof(T).Name);
		child.transform.parent = go.transform;
		return child.AddComponent<T>();
	}
	public static void Destroy(Object obj)
	{
		if (obj is GameObject go)
			go.transform.parent = null;
		Object.Destroy(obj);
	}
}

public class EventDelegate
{
	MonoBehaviour target;
	string method;
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		method = methodName;
	}
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
			Engine.Call(d.target, d.method);
	}
}
