/*
 * Manages up to players.Count profiles. Their names are kept under keys "PlayerName0",
 * "PlayerName1" and so on through CProfileManager, mirrored in playersNames and shown in the
 * players texts. configCurrentPlayer loads every saved profile, deletes those that fail and lists
 * them in error_panel. It then forces the create panel open when none remain, or shows the current
 * name and difficulty. Creating, selecting and deleting keep the key slots packed from 0 through
 * fillPlayersName, and activeIndex marks the selected row. Difficulty toggles call
 * resetDifficulty, which a flag guards while toggles are set from code.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game {
public class NewPlayerPanel : MonoBehaviour {

	private string defaultValue = "%#$!";
	private string key = "PlayerName";

	public List<Text> players;
	public CMainMenuScene main;

	// create new player panel
	public GameObject  create_panel;
	public Button      create_panel_cancel_button;
	public Button      create_panel_ok_button;
	public InputField  input_field;

	public Text player_name_button;
	public List<Toggle> modeButtons;

	public GameObject error_panel;

	List<string> corrupted_profiles = new List<string>();

	List<string> playersNames = new List<string>();
	int activeIndex;

	Text mac_inputtext;
	Text mac_inputtext1;

	// Use this for initialization
	void Start()
	{
		// Accepts only ASCII letters and digits. Returning '\0' from onValidateInput makes the
		// InputField drop the typed character.
		input_field.onValidateInput += delegate (string input, int charIndex, char addedChar) { char lower = char.ToLower(addedChar); return  (char.IsDigit(addedChar) || (lower >= 'a' && lower <='z')) ? addedChar : '\0';  };

		//Коррекция ошибки на маках
		mac_inputtext = CommonIncludes.getChildGameObject (input_field.gameObject, "Text").GetComponent<Text>();
		mac_inputtext1 = CommonIncludes.getChildGameObject (input_field.gameObject, "Text1").GetComponent<Text>();
	}


	private void OnEnable()
	{
		// Before configCurrentPlayer has filled the list, enabling the panel does nothing.
		if (playersNames.Count == 0) return;

		int ind = playersNames.FindIndex((n)=> n == CProfileManager.getCurentProfileName());

		// When the loaded profile is not in the list, the first row is selected and its profile
		// loaded.
		setActiveIndex(ind >= 0 ? ind : 0);

		if (ind < 0 && playersNames.Count > 0)
		{
			CProfileManager.loadProfile(playersNames[activeIndex]);
			print("select profile: " + CProfileManager.getCurentProfileName());
		}
	}

	// Закрытие окна
	private void OnDisable()
	{
		reloadPlayerName();

		// On close, the welcome text and difficulty toggles are refreshed to match whichever
		// profile is now loaded.
		setActivModeButtons((int)CProfileManager.Difficulty);

		transform.parent.gameObject.GetComponentInChildren<SettingsPanelControl>(true).loadSettings();
	}

	public void configCurrentPlayer ()
	{
		loadPlayers();

		// Reports the names loadPlayers rejected. The message key depends on the count, and the
		// names are joined as "\"a\", \"b\"". The error panel opens through a zero-delay
		// doAfterSeconds, after this panel. The list is then cleared so the next call does not
		// report them again.
		if (corrupted_profiles.Count > 0)
		{
			gameObject.GetComponent<GamePanel>().Open();
			var _message = corrupted_profiles.Count == 1 ? "ErrorSaveGameMessageSingle" : "ErrorSaveGameMessageSeveral";
			var error_message = CommonIncludes.getChildGameObject(error_panel, "title").GetComponent<Text>();
			error_message.text = TextReplaceController.getTextWithParameter(_message, string.Join(", ", corrupted_profiles.ToArray()));

			StartCoroutine(CommonIncludes.doAfterSeconds(0, () => error_panel.GetComponent<GamePanel>().Open()));

			setActiveIndex(0);

			corrupted_profiles.Clear();
		}

		// With no valid profile, the create panel is opened. activateCreatePanel then disables its
		// cancel button and blocks Escape.
		if (playersNames.Count == 0)
		{
			gameObject.GetComponent<GamePanel>().Open();
			activateCreatePanel(true);
		}
		else
		{
			reloadPlayerName();
			setActivModeButtons((int)CProfileManager.Difficulty);
		}
	}

	private void loadPlayers()
	{
		playersNames = new List<string>();
		for (int i = 0; i < players.Count; i++)
		{
			// Reads slot i, for example key "PlayerName2". Empty slots are skipped. A profile
			// loaded with NORMAL difficulty that returns anything other than OK is deleted and
			// listed as corrupted.
			string s = CProfileManager.GetString (key+i, string.Empty);
			if (s == string.Empty) continue;
			var r = CProfileManager.loadProfile (s, DIFFICULTY_NAMES.NORMAL, false);
			if (r == LOAD_COMPLETENESS.OK) playersNames.Add (s);
			else
			{
				corrupted_profiles.Add("\"" + s + "\"");
				CProfileManager.deleteProfile(s);
			}
		}
		fillPlayersName();
	}

	// ставит игроку текст
	private void fillPlayersName()
	{
		// Rewrites every slot from playersNames, so gaps close. For example, names in slots 0 and
		// 2 are saved back to 0 and 1, and key 2 is deleted.
		for (int i = 0; i < players.Count; i++)
		{
			if (i < playersNames.Count)
			{
				players[i].text = playersNames[i];
				CProfileManager.SetString(key + i, playersNames[i]);
			}
			else
			{
				players[i].text = string.Empty;
				CProfileManager.DeleteKey (key + i);
			}
		}
		// Create is disabled when all rows are used. Only deleteSelectedPlayer turns it back on.
		if (playersNames.Count >= players.Count) CommonIncludes.getChildGameObject(gameObject, "create_button").GetComponent<Button>().interactable = false;
	}

	//Кнопка создания игрока
	public void createNewPlayer()
	{
		string name = input_field.text;
		// An empty name or an exact match of a listed name is ignored. OnTextChange already
		// disables OK for case-insensitive matches.
		if (name == string.Empty) return;

		// Проверить - есть ли такой игрок
		foreach (Text p in players)
			if (p.text == name) return;

		// When every row is taken, no profile is created, but the panel still closes and the field
		// is cleared.
		if (playersNames.Count < players.Count)
		{
			playersNames.Add(name);
			fillPlayersName();
			CProfileManager.createProfile(name);
	        CProfileManager.setProperty("just_created_profile", 1);
			CProfileManager.saveProfile();
			// The new player becomes the marked row.
			setActiveIndex(playersNames.Count - 1);

			if(playersNames.Count >= players.Count) CommonIncludes.getChildGameObject(gameObject, "create_button").GetComponent<Button>()   .interactable = false;
		}

		activateCreatePanel(false);
		input_field.text = string.Empty;
	} // create_new_player()

	//Закрытие окна player
	public void loadSelectedPlayer()
	{
		// Loads the profile only when the selection differs from the loaded one. Closing the panel
		// then runs OnDisable, which refreshes the name and difficulty.
		if(playersNames[activeIndex] != CProfileManager.getCurentProfileName())
		{
			CProfileManager.loadProfile(playersNames[activeIndex]);
			print("select profile: " + CProfileManager.getCurentProfileName());
		}
		gameObject.GetComponent<GamePanel>().Close();
	}

	//Кнопка удали игрока
	public void deleteSelectedPlayer()
	{
		if (activeIndex >= playersNames.Count) return;

		string name = playersNames[activeIndex];

		// Removing by name is enough because createNewPlayer keeps names unique.
		playersNames.Remove(name);
		CProfileManager.deleteProfile(name);
		// Blanks the slot so loadPlayers skips it, and fillPlayersName then packs the remaining
		// names.
		CProfileManager.SetString(key + activeIndex, string.Empty);

		if (name == CProfileManager.getCurentProfileName() && playersNames.Count > 0)
		{
			// If the deleted profile was loaded, the row before it (or row 0) is loaded. Deleting
			// row 2 of 3 loads the name that was in row 1.
			int new_ind = (activeIndex > 0 ? activeIndex-1 : 0);
			CProfileManager.loadProfile(playersNames[new_ind]);
		}

		// Rereads every profile from storage, then OnEnable selects the row that matches the
		// loaded profile.
		configCurrentPlayer ();
		OnEnable ();

		if (playersNames.Count < players.Count) CommonIncludes.getChildGameObject(gameObject, "create_button").GetComponent<Button>()   .interactable = true;
	}

	public void setActiveIndex(int index)
	{
		// Out-of-range indices are ignored. The mark is hidden on the old row before it is shown
		// on the new one.
		if (index >= 0 && index < playersNames.Count)
		{
			CommonIncludes.getChildGameObject(players[activeIndex].transform.parent.gameObject, "mark").SetActive(false);
			activeIndex = index;
			CommonIncludes.getChildGameObject(players[activeIndex].transform.parent.gameObject, "mark").SetActive(true);
		}
	}


	private bool flagNotReSetDifficulty;
	private void setActivModeButtons(int index)
	{
		// resetDifficulty returns early while this is true, so toggles switched here do not
		// rewrite the profile.
		flagNotReSetDifficulty = true;
		for (int i = 0; i < modeButtons.Count; i++)
		{
			modeButtons[i].isOn = index == i;
		}
		flagNotReSetDifficulty = false;
	}

	public void resetDifficulty(int index)
	{
		if (flagNotReSetDifficulty) return;

		// These four settings are read before Difficulty is assigned and written back afterwards,
		// so they keep their values across the change before the profile is saved.
		int sound_volume = CProfileManager.getProperty("sound_volume");
		int music_volume = CProfileManager.getProperty("music_volume");
		int isSystemCursor = CProfileManager.getProperty("isSystemCursor");
		int isShowHint = CProfileManager.getProperty("isShowHint");

		CProfileManager.Difficulty = (DIFFICULTY_NAMES)index;

		CProfileManager.setProperty("sound_volume", sound_volume);
		CProfileManager.setProperty("music_volume", music_volume);
		CProfileManager.setProperty("isSystemCursor", isSystemCursor);
		CProfileManager.setProperty("isShowHint", isShowHint);

		CProfileManager.saveProfile();
	}

	public void reloadPlayerName()
	{
		string playerToShow = CProfileManager.getCurentProfileName ();
		player_name_button.text = TextReplaceController.getTextWithParameter ("MainMenu_WelcomeTxt", playerToShow);
	}


	
	public void activateCreatePanel(bool isActivate)
	{
		if (isActivate == true)
		{
			create_panel.GetComponent<GamePanel>().Open();
			input_field.text = string.Empty;
			input_field.ActivateInputField();

			// Cancel works only if a player already exists; with none, Escape is ignored until one
			// is created.
			create_panel_cancel_button.interactable = playersNames.Count > 0;
			main.isIgnorEsc = playersNames.Count <= 0;

			// Refreshes the OK button for the now-empty field.
			OnTextChange();
		}
		else
		{
			create_panel.GetComponent<GamePanel>().Close();
			main.isIgnorEsc = false;
		}
	}

	public void OnTextChange()
	{
		// OK is enabled only for a non-empty name matching no listed name, ignoring case. For
		// example, "Bob" is blocked while "bob" is listed.
		create_panel_ok_button.interactable = input_field.text.Length > 0;
		for (int i = 0; i < players.Count; i++)
		{
			if (players[i].text.ToLower() == input_field.text.ToLower())
			{
				create_panel_ok_button.interactable = false;
			}
		}
	}
}
}
