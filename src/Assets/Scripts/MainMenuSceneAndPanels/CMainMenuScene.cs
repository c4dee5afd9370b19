/*
 * Sets up the main menu on Start. It lets NewPlayerPanel pick or create a profile, loads settings
 * and shows the puzzle attention marker. Outside collector mode it also hides three buttons and
 * moves Settings, Play and Quit to the SE_button_pos positions. Buttons go through moveToScene to
 * CSceneManager. Play first passes isMapPresetGood, which on a profile's first press opens
 * game_mode_panel instead of the map. Escape closes the current GamePanel unless isIgnorEsc is
 * set, which NewPlayerPanel and the first-play path switch on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game {
public class CMainMenuScene : MonoBehaviour {

	public Text playerName;

	public bool isIgnorEsc;
	public GameObject bubble;

	[SerializeField]
	GamePanel collection_close_panel;

	[SerializeField]
	GamePanel game_mode_panel;

	public List<RectTransform> SE_button_pos;
	bool first_play_press = false;

	private static bool first_time_open = false;

	// Use this for initialization
	void Start()
	{
		first_time_open = true;

		// Looked up with inactive children included, because the bubble is normally hidden;
		// setHintText depends on this reference.
		bubble_text = bubble.GetComponentInChildren<Text> (true);

		// The true argument finds these panels even while their GameObjects are inactive.
		gameObject.GetComponentInChildren<NewPlayerPanel> (true).configCurrentPlayer();

		gameObject.GetComponentInChildren<SettingsPanelControl> (true).loadSettings();

		if (CProfileManager.getProperty("puzzle_attention") != 0)
		{
			CommonIncludes.getChildGameObject(gameObject, "attention").SetActive(true);
		}


		if(!GameController.isCollectorMode)
		{
			CommonIncludes.getChildGameObject(gameObject, "AwardsButton_position").SetActive(false);
			CommonIncludes.getChildGameObject(gameObject, "ExtrasButton_position").SetActive(false);
			CommonIncludes.getChildGameObject(gameObject, "CollectLevelsButton_position").SetActive(false);

			// SE_button_pos needs at least three entries: 0 is for Settings, 1 for Play and 2 for
			// Quit.
			CommonIncludes.getChildGameObject(gameObject, "SettingsButton_position").GetComponent<RectTransform>().anchoredPosition = SE_button_pos[0].anchoredPosition;
			CommonIncludes.getChildGameObject(gameObject, "PlayButton_position")  .GetComponent<RectTransform>().anchoredPosition = SE_button_pos[1].anchoredPosition;
			CommonIncludes.getChildGameObject(gameObject, "QuitButton_position")  .GetComponent<RectTransform>().anchoredPosition = SE_button_pos[2].anchoredPosition;
		}
	}

	private void reloadPlayerName()
	{
		string playerToShow = CProfileManager.getCurentProfileName();
		playerName.text = TextReplaceController.getTextWithParameter("MainMenu_WelcomeTxt", playerToShow);
	}

	// Update is called once per frame
	void Update()
	{
		// isIgnorEsc keeps Escape from dismissing a panel that must stay open, such as the
		// create-player panel with no players yet or the first-play game mode panel.
		if (!isIgnorEsc && Input.GetKeyDown (KeyCode.Escape))
		{
			GamePanel.CloseCurentPanel ();
		}
	}

	public void quitGame ()
	{
		Application.Quit ();
	}

	public void moveToMapSceneCollection ()
	{
		// The collection stays locked unless the profile's collect_levels_enable is nonzero or map
		// cheats are on; otherwise collection_close_panel is shown.
		if (CProfileManager.getProperty ("collect_levels_enable") == 0 && !GameController.isMapCheats)
		{
			collection_close_panel.Open ();
		}
		else
		{
			// The collection path sets level number 51 and the standard path sets 1, each before
			// loading MapScene.
			GameController.Current_level_number = 51;
			moveToScene ("MapScene");
		}
	} // moveToMapSceneCollection()

	public void moveToMapSceneStandart ()
	{
		if (!isMapPresetGood ())
		{
			return;
		}

		GameController.Current_level_number = 1;
		moveToScene ("MapScene");
	} // moveToMapSceneStandart()

	public void moveToScene (string scene_name)
	{
		CSoundManager.buttonClick ();

		CSceneManager.Instance.moveToScene (scene_name, false);
	} // moveToScene()


	private bool isMapPresetGood()
	{
		// Returns true once the first press is stored. On the first press it saves the flag and
		// blocks Escape. It then opens game_mode_panel showing only its continue button, and
		// returns false so the map is not loaded; isIgnorEsc is not cleared here.
		if(CProfileManager.getProperty("first_play_press") != 0) return true;


		first_play_press = true;
		CProfileManager.setProperty("first_play_press", 1);
		CProfileManager.saveProfile();

		isIgnorEsc = true;

		CommonIncludes.getChildGameObject(game_mode_panel.gameObject, "buttons").SetActive(false);
		CommonIncludes.getChildGameObject(game_mode_panel.gameObject, "close_button").SetActive(false);
		CommonIncludes.getChildGameObject(game_mode_panel.gameObject, "continue_button").SetActive(true);
		game_mode_panel.Open();

		return false;
	}

	Text bubble_text;

	public void showHint(GameObject button)
	{
		// The hint bubble is placed at the hovered button's world position.
		bubble.transform.position = button.transform.position;
		bubble.SetActive(true);
	}
	public void setHintText(string text)
	{
		bubble_text.text = TextReplaceController.getTextByKey(text);
	}

	public void hideHint()
	{
		bubble.SetActive(false);
	}



}
}
