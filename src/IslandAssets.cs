/// <summary>
/// The name of an island and the asset bundle of its map model.
/// </summary>
public class IslandAssets
{
	public int islandId;
	public string islandName;
	public string mapAssetBundle;
	public int sceneIndex;
}
