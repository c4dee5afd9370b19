using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
//the bat shooting mini game: score, shots, end of game
public class BatShootingController : MonoBehaviour
{
	public List<Bat> bats;
	public Text score_text;

	int score;
	bool game_over;

	void Start()
	{
		foreach (var bat in bats)
			bat.config(this);
		showScore();
	}

	public void addScore(int score, Vector3 position)
	{
		this.score += score;
		showScore();
	}

	void showScore()
	{
		score_text.text = TextReplaceController.getTextWithParameter("Score", score);
	}

	void Update()
	{
		if (game_over) return;

		//a shot: a small bullet at the mouse, the first bat hit takes it
		if (Input.GetMouseButtonDown(0))
		{
			var bullet = new Bounds(Input.mousePosition, new Vector3(20, 20, 0));
			foreach (var bat in bats)
				if (bat.searchCollision(bullet)) break;
		}

		if (bats.TrueForAll(b => b.isComplete()))
		{
			game_over = true;
			saveResult();
			CSceneManager.Instance.moveToScene("MapScene", false);
		}
	}

	//complete count, and the best score with its bats and bags when beaten
	void saveResult()
	{
		string level = "level" + GameController.Current_level_number;
		CProfileManager.setProperty(level + "_complete_count", CProfileManager.getProperty(level + "_complete_count") + 1);

		int best = CProfileManager.getProperty(level + "_best_total");
		if (score > best || best == 0)
		{
			int down_bats = 0, down_bags = 0;
			foreach (var bat in bats)
			{
				down_bats += bat.down_bat_count;
				down_bags += bat.down_bag_count;
			}
			CProfileManager.setProperty(level + "_best_total", score);
			CProfileManager.setProperty(level + "_best_bat", down_bats);
			CProfileManager.setProperty(level + "_best_bag", down_bags);
		}
		CProfileManager.saveProfile();
	}
}
}
