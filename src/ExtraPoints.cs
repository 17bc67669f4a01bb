/// <summary>
/// Holds a single time value, set once when the object is constructed.
/// </summary>
public class ExtraPoints
{
	public float time;
	public ExtraPoints(float time)
	{
		this.time = time;
	}
}
