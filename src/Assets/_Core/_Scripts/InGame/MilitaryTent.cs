using UnityEngine;

namespace game
{
	//a military tent; only its radar is used here (bonuses)
	public class MilitaryTent : MonoBehaviour {
		/// <summary>
		/// Inspector references, null on any tent where they were not assigned.
		/// </summary>
		public Collider2D radar;
		public GameObject radar_image;
	}
}
