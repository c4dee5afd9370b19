namespace game
{
	//result of CProfileManager.loadProfile: OK or the way the profile failed to load (as READ_PROFILE_RESULT)
	public enum LOAD_COMPLETENESS
	{
		OK,
		FILE_NOT_FOUND,
		HASH_NOT_FOUND,
		HASH_DOES_NOT_MATCH
	}
}
