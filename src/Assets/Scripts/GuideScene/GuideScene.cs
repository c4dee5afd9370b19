/*
 * Shows a guide for each level: a row of numbered level buttons and, for the selected level, its
 * tasks, advice, hint, numbered strategy list and picture. Awake parses the task list from
 * LevelsTasksXML into a dictionary keyed by level number. Start clones one template button per
 * level and selects first_load_level. Each press highlights its button and refills the texts
 * through fillStrings.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace game {
public class GuideScene : MonoBehaviour {
	
	public GameObject buttons_holder;
	public Text level_text;
	public Text tasks_text;
	public Text advice_text;
	public Text hint_text;
	public Text strategy_text;
	public Slider slider;
	public Image level_image;

	private Button current_button;
	private Button first_press_button;
	private Color normal_color = CommonIncludes.ConvertColor(255, 255,255,255);
	private Color pressed_color = CommonIncludes.ConvertColor(255, 180,152,255);

	public TextAsset LevelsTasksXML;

	public int levels_count = 65;
	public int first_load_level = 1;

	private Dictionary<int, string> levelsTasksStrings = new Dictionary<int, string>();

	void Awake()
	{
		fillLevelsTasksStrings ();
	}

	// Use this for initialization
	void Start ()
	{

		Button pref_button = buttons_holder.GetComponentInChildren<Button>(true);
		for (int i = 1; i <= levels_count; i++) 
		{
			Button new_button = Instantiate(pref_button, pref_button.transform.parent);
			new_button.GetComponentInChildren<Text>().text = i.ToString();
			// Copied on each pass because the for variable i is shared by every lambda; without
			// the copy, every button would report levels_count + 1.
			int _level_num = i;
			new_button.onClick.AddListener(() => levelButtonPress(new_button, _level_num) );

			if(i == first_load_level) first_press_button = new_button;
		}
		pref_button.gameObject.SetActive(false);

		levelButtonPress(first_press_button, first_load_level);
	}

	void OnEnable()
	{
		// On the first enable the buttons do not exist yet, so the first selection waits for
		// Start.
		if(first_press_button) levelButtonPress(first_press_button, first_load_level);

		StartCoroutine (CommonIncludes.doAfterSeconds (0, () => 
		{
			slider.value = 1f;
				
		}));
	}

	void levelButtonPress(Button button, int level_num)
	{
		// Repeat presses on the selected button are ignored, so the click sound and the text
		// refill run only on a change.
		if (button == null || level_num > levels_count || button == current_button) return;

		CSoundManager.buttonClick ();

		if (current_button)
		{
			current_button.GetComponent<Image> ().color = normal_color;
		}
		current_button = button;
		current_button.GetComponent<Image>().color = pressed_color;

		fillStrings (level_num);

		slider.value = 1f;
	}

	void fillStrings(int level_num)
	{
		level_text.text = TextReplaceController.getTextWithParameter("Level", level_num);

		//task text
		string temp;
		// A level missing from the parsed tasks leaves temp null.
		levelsTasksStrings.TryGetValue (level_num, out temp);
		tasks_text.text = temp;

		string level_str = "M" + level_num + "_normal_";

		advice_text.text = TextReplaceController.getTextByKey(level_str+"advice");
		hint_text.text   = TextReplaceController.getTextByKey(level_str+"hint");
		List<string> strategy = new List<string>();
		int i = 1;
		// Asks for strategy1, strategy2 and so on until getTextByKey hands back the key itself,
		// which marks a missing entry. Two found entries give "1. first" and "2. second", joined
		// by a newline.
		for (string temp_s = TextReplaceController.getTextByKey(level_str+"strategy"+i); temp_s != level_str+"strategy"+i; temp_s = TextReplaceController.getTextByKey(level_str+"strategy"+i))
		{
			strategy.Add(i + ". " + temp_s); 	
			i++;
		} 
		strategy_text.text = string.Join("\n", strategy.ToArray());

		level_image.sprite = Resources.Load<Sprite>("guide"+level_num);
		Resources.UnloadUnusedAssets();
	}


	void fillLevelsTasksStrings()
	{
		if(LevelsTasksXML == null) return;

		int bind_firstpos = 2; //Номер первого символа индекса

		string bindObject_initialization = "\t<obj";
		string bindLevel_initialization = "<level";

		string[] lines = LevelsTasksXML.text.Split('\n');

		List<string> temp_string_list = new List<string>();
		int level_index = -1;

		//разбиваем строки на массив строк str[0] = "</level"
		for (int i = 0; i < lines.Length; i++) 
		{
			string str = lines [i];
			// Short lines are only checked for level open or close tags, and the length check also
			// keeps the five-character prefix test below in range.
			if(str.Length < 14)
			{
				if (str.StartsWith (bindLevel_initialization)) 
				{
					// Drops the prefix and the last two characters: "<level12>\r" has length 10,
					// so Substring(6, 2) gives 12.
					level_index = int.Parse (str.Substring (bindLevel_initialization.Length, str.Length - bindLevel_initialization.Length - bind_firstpos));
				} 
				else if (str.StartsWith ("</level"))
				{
					// Stores the lines gathered since the opening tag; a repeated level number
					// makes Add throw.
					levelsTasksStrings.Add (level_index, string.Join ("\n", temp_string_list.ToArray ()));
					temp_string_list.Clear ();
				}
				continue;
			} //длина строки меньше длины строки-биндинга

//поиск в строке подходящей строки-биндинга и склейка с параметром
			if (str.Substring (0, bindObject_initialization.Length) == bindObject_initialization) 
			{
				int parametr_firstpos = str.IndexOf ('"');
				int parametr_lastpos  = str.IndexOf ('"', parametr_firstpos + 1);
				int id_firstpos       = str.IndexOf ('"', parametr_lastpos + 1);
				int id_lastpos        = str.IndexOf ('"', id_firstpos + 1);

				parametr_firstpos++;
				id_firstpos++;

				// Of the four quotes, the first quoted value becomes val and the second becomes
				// parametr, so a line holding "Kill" then "5" yields getTextWithParameter("Kill",
				// "5").
				string parametr = str.Substring (id_firstpos, id_lastpos - id_firstpos);
				string val =      str.Substring (parametr_firstpos, parametr_lastpos - parametr_firstpos);

				temp_string_list.Add (TextReplaceController.getTextWithParameter(val, parametr));
			} //конец if игнорирует блоки "InformativeString"

		} //for каждой строки файла

	} //задание массива строк "Задания" по уровням


}
}
