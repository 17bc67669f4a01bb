/// <summary>
/// Holds the level being played or edited, filled by VK.LoadLevel and read by LevelEditor.
/// </summary>
public class LoadedLevelData
{
	public string levelname;
	public string levelString;
	public int levelIndex;
	public int slotIndex;
	public int record;
	public int owner;
	public bool editorMode;
	public bool releaseMode;
	public bool gold;
	public bool voted;
	public bool voteLoaded;
}
