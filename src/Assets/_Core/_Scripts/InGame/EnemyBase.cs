using UnityEngine;

namespace game
{
	//one kind of enemy of CEnemyController: its prefab and spawn timer
	[System.Serializable]
	public class EnemyBase {
		/// <summary>
		/// The field name stays as spelled; renaming it drops values saved in prefabs.
		/// </summary>
		public GameObject enemyPrefrab;
		public float Timer;
	}
}
