/*
 * Runs the level map screen. On start it turns profile-stored medals into award counters, sets
 * each level button's icon or hides it by its medal value, builds dotted roads from graph points,
 * and picks the current level of the standard set and of the collector set. Both sets share one
 * map. switchButtons swaps between them behind a fading dark panel, then repeats map placement,
 * mini-game locking and the first-visit animation for the set now shown. Clicking the already
 * selected button calls playLevel, which opens a cartoon, tournament, mini-game or level scene.
 * The map scrolls through hover-zone coroutines or pointer dragging, both held inside borders that
 * resizeMap recomputes when the camera aspect changes.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace game
{

public class TmpMapScene : MonoBehaviour
{
	public GameObject map;
	/// <summary>
	/// Added to the left corners and subtracted from the right corners in resizeMap, so it pulls
	/// the scroll and drag limits inward.
	/// </summary>
	public Vector3 border_offset;
	/// <summary>
	/// Units per second that the hover shift coroutines move the map; each frame multiplies it by
	/// Time.deltaTime.
	/// </summary>
	public float shift_speed = 100f;
	public GameObject bubble;

	public GameObject complete_se_text;
	public GameObject complete_ce_text;

	public Image dark_panel;

	public GameObject collect_levels_tutor;
	public GameObject minigame_tutor;

	/// <summary>
	/// Buttons are indexed by level number minus one, and collector numbering continues after the
	/// standard list, so level n of that set is collect_levels[n - standard_levels.Count - 1].
	/// </summary>
	public List<GameObject> standard_levels;
	public List<GameObject> collect_levels;
	public List<GameObject> mini_levels;
	public List<GameObject> mini_collect_levels;

	/// <summary>
	/// updateMapPosition reads indexes 0 to 4, one per band of level numbers, so at least five
	/// entries are needed.
	/// </summary>
	public List<Vector2> map_positions;

	public Sprite gold_icon;
	public Sprite silver_icon;
	public Sprite bronze_icon;
	public Sprite standard_icon;

	public GameObject finger;

	// path part
	public GameObject path_graf;
	public GameObject path_graf_CE;

	public GameObject point_template_SE;
	public GameObject point_template_CE;

	/// <summary>
	/// Filled by createPaths with one object per graph point; each level's road segment is four
	/// points, so level n ends at point (n-1)*4.
	/// </summary>
	private List<GameObject> path_points_SE;
	private List<GameObject> path_points_CE;

	private GameObject road_SE;
	private GameObject road_CE;

	/// <summary>
	/// The selected button of each set; the first click on a button selects it and a second click
	/// plays it.
	/// </summary>
	private Button standard_current_level;
	private Button collect_current_level;

	private Text bubble_text;
	private RectTransform map_rect;

	/// <summary>
	/// Flipped halfway through switchButtons, while the panel is darkest.
	/// </summary>
	private bool standard_levels_visible = true;

	/// <summary>
	/// Number parsed from the current button's name in Start, e.g. Level_7 gives 7.
	/// </summary>
	private int max_standard_count = 1;
	private int max_collect_count = 1;

	/// <summary>
	/// Starts at 0, so the first Update always calls resizeMap and fills the borders.
	/// </summary>
	private float current_aspect;

	private Coroutine horisontal_shift_c;
	private Coroutine vertical_shift_c;

	private Vector2 border_left_top;
	private Vector2 border_left_bottom;
	private Vector2 border_right_top;
	private Vector2 border_right_bottom;

	/// <summary>
	/// Set by updateMapPosition; resizeMap snaps the map back here.
	/// </summary>
	private Vector2 default_map_position;

	enum MapShiftSide
	{
		LEFT, RIGHT, TOP, BOTTOM
	}

	private Vector3 start_mouse_position;
	private Vector3 start_map_position;

	/// <summary>
	/// True between pointerDown and pointerUp; while true, new hover shifts do not start.
	/// </summary>
	private bool drag_enabled;

	private MapBubble map_bubble;

	/// <summary>
	/// Length of each half of the panel fade in switchButtons; Start sets it to 0 for a short time
	/// to switch sets instantly.
	/// </summary>
	private float blink_time = 0.5f;

	void Start ()
	{
		CSoundManager.SetAllSoundVolume();

		// check profile for defferent version
		if(CProfileManager.getProperty("level1_medal") == MedalType.NO_MEDAL)
		{
			CProfileManager.setProperty("level1_medal", MedalType.NOT_OPENED);
			CProfileManager.setProperty("level51_medal", MedalType.NOT_OPENED);
			CProfileManager.saveProfile();
		}

		// check for awards
		int non_gold_mini_games = 0;
		// Counts the tournament games 1001 to 1005 whose best_horses value is at least 3.
		for(int i = 1001; i <= 1005; ++i)
		{
			if(CProfileManager.getProperty("level"+i+"_best_horses") >= 3)
			{
				non_gold_mini_games++;
			}
		}

		// common award
		int games_count = GameController.isCollectorMode? 5 : 4;
		// award12_ is set once, when that count reaches 5 in collector mode or 4 otherwise;
		// nothing here resets it.
		if(CProfileManager.getProperty("award12_") == 0 && non_gold_mini_games >= games_count)
		{
			CProfileManager.setProperty("award12_", 1);
			CProfileManager.saveProfile();
		}

		// medals amounts
		int[] medals_amount = new int[5];

		// Counts every map level's medal value in slot value+1, so stored values must lie from -1
		// to 3 to fit the five slots.
		for(int i = standard_levels.Count + collect_levels.Count; i >= 1; --i)
		{
			medals_amount[CProfileManager.getProperty("level"+i+"_medal")+1]++;
		}

		// fill out all parent categories
		for(int i = 4; i > 0; --i)
		{
			medals_amount[i-1] += medals_amount[i];
		}

		// The three award properties are written and saved only when one of them differs from the
		// new tally.
		if( CProfileManager.getProperty("award1_") != medals_amount[MedalType.GOLD_MEDAL+1] || 
			CProfileManager.getProperty("award24_") != medals_amount[MedalType.SILVER_MEDAL+1] ||
			CProfileManager.getProperty("award2_") != medals_amount[MedalType.BRONZE_MEDAL+1] )
				{
					CProfileManager.setProperty("award1_", medals_amount[MedalType.GOLD_MEDAL+1]);
					CProfileManager.setProperty("award24_", medals_amount[MedalType.SILVER_MEDAL+1]);
					CProfileManager.setProperty("award2_", medals_amount[MedalType.BRONZE_MEDAL+1]);
					CProfileManager.saveProfile();
				}

		// end of checking profile //

		map_rect = map.GetComponent<RectTransform>();
		// Kept before updateMapPosition, which overwrites it with a band position.
		default_map_position = map_rect.anchoredPosition;

		map_bubble = new MapBubble(bubble, map, gameObject);

		int levels_count = standard_levels.Count + collect_levels.Count;
		int medal_level_count = 0;

		// set level buttons for standard and collect modes
		standard_current_level = standard_levels[standard_levels.Count-1].GetComponent<Button>();
		collect_current_level = collect_levels[collect_levels.Count-1].GetComponent<Button>();

		// Walks from the highest level down, so when several levels are NOT_OPENED the
		// lowest-numbered one is assigned last and becomes current.
		for(int i = levels_count; i >= 1; --i)
		{
			int level_medal = CProfileManager.getProperty("level"+i+"_medal");

			GameObject cur_level = i <= standard_levels.Count?
				standard_levels[i-1] : collect_levels[i-standard_levels.Count-1];

			switch(level_medal)
			{
				case MedalType.NO_MEDAL:
				{
					cur_level.GetComponent<Image>().sprite = standard_icon;

					// hide all not passed levels
					if(!GameController.isMapCheats)
						cur_level.SetActive(false);

					break;
				}
				case MedalType.NOT_OPENED:
				{
					cur_level.GetComponent<Image>().sprite = standard_icon;

					if(i <= standard_levels.Count)
						standard_current_level = cur_level.GetComponent<Button>();
					else
						collect_current_level = cur_level.GetComponent<Button>();

					break;
				}
				case MedalType.GOLD_MEDAL:
				{
					cur_level.GetComponent<Image>().sprite = gold_icon;
					medal_level_count++;
					break;
				}
				case MedalType.SILVER_MEDAL:
				{
					cur_level.GetComponent<Image>().sprite = silver_icon;
					medal_level_count++;
					break;
				}
				case MedalType.BRONZE_MEDAL:
				{
					cur_level.GetComponent<Image>().sprite = bronze_icon;
					medal_level_count++;
					break;
				}
			}
		}

		path_points_SE = new List<GameObject>();
		path_points_CE = new List<GameObject>();

		road_SE = point_template_SE.transform.parent.gameObject;
		road_CE = point_template_CE.transform.parent.gameObject;

		createPaths(path_graf, point_template_SE, path_points_SE);
		createPaths(path_graf_CE, point_template_CE, path_points_CE);

		finger.transform.position = standard_current_level.transform.position;

		// Button names follow Level_N, e.g. Level_12 parses to 12; a name in any other form makes
		// int.Parse throw.
		max_standard_count = int.Parse(standard_current_level.name.Replace("Level_", string.Empty));
		max_collect_count = int.Parse(collect_current_level.name.Replace("Level_", string.Empty));

		// Keeps the first standard button shown when it is the current level.
		if(max_standard_count == 1)
		{
			standard_levels[0].SetActive(true);
		}

		// Completed count is the current number if the last standard level has a medal, otherwise
		// one less. E.g. current Level_7 with the last level unplayed shows 6/N.
		complete_se_text.GetComponent<Text>().text = (CProfileManager.getProperty("level"+standard_levels.Count+"_medal") > MedalType.NO_MEDAL? max_standard_count : max_standard_count-1)
			+ "/" + standard_levels.Count;

		// The same rule for collector levels, whose numbers are offset by 50: current Level_55
		// with the last collector level unplayed shows 4/N.
		complete_ce_text.GetComponent<Text>().text = (CProfileManager.getProperty("level"+(standard_levels.Count+collect_levels.Count)+"_medal") > MedalType.NO_MEDAL? max_collect_count-50 : max_collect_count-51)
			+ "/" + collect_levels.Count;

		updateMapPosition();

		// A negative full_time shows the points at once; e.g. current level 3 shows points 0 to 8.
		// For level 1 (or collector 51) "to" is 0, so showPath exits and no road is drawn.
		StartCoroutine( showPath(path_points_SE, 0, (max_standard_count-1)*4, -1f) );
		StartCoroutine( showPath(path_points_CE, 0, (max_collect_count-50-1)*4, -1f) );

		showFirstTimeLevel();

		// for fast switching collector mode
		System.Predicate<GameObject> is_current = delegate(GameObject lev) { return lev.name == "Level_" + GameController.Current_level_number; };
		if(collect_levels.Exists(is_current) || mini_collect_levels.Exists(is_current))
		{
			blink_time = 0f;
			switchButtons(null);
			StartCoroutine(CommonIncludes.doAfterSeconds(0.1f, delegate
			{
				blink_time = 0.5f;
			}));
		}

		// The switch to the collector set is available only in collector mode after the last
		// standard level has a medal. The tutorial and finger point at it once, guarded by
		// collect_levels_enable. Otherwise the SwitchLevels object is hidden unless map cheats are
		// on.
		if(CProfileManager.getProperty("level"+standard_levels.Count+"_medal") > MedalType.NO_MEDAL &&
		   GameController.isCollectorMode)
		{
			if(CProfileManager.getProperty("collect_levels_enable") == 0)
			{
				collect_levels_tutor.SetActive(true);
			    finger.transform.position = collect_levels_tutor.transform.position;

				CProfileManager.setProperty("collect_levels_enable", 1);
				CProfileManager.saveProfile();
			}
		}
		else
		{
			if(!GameController.isMapCheats)
				CommonIncludes.getChildGameObject(map, "SwitchLevels").SetActive(false);
		}

		disableMiniGames();
	}

	private void updateMapPosition()
	{
		// Picks one of five preset positions from the current number of the visible set; e.g. 30
		// falls in 25..45 and uses map_positions[2]. Numbers above 50, or below 1, fall into the
		// last branch.
		int current_level = standard_levels_visible? max_standard_count : max_collect_count;

		if(current_level >= 1 && current_level <= 7)
		{
			map_rect.anchoredPosition = map_positions[0];
		}
		else if(current_level >= 8 && current_level <= 24)
		{
			map_rect.anchoredPosition = map_positions[1];
		}
		else if(current_level >= 25 && current_level <= 45)
		{
			map_rect.anchoredPosition = map_positions[2];
		}
		else if(current_level >= 46 && current_level <= 50)
		{
			map_rect.anchoredPosition = map_positions[3];
		}
		else // last levels
		{
			map_rect.anchoredPosition = map_positions[4];
		}

		// Stored so that resizeMap returns to this position after an aspect change.
		default_map_position = map_rect.anchoredPosition;
	}

	/// <summary>
	/// Predicates for List.Find that match a level by button name only.
	/// </summary>
	private static System.Predicate<GameObject> is_level_101 = delegate(GameObject lev) {
		return lev.name == "Level_101";
	};
	private static System.Predicate<GameObject> is_level_102 = delegate(GameObject lev) {
		return lev.name == "Level_102";
	};
	private static System.Predicate<GameObject> is_level_103 = delegate(GameObject lev) {
		return lev.name == "Level_103";
	};
	private static System.Predicate<GameObject> is_level_104 = delegate(GameObject lev) {
		return lev.name == "Level_104";
	};
	private static System.Predicate<GameObject> is_level_105 = delegate(GameObject lev) {
		return lev.name == "Level_105";
	};
	//--
	private static System.Predicate<GameObject> is_level_1001 = delegate(GameObject lev) {
		return lev.name == "Level_1001";
	};
	private static System.Predicate<GameObject> is_level_1002 = delegate(GameObject lev) {
		return lev.name == "Level_1002";
	};
	private static System.Predicate<GameObject> is_level_1003 = delegate(GameObject lev) {
		return lev.name == "Level_1003";
	};
	private static System.Predicate<GameObject> is_level_1004 = delegate(GameObject lev) {
		return lev.name == "Level_1004";
	};
	private static System.Predicate<GameObject> is_level_1005 = delegate(GameObject lev) {
		return lev.name == "Level_1005";
	};

	private void disableMiniGames()
	{
		// With cheats on, every mini game stays visible and no hints are shown.
		if(GameController.isMapCheats)
			return;
		
		GameObject level;

		// standard mode mini games
		level = mini_levels.Find(is_level_101);
		if(CProfileManager.getProperty("level12_medal") <= MedalType.NO_MEDAL)
		{
			level.SetActive(false);
		}
		else
		{
			showMiniGameHint(level);
		}

		level = mini_levels.Find(is_level_102);
		if(CProfileManager.getProperty("level24_medal") <= MedalType.NO_MEDAL)
		{
			level.SetActive(false);
		}
		else
		{
			showMiniGameHint(level);
		}

		level = mini_levels.Find(is_level_103);
		if(CProfileManager.getProperty("level36_medal") <= MedalType.NO_MEDAL)
		{
			level.SetActive(false);
		}
		else
		{
			showMiniGameHint(level);
		}

		level = mini_levels.Find(is_level_104);
		if(CProfileManager.getProperty("level48_medal") <= MedalType.NO_MEDAL)
		{
			level.SetActive(false);
		}
		else
		{
			showMiniGameHint(level);
		}

		level = mini_collect_levels.Find(is_level_105);
		if(CProfileManager.getProperty("level62_medal") <= MedalType.NO_MEDAL)
		{
			level.SetActive(false);
		}
		else
		{
			showMiniGameHint(level);
		}


		// collector mode mini games
		level = mini_levels.Find(is_level_1001);
		if(CProfileManager.getProperty("level6_medal") <= MedalType.NO_MEDAL)
		{
			level.SetActive(false);
		}
		else
		{
			showMiniGameHint(level);
		}

		level = mini_levels.Find(is_level_1002);
		if(CProfileManager.getProperty("level18_medal") <= MedalType.NO_MEDAL)
		{
			level.SetActive(false);
		}
		else
		{
			showMiniGameHint(level);
		}

		level = mini_levels.Find(is_level_1003);
		if(CProfileManager.getProperty("level30_medal") <= MedalType.NO_MEDAL)
		{
			level.SetActive(false);
		}
		else
		{
			showMiniGameHint(level);
		}

		level = mini_levels.Find(is_level_1004);
		if(CProfileManager.getProperty("level42_medal") <= MedalType.NO_MEDAL)
		{
			level.SetActive(false);
		}
		else
		{
			showMiniGameHint(level);
		}

		level = mini_collect_levels.Find(is_level_1005);
		if(CProfileManager.getProperty("level56_medal") <= MedalType.NO_MEDAL)
		{
			level.SetActive(false);
		}
		else
		{
			showMiniGameHint(level);
		}
	}

	private void showMiniGameHint(GameObject mini_game)
	{
		// Parsed from Level_N, e.g. Level_103 gives 103, and used in both profile keys.
		int current_level = int.Parse(mini_game.name.Replace("Level_", string.Empty));

		// A mini game with best_total 0 gets its aura. The tutorial pointer is shown once per game
		// through the map_t flag. All games share one tutor object, so when several qualify in one
		// pass it ends at the last one handled.
		if(CProfileManager.getProperty("level"+current_level+"_best_total") == 0)
		{
			CommonIncludes.getChildGameObject(mini_game, "aura").SetActive(true);

			if(CProfileManager.getProperty("level"+current_level+"map_t") == 0)
			{
				// For game 1005 the pivot's y is negated so the tutor is drawn on the other side
				// of its position; the flag set below keeps this flip from running again.
				if(current_level == 1005)
				{
					Vector2 cur_pivot = minigame_tutor.GetComponent<RectTransform>().pivot;
					minigame_tutor.GetComponent<RectTransform>().pivot = new Vector2(cur_pivot.x, -cur_pivot.y);
				}

				minigame_tutor.transform.position = mini_game.transform.position;
				minigame_tutor.SetActive(true);

				CProfileManager.setProperty("level"+current_level+"map_t", 1);
				CProfileManager.saveProfile();
			}
		}
	}


	private void createPaths(GameObject _path, GameObject _template, List<GameObject> holder)
	{
		// The template becomes the first point and is deactivated before cloning, so every clone
		// also starts inactive. The holder ends with one object per graph point, in order, and
		// showPath later activates them. The graph needs at least one point.
		Graf path = _path.GetComponent<Graf>();

		// set first template variant
		_template.transform.position = path.points[0];

		_template.SetActive(false);
		holder.Add(_template);

		// create others
		for(int i = 1; i < path.points.Count; ++i)
		{
			GameObject new_template = Instantiate(_template, _template.transform.parent);

			new_template.transform.position = path.points[i];

			holder.Add( new_template );
		}
	}

	// points - points array, from/to - first and last point
	// For example:
	// showPath(..., 4, 12, ...) - show 4th - 12th points
	// full_time - new added feature - show points in time
	// time of each showing = full_time / (points count to display)
	private IEnumerator showPath(List<GameObject> points, int from, int to, float full_time)
	{
		// Rejects empty or reversed ranges, a negative from, and a to beyond the list; e.g. from
		// -4 for level 1 exits here without changing any point.
		if(to <= from || to > points.Count || from < 0)
		{
			yield break;
		}
		
		// Everything from "from" to the end is hidden first, so points past "to" left over from an
		// earlier call disappear.
		for(int i = from; i < points.Count; ++i)
		{
			points[i].SetActive(false);
		}

		// Delay per point. E.g. from 4, to 8 and 0.5 s give 0.125 s before each of points 4 to 8,
		// five points, because "to" is inclusive.
		float show_time = full_time/(to-from);

		// i < points.Count stops the inclusive loop when "to" equals the list size.
		for(int i = from; i <= to && i < points.Count; ++i)
		{
			if(full_time >= 0f)
			{
				yield return new WaitForSeconds(show_time);
			}
			points[i].SetActive(true);
		}
	}

	private IEnumerator animPath(List<GameObject> points, int from, int to, float pause_time)
	{
		// Moves a red highlight from "from" to "to" inclusive, one point per pause_time, wrapping
		// back to "from". It never ends on its own and must be stopped with StopCoroutine.
		if(to <= from || to > points.Count)
		{
			yield break;
		}

		int current_point = from;
		while(true)
		{
			points[current_point].GetComponent<Image>().color = Color.red;
			yield return new WaitForSeconds(pause_time);
			points[current_point].GetComponent<Image>().color = Color.white;

			current_point = current_point == to? from : current_point+1;
		}
	}

	private void showFirstTimeLevel()
	{
		// Uses the same numbering as Start: standard level n is standard_levels[n-1], collector
		// level n is collect_levels[n - standard_levels.Count - 1].
		int _cur_level = standard_levels_visible? max_standard_count : max_collect_count;

		RectTransform _button_rect = (standard_levels_visible? standard_levels[_cur_level-1] :
				collect_levels[_cur_level-standard_levels.Count-1]).GetComponent<RectTransform>();

		print(">>> cur level: "+_cur_level);

		// On the first visit to the current level, its button and the finger start invisible.
		// Points (cur-2)*4 to (cur-1)*4 are drawn over 0.5 s, e.g. points 4 to 8 for level 3. Then
		// the button and finger grow and fade in over 1 s with a sound. The flag is saved at once,
		// before the animation ends.
		if(CProfileManager.getProperty("level" + _cur_level + "_firsttime") == 0)
		{
			Image finger_image = finger.GetComponentInChildren<Image>(true);
			
			_button_rect.localScale = new Vector3(0f, 0f, 0f);
			finger_image.color = new Color(1f, 1f, 1f, 0f);

			StartCoroutine(CommonIncludes.doAfterSeconds(0f, delegate
			{
				StartCoroutine(showPath(standard_levels_visible?
					path_points_SE : path_points_CE, (_cur_level-2)*4, (_cur_level-1)*4, 0.5f) );
			}));

			StartCoroutine(CommonIncludes.doAfterSeconds(0.5f, delegate
			{
				StartCoroutine(CommonIncludes.universalTimeLerp(0f, 1f, 1f, delegate (float v) {
					_button_rect.localScale = new Vector3(v, v, v);
				}));

				StartCoroutine(CommonIncludes.universalTimeLerp(0f, 1f, 1f, delegate (float v)
				{
					finger_image.color = new Color(1f, 1f, 1f, v);
				}));

				GetComponent<AudioSource>().Play();
			}));

			CProfileManager.setProperty("level"+_cur_level + "_firsttime", 1);
			CProfileManager.saveProfile();
		}
	}

	void Update()
	{
		// When the aspect changes, the borders are recomputed and the map position is reset.
		if(current_aspect != Camera.main.aspect)
		{
			resizeMap();
		}

		drag();
	}

	public void switchButtons(Button _button)
	{
		Color panel_color = dark_panel.color;
		// The panel fades in over blink_time and out again; the sets swap at blink_time, the
		// midpoint, and the panel is disabled after both halves.
		dark_panel.gameObject.SetActive(true);

		StartCoroutine(CommonIncludes.universalPingPongLerp(0f, 1f, blink_time, true, delegate (float v)
		{
			panel_color.a = v;
			dark_panel.color = panel_color;
		}));

		StartCoroutine(CommonIncludes.doAfterSeconds(blink_time*2f, delegate
		{
			dark_panel.gameObject.SetActive(false);
		}));

		StartCoroutine(CommonIncludes.doAfterSeconds(blink_time, delegate
		{
			// After the flip, standard buttons show only for levels whose medal value differs from
			// NO_MEDAL (or with cheats on), taking list position + 1 as the level number. Mini and
			// collector buttons follow the visible set.
			standard_levels_visible = !standard_levels_visible;

			standard_levels.ForEach(delegate (GameObject s){
				s.SetActive(standard_levels_visible && (GameController.isMapCheats || CProfileManager.getProperty("level" + (standard_levels.IndexOf(s) + 1) + "_medal") != MedalType.NO_MEDAL));
			});

			mini_levels.ForEach(delegate (GameObject s){
				s.SetActive(standard_levels_visible);
			});

			collect_levels.ForEach(delegate (GameObject s){
				s.SetActive(!standard_levels_visible);
			});

			mini_collect_levels.ForEach(delegate (GameObject s){
				s.SetActive(!standard_levels_visible);
			});

			// disableMiniGames runs after the mini lists are all activated, so locked games are
			// hidden again.
			updateMapPosition();

			collect_levels_tutor.SetActive(false);

			disableMiniGames();

			// Hides collector buttons past the current one. E.g. with 50 standard levels and
			// current collector 53, i starts at 3 and hides levels 54 and up.
			for(int i = max_collect_count-standard_levels.Count; i < collect_levels.Count; ++i)
			{
				collect_levels[i].SetActive(false);
			}

			// Plays the first-visit intro, if still pending, for the set now shown.
			showFirstTimeLevel();

			finger.transform.position = standard_levels_visible? standard_current_level.transform.position : collect_current_level.transform.position;

			road_SE.SetActive(standard_levels_visible);
			road_CE.SetActive(!standard_levels_visible);

			complete_se_text.SetActive(standard_levels_visible);
			complete_ce_text.SetActive(!standard_levels_visible);

		}));
	}

	private void resizeMap()
	{
		// Each border is a viewport corner converted to world space and multiplied by 100, then
		// moved inward by border_offset; the z part is dropped when stored as a Vector2.
		current_aspect = Camera.main.aspect;

		border_left_top = Camera.main.ViewportToWorldPoint(new Vector2(0f, 1f)) * 100f + border_offset;
		border_left_bottom = Camera.main.ViewportToWorldPoint(new Vector2(0f, 0f)) * 100f + border_offset;

		border_right_top = Camera.main.ViewportToWorldPoint(new Vector2(1f, 1f)) * 100f - border_offset;
		border_right_bottom = Camera.main.ViewportToWorldPoint(new Vector2(1f, 0f)) * 100f - border_offset;

		map_rect.anchoredPosition = default_map_position;
	}	

	public void buttonClick(Button _button)
	{
		if(standard_levels_visible)
		{
			// A click on the selected button of the visible set starts the level; any other button
			// becomes the selection.
			if(standard_current_level == _button)
			{
				playLevel();
			}
			else
			{
				standard_current_level = _button;
			}
		}
		else
		{
			if(collect_current_level == _button)
			{
				playLevel();
			}
			else
			{
				collect_current_level = _button;
			}
		}

		finger.transform.position = _button.transform.position;
	}

	public void playLevel()
	{
		Button _current_button = standard_levels_visible? standard_current_level : collect_current_level;
		int _level_number = int.Parse(_current_button.name.Replace("Level_", string.Empty));

		// A non-empty cartoon scene name takes priority over every other route.
		string _cartoon_scene_name = CartoonController.showCartoonScene(_level_number, true);

		if(_cartoon_scene_name != string.Empty)
		{
			CSceneManager.Instance.moveToScene(_cartoon_scene_name);
		}
		else if(_level_number > 1000) // It is tournament games
		{
			GameController.Current_level_number = _level_number; // it doesn't need else
			CSceneManager.Instance.moveToScene("Tournament");
		}
		else if(_level_number > 100) // It is mini games
		{
			GameController.Current_level_number = _level_number; // it doesn't need else
			// E.g. level 103 loads MiniGame1_3.
			CSceneManager.Instance.moveToScene("MiniGame1_"+(_level_number%100));
		}
		else
		{
			// Regular levels load a scene named after the button, e.g. Level_7.
			CSceneManager.Instance.moveToScene(_current_button.gameObject.name);
		}
	}

	public void moveToScene(string scene_name)
	{
		// Plays the click sound before the scene load starts.
		CSoundManager.buttonClick();
		CSceneManager.Instance.moveToScene(scene_name);
	}

	/// map shift code ///

	public void mouseOverHoverZone(int type)
	{
		// Ignored while dragging. Types 0 to 3 map to LEFT, RIGHT, TOP and BOTTOM, and stopping
		// the running coroutine first keeps one shift per axis.
		if(drag_enabled)
			return;
		
		switch(type)
		{
			case 0:
			{
				if(horisontal_shift_c != null)
					StopCoroutine(horisontal_shift_c);

				horisontal_shift_c = StartCoroutine(horisontalShift(MapShiftSide.LEFT));
				break;
			}
			case 1:
			{
				if(horisontal_shift_c != null)
					StopCoroutine(horisontal_shift_c);

				horisontal_shift_c = StartCoroutine(horisontalShift(MapShiftSide.RIGHT));
				break;
			}
			case 2:
			{
				if(vertical_shift_c != null)
					StopCoroutine(vertical_shift_c);

				vertical_shift_c = StartCoroutine(verticalShift(MapShiftSide.TOP));
				break;
			}
			case 3:
			{
				if(vertical_shift_c != null)
					StopCoroutine(vertical_shift_c);

				vertical_shift_c = StartCoroutine(verticalShift(MapShiftSide.BOTTOM));
				break;
			}
		}
    }

    private IEnumerator horisontalShift(MapShiftSide side)
    {
		// LEFT raises x until it reaches border_left_top.x. RIGHT lowers x until the right edge, x
		// + width, is at or inside border_right_top.x.
		if(side == MapShiftSide.LEFT)
		{
	        while(map_rect.anchoredPosition.x < border_left_top.x)
	        {
	        	map_rect.anchoredPosition = new Vector2(
	        		map_rect.anchoredPosition.x + shift_speed*Time.deltaTime, map_rect.anchoredPosition.y);

	            yield return new WaitForEndOfFrame();
	        }
		}
		else // right
		{
			while(map_rect.anchoredPosition.x + map_rect.rect.width > border_right_top.x)
	        {
	        	map_rect.anchoredPosition = new Vector2(
	        		map_rect.anchoredPosition.x - shift_speed*Time.deltaTime, map_rect.anchoredPosition.y);

	            yield return new WaitForEndOfFrame();
	        }
		}
    }

    private IEnumerator verticalShift(MapShiftSide side)
    {
    	// TOP lowers y until it reaches border_left_top.y. BOTTOM raises y until the lower edge, y
    	// - height, reaches border_right_bottom.y.
    	if(side == MapShiftSide.TOP)
    	{
	        while(map_rect.anchoredPosition.y > border_left_top.y)
	        {
	        	map_rect.anchoredPosition = new Vector2(map_rect.anchoredPosition.x,
	        		map_rect.anchoredPosition.y - shift_speed*Time.deltaTime);

	            yield return new WaitForEndOfFrame();
	        }
    	}
    	else // bottom
    	{
	        while(map_rect.anchoredPosition.y - map_rect.rect.height < border_right_bottom.y)
	        {
	        	map_rect.anchoredPosition = new Vector2(map_rect.anchoredPosition.x,
	        		map_rect.anchoredPosition.y + shift_speed*Time.deltaTime);

	            yield return new WaitForEndOfFrame();
	        }
    	}
    }

    public void mouseExitHoverZone(int type)
    {   	
		// Stops the shift on the zone's axis; types outside 0 to 3 are ignored.
		switch(type)
		{
			case 0:
			case 1:
			{
				if(horisontal_shift_c != null)
					StopCoroutine(horisontal_shift_c);
				break;
			}
			case 2:
			case 3:
			{
				if(vertical_shift_c != null)
					StopCoroutine(vertical_shift_c); 
				break;
			}
			default: break;
		}
    }

    // bubble show-hide tech
    public void showBubble(Button _button)
    {
		if(_button.name == "SwitchButton")
		{
			// The switch button's bubble shows the name of the hidden set, the one a press would
			// switch to.
			string _text = standard_levels_visible? TextReplaceController.getTextByKey("CollectionLevels") : TextReplaceController.getTextByKey("NormalLevels");

			map_bubble.show(_text, _button);
		}
		else
		{
			// Level buttons pass their parsed number, e.g. Level_12 gives 12.
			int _level_number = int.Parse(_button.name.Replace("Level_", string.Empty));

			map_bubble.show(_level_number, _button);
		}
	}

	public void hideBubble()
	{
		map_bubble.hide();
	}
	
	//var field for touch implementation
	public void pointerDown()
	{
		// A repeated pointerDown during a drag keeps the first anchors.
		if(drag_enabled)
			return;

		drag_enabled = true;
		start_mouse_position = Input.mousePosition;
		start_map_position = map_rect.anchoredPosition;
	}
	
	public void drag()
	{
		if(drag_enabled)
		{
			// Pointer movement in viewport units, times 1000, moves the map; e.g. a move of one
			// tenth of the screen width shifts it 100 units. Each axis is clamped to the same
			// limits at which the hover shifts stop.
			Vector2 new_map_position = start_map_position + Camera.main.ScreenToViewportPoint(Input.mousePosition - start_mouse_position)*1000f;
			if(new_map_position.x > border_left_top.x)
			{
				new_map_position.x = border_left_top.x;
			}
			else if(new_map_position.x + map_rect.rect.width < border_right_top.x)
			{
				new_map_position.x = border_right_top.x - map_rect.rect.width;
			}

			if(new_map_position.y < border_left_top.y)
			{
				new_map_position.y = border_left_top.y;
			}
			else if(new_map_position.y - map_rect.rect.height > border_right_bottom.y)
			{
				new_map_position.y = border_right_bottom.y + map_rect.rect.height;
			}
			map_rect.anchoredPosition = new_map_position;

			// The anchors reset every frame, so each frame applies only the movement since the
			// last one. After clamping, a reverse movement responds at once.
			start_map_position = map_rect.anchoredPosition;
			start_mouse_position = Input.mousePosition;
		}
	}

	public void pointerUp()
	{
		// Ends the drag; hover zones can start shifts again.
		drag_enabled = false;
	}
}
}
