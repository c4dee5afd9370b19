/*
 * Collects achievement progress during a level and writes it to the player profile. SingleAward
 * pairs an award name with its profile key, a count gathered on this level and a flag choosing
 * record or cumulative storage. CInGameAwards becomes the static Instance in OnEnable and builds a
 * fixed award list. Other code adds to it through addProgress, and saveResults adds medal,
 * resource and level-specific progress, writes every award, and updates the award25_ streak.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game{
	class SingleAward{
		public string name;
		public string profile_name;
		public int count;
		/// <summary>
		/// When true, the profile keeps the best count from any single level; when false, each
		/// level's count is added to the stored total.
		/// </summary>
		public bool single_level;

		public SingleAward(string _name, string _prof_name, bool _is_single)
		{
			name = _name;
			profile_name = _prof_name;
			// Counts are reset only when OnEnable rebuilds the list; saveResults does not clear
			// them.
			count = 0;
			single_level = _is_single;
		}
	}

	//скрипт начисление достижений в профиль игрока. и за награды юнитов. ну и ачивки дополонительные там
	public class CInGameAwards : MonoBehaviour {

		Dictionary<string, int> level_awards;
		List<SingleAward> awards;


		public static CInGameAwards Instance { get; private set; }


		/// <summary>
		/// Re-enabling replaces Instance and rebuilds the list, discarding progress gathered so
		/// far.
		/// </summary>
		void OnEnable() { 
			Instance = this;
			level_awards = new Dictionary<string, int> ();
			awards = new List<SingleAward >();
			awards.Add (new SingleAward ("all_gold_levels", "award1_", false));
			awards.Add (new SingleAward ("all_levels", "award2_", false));
			awards.Add (new SingleAward ("skeleton", "award3_", false));
			awards.Add (new SingleAward ("succubus", "award4_", false));
			awards.Add (new SingleAward ("witch", "award5_", false));
			awards.Add (new SingleAward ("boar", "award6_", false));
			awards.Add (new SingleAward ("level_gold", "award13_", true));       // относительно одного уровня
			awards.Add (new SingleAward ("level_food", "award14_", true));
			awards.Add (new SingleAward ("level_mana", "award15_", true));
			awards.Add (new SingleAward ("level_wood", "award16_", true));
			awards.Add (new SingleAward ("fire", "award17_", false));
			awards.Add (new SingleAward ("all_silver_levels", "award24_", false));
			awards.Add (new SingleAward ("level32_food", "award11_", true));
			awards.Add (new SingleAward ("level14_wood", "award19_", true));
			awards.Add (new SingleAward ("level27_gold", "award29_", true));
			awards.Add (new SingleAward ("captive_goblin", "award20_", false));    
			awards.Add (new SingleAward ("captive_trap", "award22_", false));
			awards.Add (new SingleAward ("captive_succubus", "award23_", false));
		}

		//метод записывания результатов в профиль пользователя
		public void saveResults(CLevelResult level_results)
		{
			// Without a profile nothing is written and the gathered counts stay in memory.
			if (!CProfileManager.isExist ()) {
				return;
			}
			//установить достижения за конечные награды
			addLevelAward();
				
			int level = GameController.Current_level_number;

			//award1
			if(CLevelTiming.Instance.medal == MedalType.GOLD_MEDAL && CProfileManager.getProperty ("level" + level + "_medal") < MedalType.GOLD_MEDAL)
			{
				// Each medal award counts a level only when the profile's stored medal for it is
				// still below the threshold. For example, stored silver and a new gold adds 1 here
				// but nothing to all_silver_levels or all_levels. This relies on the profile still
				// holding the level's previous medal.
				addProgress ("all_gold_levels", 1);
			}
			//award24
			if(CLevelTiming.Instance.medal >= MedalType.SILVER_MEDAL && CProfileManager.getProperty ("level" + level + "_medal") < MedalType.SILVER_MEDAL)
			{
				addProgress ("all_silver_levels", 1);
			}
			//award2
			if(CLevelTiming.Instance.medal > MedalType.NO_MEDAL && CProfileManager.getProperty ("level" + level + "_medal") <= MedalType.NO_MEDAL)
			{
				addProgress ("all_levels", 1);
			}

			// Resource totals collected on the level feed the record awards, while fire is added
			// to a cumulative count.
			addProgress ("level_food", CLevelController.Instance.all_level_resource.getValue("food"));
			addProgress ("level_wood", CLevelController.Instance.all_level_resource.getValue("wood"));
			addProgress ("level_gold", CLevelController.Instance.all_level_resource.getValue("gold"));
			addProgress ("level_mana", CLevelController.Instance.all_level_resource.getValue ("mana"));
			addProgress ("fire", CLevelController.Instance.all_level_resource.getValue ("fire"));

			if (level == 31)
			{
				// captive_goblin gets 1 only when no captive_worker resource was collected on
				// level 31.
				addProgress ("captive_goblin", CLevelController.Instance.all_level_resource.getValue ("captive_worker") > 0 ? 0 : 1);
			}
			if (level == 32)
			{
				addProgress ("level32_food", CLevelController.Instance.all_level_resource.getValue ("food"));
			}
			if (level == 27)
			{
				addProgress ("level27_gold", CLevelController.Instance.all_level_resource.getValue ("gold"));
			}
			if (level == 14) {
				addProgress ("level14_wood", CLevelController.Instance.getObjectCount ("tree", 2));
			}


			// Record awards keep the maximum. For example, a stored level_mana of 40 becomes 55
			// for a count of 55 and stays 40 for a count of 30. Cumulative awards add the count,
			// so 12 stored plus 3 gives 15.
			foreach(SingleAward s_a in awards)
			{
				int prof_property =  CProfileManager.getProperty (s_a.profile_name);

				if (s_a.single_level) 
				{
					if (prof_property < s_a.count) 
					{
						CProfileManager.setProperty (s_a.profile_name, s_a.count);
					}

				}else
					CProfileManager.setProperty (s_a.profile_name, prof_property+ s_a.count);
				
			}

			//считакем достижения трофеями 
			if (CProfileManager.getProperty ("award25_") < 3) {
				// award25_ is a streak that stops changing once it reaches 3. It grows when points
				// or best time improve on the same level as the last completed one, and restarts
				// at 1 on a different level. It drops to 0 without an improvement. A
				// last_best_time of 0 counts as an improvement.
				if (level_results.last_total_points < level_results.total_points || level_results.last_best_time > CLevelTiming.Instance.game_main_timer ||   level_results.last_best_time == 0) {
					if (CProfileManager.getProperty ("last_competed_level") == GameController.Current_level_number)
						CProfileManager.setProperty ("award25_", CProfileManager.getProperty ("award25_") + 1);
					else
						CProfileManager.setProperty ("award25_", 1);
				} else
					CProfileManager.setProperty ("award25_", 0);
			}
			// This is written after the streak check so the check compares against the previously
			// completed level.
			CProfileManager.setProperty("last_competed_level", GameController.Current_level_number);

		}

		//проверка за прохождение режимов за уровни  победы на особых уровнях
		void addLevelAward()
		{
			// Only these level numbers set a profile flag to 1; other levels set nothing.
			switch (GameController.Current_level_number) {
			case 7:
				CProfileManager.setProperty ("award7_", 1);
				break;
		
			case 3:
				CProfileManager.setProperty ("award8_", 1);
				break;

			case 15:
				CProfileManager.setProperty ("award10_", 1);
				break;

			case 20:
				CProfileManager.setProperty ("award18_", 1);
				break;

			case 1:
				CProfileManager.setProperty ("award30_",1);
				break;

			case 40:
				CProfileManager.setProperty ("award26_",1); 
				break;

			case 50:
				CProfileManager.setProperty ("award27_",1);break;

			case 10:
				CProfileManager.setProperty ("award28_",1);
				break;

			}	
		}


		//проверка за получение режимов при прохождении одиночных, особых уровней
		void considerSingleLevelAward()		
		{
		}

		//подсчет количества ключей которые будут сброшены в профиль пользователя
		public void addProgress(string _name, int _count){
			// Unknown names are ignored, and repeated calls for the same name add up.
			SingleAward single_award = awards.Find (a => a.name == _name);
			if (single_award !=null) {
				single_award.count += _count;
			}
		}

		//проверяем были ли получены медали и увеличиваем количество добытых медалей
		void considerAwardMedals(){
		
		}

	}
}
