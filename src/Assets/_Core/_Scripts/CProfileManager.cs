namespace game
{
	//player profiles: int properties per difficulty, kept in files; game-wide keys in PlayerPrefs
	public static class CProfileManager
	{
		//the current profile's difficulty; setting it switches to that difficulty's properties
		public static DIFFICULTY_NAMES Difficulty
		{
			get { return DIFFICULTY_NAMES.NORMAL; }
			set { }
		}

		//0 for a property never set
		public static int getProperty(string name)
		{
			return 0;
		}

		public static void setProperty(string name, int value)
		{
		}

		public static void createProfile(string name)
		{
		}

		public static void saveProfile()
		{
		}

		//with make_current false only checks the profile
		public static LOAD_COMPLETENESS loadProfile(string name, DIFFICULTY_NAMES difficulty = DIFFICULTY_NAMES.NORMAL, bool make_current = true)
		{
			return LOAD_COMPLETENESS.OK;
		}

		public static void deleteProfile(string name)
		{
		}

		//a profile is current
		public static bool isExist()
		{
			return false;
		}

		public static string getCurentProfileName()
		{
			return null;
		}

		public static string GetString(string key, string default_value)
		{
			return default_value;
		}

		public static void SetString(string key, string value)
		{
		}

		public static void DeleteKey(string key)
		{
		}
	}
}
