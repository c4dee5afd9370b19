using UnityEngine;

namespace game
{
	//the game's texts by key
	public class TextReplaceController : MonoBehaviour
	{
		public static TextReplaceController instance;

		//the text of the key, or the key itself when there is none
		public static string getTextByKey(string key)
		{
			return key;
		}

		//the text of the key with #p replaced by the parameter
		public static string getTextWithParameter(string key, object parameter)
		{
			return key;
		}
	}
}
