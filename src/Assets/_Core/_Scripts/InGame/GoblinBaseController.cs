using UnityEngine;

namespace game
{
	//the goblin base; only its freedom price is used here (bonuses)
	public class GoblinBaseController : MonoBehaviour {
		/// <summary>
		/// Set per object in the inspector; renaming it loses stored values.
		/// </summary>
		public float freedom_price;
	}
}
