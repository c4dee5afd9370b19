namespace game
{
	//the game's state: the current level and the build's flags (BUILDS_TYPE)
	public static class GameController
	{
		//the build's flags, set by the host
		public static BUILDS_TYPE build = BUILDS_TYPE.STANDART | BUILDS_TYPE.COLLECTION;

		//number of the level being played (Level_N, or a mini game)
		public static int Current_level_number { get; set; }

		//BUILDS_TYPE.COLLECTION
		public static bool isCollectorMode
		{
			get { return (build & BUILDS_TYPE.COLLECTION) != 0; }
		}

		//BUILDS_TYPE.MAP_CHEATS
		public static bool isMapCheats
		{
			get { return (build & BUILDS_TYPE.MAP_CHEATS) != 0; }
		}

		//BUILDS_TYPE.CHEATS
		public static bool isGamePlayCheats
		{
			get { return (build & BUILDS_TYPE.CHEATS) != 0; }
		}
	}
}
