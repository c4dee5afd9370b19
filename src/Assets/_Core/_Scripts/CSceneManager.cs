namespace game
{
	//scene changes
	public class CSceneManager
	{
		public static CSceneManager Instance
		{
			get { return null; }
		}

		//loads the scene; a Level_N name sets GameController.Current_level_number
		public void moveToScene(string name, bool flag = true)
		{
		}
	}
}
