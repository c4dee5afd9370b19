/*
 * Plays a sequence of comic panels, each a CartoonScene that reveals its own subscenes, and then
 * loads next_scene. Awake filters and hides the panels, and Start shows the first subscene. next()
 * then advances, either when called by the player or from Update once wait_timer seconds pass.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game {
public class CartoonController : MonoBehaviour {

	public List<CartoonScene> comics;
	public List<Text> texts;

	private int current_comics = 0;

	public float hide_timer = 0.25f;

	private float current_wait_timer = 0;
	public float wait_timer = 10;

	public string next_scene = "MapScene";

	// Use this for initialization
	void Awake()
	{
		// Walks backwards so RemoveAt does not shift panels not yet visited. A panel tied to a
		// profile property is dropped when that property reads 0.
		for(int i = comics.Count-1; i >= 0; i--)
		{
			comics [i].controller = this;
			comics [i].gameObject.SetActive (false);
			if (comics [i].profile_property != string.Empty && CProfileManager.getProperty (comics [i].profile_property) == 0) comics.RemoveAt (i);
		}
		comics [current_comics].gameObject.SetActive (true);
	}

	void Start()
	{
		next();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (current_comics >= comics.Count) return;
		current_wait_timer += Time.deltaTime;
		if (current_wait_timer > wait_timer) next ();
	}

	public void next()
	{
		if (current_comics >= comics.Count) return;
		CSoundManager.buttonClick ();
		current_wait_timer = 0;
		// A true result means the current panel still had a subscene to show, so the panel stays
		// and the index does not move.
		var is_fast_showed = comics [current_comics].showNextSubscene();
		if (is_fast_showed) return;

		current_comics ++;
		if (current_comics >= comics.Count) CSceneManager.Instance.moveToScene(next_scene, false);
		else
		{
			// Copied so the delayed callback uses this index even if current_comics changes before
			// it runs.
			int current_temp = current_comics;
			comics [current_temp - 1].hide ();
			StartCoroutine (CommonIncludes.doAfterSeconds (hide_timer, () => {
				comics [current_temp - 1].gameObject.SetActive (false);
				comics [current_temp].gameObject.SetActive (true);
				comics [current_temp].showNextSubscene ();
			}));
		}
	}

	public static string showCartoonScene(int level_number, bool is_before = true)
	{
		if (is_before)
		{
			if (level_number == 1)  return "Cartoon1";
			if (level_number == 51) return "Cartoon7";
		}
		else
		{
			if (level_number == 10) return "Cartoon2";
			if (level_number == 14) return "Cartoon3";
			if (level_number == 27) return "Cartoon4";
			if (level_number == 39) return "Cartoon5";
			if (level_number == 50) return "Cartoon6";
			if (level_number == 58) return "Cartoon8";
			if (level_number == 65) return "Cartoon9";
		}
		// An empty string means no cartoon for that level and timing; level 10, for example, only
		// has one after the level.
		return string.Empty;
	}


	public void closeCartoon()
	{
		CSceneManager.Instance.moveToScene(next_scene, false);
	}
}


[System.Serializable]
public class CartoonSubscene
{
	public Sprite img;
	public List<string> strings;
	public List<GameObject> bubbles;
}
}
