using System.Collections.Generic;
using UnityEngine;

namespace game
{
	//the level's enemy spawner; only its spawn list is used here (bonuses)
	public class CEnemyController : MonoBehaviour {
		public List<EnemyBase> enemies_base;

		public static CEnemyController Instance { get; private set; }

		void Awake()
		{
			Instance = this;
		}
	}
}
