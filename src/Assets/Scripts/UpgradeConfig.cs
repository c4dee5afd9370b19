using UnityEngine;

namespace game
{
//one upgrade of UpgradeBuilding: its price, image and work time
[System.Serializable]
public class UpgradeConfig
{
	/// <summary>
	/// Unity serializes these public fields; renaming one loses values already saved in assets.
	/// </summary>
	public ResourceList price;
	public Sprite new_main_image;
	public float new_work_time;
}
}
