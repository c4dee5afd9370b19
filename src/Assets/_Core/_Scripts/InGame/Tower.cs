using UnityEngine;

namespace game
{
	//a defence tower; only its cooldown is used here (bonuses)
	public class Tower : MonoBehaviour {
		/// <summary>
		/// Serialized per tower, so each prefab or scene copy holds its own value.
		/// </summary>
		public float fire_cooldown;
	}
}
