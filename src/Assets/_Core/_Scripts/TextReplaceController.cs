using System.Collections.Generic;
using UnityEngine;

namespace game
{
	//the game's texts by key, from Resources/texts: "key=text" a line, \n a new line
	public class TextReplaceController : MonoBehaviour
	{
		public static TextReplaceController instance;

		static Dictionary<string, string> texts;

		void Awake()
		{
			instance = this;
		}

		//the text of the key, or the key itself when there is none
		public static string getTextByKey(string key)
		{
			if (texts == null)
			{
				texts = new Dictionary<string, string>();
				var asset = Resources.Load<TextAsset>("texts");
				if (asset != null)
					foreach (var line in asset.text.Split('\n'))
					{
						int i = line.IndexOf('=');
						if (i > 0) texts[line.Substring(0, i)] = line.Substring(i + 1).TrimEnd('\r').Replace("\\n", "\n");
					}
			}
			string text;
			return texts.TryGetValue(key, out text) ? text : key;
		}

		//the text of the key with #p replaced by the parameter
		public static string getTextWithParameter(string key, object parameter)
		{
			return getTextByKey(key).Replace("#p", parameter == null ? "" : parameter.ToString());
		}
	}
}
