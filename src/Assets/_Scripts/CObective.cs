using UnityEngine;

namespace game
{
//level objective: the level must hold count of resource (a resource or an objective sprite)
[System.Serializable]
public class CObective
{
	public Sprite resource;
	/// <summary>
	/// Serialized with the level; renaming this field loses the stored counts.
	/// </summary>
	public int count;
}
}
