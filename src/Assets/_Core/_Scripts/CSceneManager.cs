using UnityEngine;
using UnityEngine.SceneManagement;

namespace game
{
	//scene changes
	public class CSceneManager
	{
		static readonly CSceneManager instance = new CSceneManager();

		public static CSceneManager Instance
		{
			get { return instance; }
		}

		//loads the scene; a Level_N name sets GameController.Current_level_number
		public void moveToScene(string name, bool flag = true)
		{
			int n;
			if (name.StartsWith("Level_") && int.TryParse(name.Substring(6), out n))
				GameController.Current_level_number = n;
			//a level left from its paused menu does not keep the pause
			Time.timeScale = 1;
			SceneManager.LoadScene(name);
		}
	}
}
