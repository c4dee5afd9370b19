using System.Collections.Generic;
using UnityEngine;

namespace game
{
//settings that differ between levels
public class CLevelsConfig : MonoBehaviour {

	//gold time of each level from level 1; later levels keep the last one
	public List<float> gold_times;

	void OnEnable()
	{
		Instance = this;
	}

	//gold time of that level
	public float getGoldTime(int level)
	{
		if (gold_times.Count == 0)
			return 0;
		return gold_times[Mathf.Clamp(level - 1, 0, gold_times.Count - 1)];
	}

	public static CLevelsConfig Instance{ get; private set;}
}
}
