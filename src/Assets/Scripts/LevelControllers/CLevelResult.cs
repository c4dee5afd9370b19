/*
 * Fills in the end-of-level results panel and saves the level's outcome to the profile. show reads
 * the timer and medal from CLevelTiming and the resource tally and building count from
 * CLevelController, computes the score, starts the animated total and writes medal, completion
 * count, times and totals through CProfileManager before saving. continueButtonPress later uses
 * the bonus-scene flag that show set to pick the next scene.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    
    public class CLevelResult : MonoBehaviour
    {
        /// <summary>
        /// заголовок панели
        /// </summary>
        public Text title;

        /// <summary>
        /// надпись с суммарным значением очков
        /// </summary>
        public Text total_text;

        /// <summary>
        /// время, которое сидели на уровне
        /// </summary>
        public Text time_text;

        /// <summary>
        /// текстовое поле с надписью о количестве собранных ресурсов
        /// </summary>
        public Text resources_text;

        /// <summary>
        /// построено зданий
        /// </summary>
        public Text buildings_text;

        /// <summary>
        /// список картинок, которые показывают медаль золото-серебро-бронза
        /// </summary>
        public List<Image> medals;

        /// <summary>
        /// количество очков, которые следует прибавить к общему значению
        /// </summary>
        public int total_points { get; private set; }
        
        /// <summary>
        /// Profile values read in show before they are overwritten, kept for
        /// CInGameAwards.saveResults.
        /// </summary>
        public int last_total_points { get; private set; }
        public int last_best_time { get; private set; }

        private Tip tip;

        /// <summary>
        /// Set by show when the profile-wide total passes the next point threshold; it is read by
        /// continueButtonPress.
        /// </summary>
        bool show_bonus_scene;

        void Awake()
        {
            
        }

        public void show()
        {
			gameObject.SetActive(true);
            // Minutes and zero-padded seconds taken from the whole-level timer: 125.7 seconds
            // gives "2:05".
            var game_time = string.Format("{0}:{1:00}", (int)CLevelTiming.Instance.game_main_timer / 60, (int)CLevelTiming.Instance.game_main_timer % 60);
            time_text.text = TextReplaceController.getTextWithParameter("Time", game_time);
            resources_text.text = TextReplaceController.getTextWithParameter("Resources_Collected", CLevelController.Instance.all_level_resource.summaryValues());
            buildings_text.text = TextReplaceController.getTextWithParameter("Buildings_Constructed", CLevelController.Instance.buildings_built);
            
            // Five points per collected resource unit plus a medal bonus: 300 units with gold give
            // 1500 + 10000 = 11500, with silver 4500, with bronze 1500.
            total_points = CLevelController.Instance.all_level_resource.summaryValues() * 5;

            switch (CLevelTiming.Instance.medal)
            {
                case MedalType.GOLD_MEDAL:
                    // Expects one medal image whose name contains "gold", "silver" or "bronze";
                    // Find returns null if none matches.
                    medals.Find(m => m.name.Contains("gold")).enabled = true;
                    total_points += 10000;
                    break;
                case MedalType.SILVER_MEDAL:
                    medals.Find(m => m.name.Contains("silver")).enabled = true;
                    total_points += 3000;
                    break;
                case MedalType.BRONZE_MEDAL:
                    medals.Find(m => m.name.Contains("bronze")).enabled = true;
                    break;
                default:
                    break;
            }
            
            StartCoroutine(showTotalScore(total_points));

            //setup game profile vars
            int level = GameController.Current_level_number;

			// Medal values are compared as numbers, so the stored medal is replaced only by a
			// higher one.
			int medal = CProfileManager.getProperty("level" + level + "_medal");
            if (CLevelTiming.Instance.medal > medal)
                CProfileManager.setProperty("level" + level + "_medal", CLevelTiming.Instance.medal);

            //если следующего уровня нет в записи - открываем 
            int next_level_medal = CProfileManager.getProperty("level" + (level + 1) + "_medal");
            // Only a next level still holding NO_MEDAL is set to NOT_OPENED; a next level with any
            // other stored value is left alone.
            if (next_level_medal == MedalType.NO_MEDAL)
                CProfileManager.setProperty("level" + (level + 1) + "_medal", MedalType.NOT_OPENED);

			CProfileManager.setProperty("level" + level + "_complete_count", CProfileManager.getProperty("level" + level + "_complete_count") + 1);
			CProfileManager.setProperty("level" + level + "_last_time", (int)CLevelTiming.Instance.game_main_timer);

            // Lower times are better, and a stored 0 means no record yet, so the first completion
            // always sets it.
            last_best_time = CProfileManager.getProperty("level" + level + "_best_time");
			if (last_best_time > CLevelTiming.Instance.game_main_timer || last_best_time == 0)
                CProfileManager.setProperty("level" + level + "_best_time", (int)CLevelTiming.Instance.game_main_timer);

            // The previous last total is kept in last_total_points before the new total replaces
            // it.
            last_total_points = CProfileManager.getProperty("level" + level + "_last_total");
			CProfileManager.setProperty("level" + level + "_last_total", total_points);


            int best_total = CProfileManager.getProperty("level" + level + "_best_total");
            if (best_total < total_points || best_total == 0)
            {
                CProfileManager.setProperty("level" + level + "_best_total", total_points);
                // The profile total grows by the improvement over the previous best: a best of
                // 5000 beaten by 8000 adds 3000, and a first completion adds the whole score.
                CProfileManager.setProperty("full_game_total", CProfileManager.getProperty("full_game_total") + Mathf.Abs(best_total - total_points));
            }

            // The bonus scene is offered only while point_levels still has an entry at
            // current_point_level and the profile total is strictly above it.
            int current_point_level = CProfileManager.getProperty("current_point_level");
            if (BonusScene.point_levels.Count > current_point_level && CProfileManager.getProperty("full_game_total") > BonusScene.point_levels[current_point_level])
                show_bonus_scene = true;

            CInGameAwards.Instance.saveResults(this);

            // Saved last, so the awards written by saveResults are stored together with the level
            // records.
            CProfileManager.saveProfile();
        }

        /// <summary>
        /// Scene priority is a cartoon for this level, then the bonus scene, then the map.
        /// </summary>
        public void continueButtonPress()
        {
            var cartoon_scene = CartoonController.showCartoonScene(GameController.Current_level_number, false);
            if (cartoon_scene != string.Empty)
            {
                CSceneManager.Instance.moveToScene(cartoon_scene, false);
            }
            else if (show_bonus_scene)
            {
                CSceneManager.Instance.moveToScene("BonusScene", false);
            }
            else
            {
                CSceneManager.Instance.moveToScene("MapScene", false);
            }
        }


        /// <summary>
        /// Counts the total up in 25 ticks over about one second, then pulses the label to 110
        /// percent scale and back, 0.25 seconds each way.
        /// </summary>
        IEnumerator showTotalScore(int total)
        {
            int tmp_total = 0;
            float max_time = 1f;
            float pause_count = 25f;

            string total_str = TextReplaceController.getTextByKey("Total");
            float time_step = max_time / pause_count;
            // At least 1 per tick, so small totals still end: a total of 10 takes 10 ticks.
            int total_step = Mathf.Max(1, total / (int)pause_count);

            // A total of 0 or less skips the count entirely.
            while (tmp_total < total)
            {
                yield return new WaitForSeconds(time_step);
                tmp_total += total_step;
                total_text.text = total_str.Replace("#p", tmp_total.ToString());
            }

            // The last tick can overshoot: a total of 1510 with a step of 60 shows 1560 after 26
            // ticks, so the exact value is written here.
            total_text.text = total_str.Replace("#p", total.ToString());
            

            //анимация цифр
            float scale_time = 0.25f;
            float elapsed_time = 0f;

            RectTransform rect = total_text.GetComponent<RectTransform>();
            Vector3 from_scale = new Vector3(1, 1, 1);
            Vector3 to_scale = new Vector3(1.1f, 1.1f, 1f);
            while (elapsed_time <= scale_time)
            {
                elapsed_time += Time.deltaTime;
                rect.localScale = Vector3.Lerp(from_scale, to_scale, elapsed_time / scale_time);
                yield return new WaitForEndOfFrame();
            }

            elapsed_time = 0f;
            while (elapsed_time <= scale_time)
            {
                elapsed_time += Time.deltaTime;
                rect.localScale = Vector3.Lerp(to_scale, from_scale, elapsed_time / scale_time);
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
