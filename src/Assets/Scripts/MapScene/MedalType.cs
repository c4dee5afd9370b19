namespace game
{

//level states as the profile keeps them in "level<N>_medal"
public static class MedalType
{
	public const int NOT_OPENED = -1;	// opened, not played
	public const int NO_MEDAL = 0;		// not opened
	public const int BRONZE_MEDAL = 1;
	public const int SILVER_MEDAL = 2;
	public const int GOLD_MEDAL = 3;
}
}
