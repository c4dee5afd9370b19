using UnityEngine;

namespace game
{
//settings that differ between levels
public class CLevelsConfig : MonoBehaviour {

	//gold time of that level
	public float getGoldTime(int level)
	{
		return 0;
	}

	public static CLevelsConfig Instance{ get; private set;}
}
}
