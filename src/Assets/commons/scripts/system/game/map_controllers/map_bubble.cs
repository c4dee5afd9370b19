/*
 * Drives a pop-up info bubble shown next to a map button. The constructor looks up the bubble's
 * named children once, fills the fixed labels from localized texts, caches the Text fields that
 * receive values, and groups holders into lists that are switched on and off together. The show
 * overloads choose which groups are active for a regular level, a mini-game (level above 100) or a
 * plain message. They write saved profile values through the write-only properties, then call
 * setPosition to place and pivot the bubble beside the button. hide only deactivates the body, so
 * the cached references stay valid between shows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace game
{
    class MapBubble
    {
        GameObject body;
        /// <summary>
        /// Stat rows shown for a regular level that already has a medal.
        /// </summary>
        List<GameObject> full_info;
        GameObject first_time_text;
        GameObject simple_text;

        GameObject main_canvas;

        RectTransform bubbleRectTransform;
        RectTransform mapRectTransform;
        /// <summary>
        /// Half the canvas size, read once here; setPosition uses it as the limit for the bubble's
        /// edges on each side.
        /// </summary>
        Vector2 halfInterfaceSize;

        Text level_number;
        Text complete_count;
        Text last_time;
        Text best_time;
        Text last_score;
        Text best_score;
        Text mini_game_name;
        Text mini_best_title;

        Text bats_count;
        Text bags_count;
        Text horses_count;

        /// <summary>
        /// Rows for the two mini-game kinds. These lists share objects with each other and with
        /// full_info (complete_holder, best_total_holder, the name and the title), so the last
        /// SetActive call on a shared object decides whether it shows.
        /// </summary>
        List<GameObject> mini_shoting_info;
        List<GameObject> mini_tournament_info;

        GameObject level_number_holder;
        GameObject level_info_holder;
        GameObject simple_holder;


        public MapBubble(GameObject _body, GameObject _map, GameObject _canvas)
        {
            body = _body;
            main_canvas = _canvas;
            bubbleRectTransform = body.GetComponent<RectTransform>();
            mapRectTransform = _map.GetComponent<RectTransform>();
            halfInterfaceSize = main_canvas.GetComponent<RectTransform>().sizeDelta / 2;

            level_info_holder = body.getChildGameObject("holder");
            simple_holder = body.getChildGameObject("simple_holder");
            // Each fixed label takes its localized text with the #p placeholder removed.
            body.getChildGameObject("level_text").GetComponent<Text>().text = TextReplaceController.getTextByKey("Level").Replace("#p", string.Empty);

            level_number = body.getChildGameObject("level_number").GetComponent<Text>();
            complete_count = body.getChildGameObject("complete_count").GetComponent<Text>();

            // Splits around #p so the number text sits between prefix and postfix: "A #p B" gives
            // "A " and " B". Empty pieces are dropped, so a text starting with #p puts its
            // remainder in the prefix slot.
            string[] complete_parts = TextReplaceController.getTextByKey("Complete_count").Split(new string[] { "#p" }, StringSplitOptions.RemoveEmptyEntries);
            body.getChildGameObject("complete_prefix").GetComponent<Text>().text = complete_parts.Length > 0 ? complete_parts[0] : String.Empty;
            body.getChildGameObject("complete_postfix").GetComponent<Text>().text = complete_parts.Length > 1 ? complete_parts[1] : String.Empty;

            body.getChildGameObject("time_text").GetComponent<Text>().text = TextReplaceController.getTextByKey("Time").Replace("#p", string.Empty);

            last_time = body.getChildGameObject("time_value").GetComponent<Text>();

            body.getChildGameObject("total_text").GetComponent<Text>().text = TextReplaceController.getTextByKey("Score").Replace("#p", string.Empty);
            last_score = body.getChildGameObject("total_value").GetComponent<Text>();

            body.getChildGameObject("best_time_text").GetComponent<Text>().text = TextReplaceController.getTextByKey("Best_time").Replace("#p", string.Empty);
            best_time = body.getChildGameObject("best_time_value").GetComponent<Text>();

            body.getChildGameObject("best_total_text").GetComponent<Text>().text = TextReplaceController.getTextByKey("Best_score").Replace("#p", string.Empty);
            best_score = body.getChildGameObject("best_total_value").GetComponent<Text>();

            first_time_text = body.getChildGameObject("first_time_text");
            simple_text = body.getChildGameObject("simple_text");

            level_number_holder = body.getChildGameObject("level_holder");

            full_info = new List<GameObject>();
            full_info.Add(body.getChildGameObject("complete_holder"));
            full_info.Add(body.getChildGameObject("last_time_holder"));
            full_info.Add(body.getChildGameObject("best_time_holder"));
            full_info.Add(body.getChildGameObject("best_total_holder"));

            mini_game_name = body.getChildGameObject("mini_game_name").GetComponent<Text>();
            mini_best_title = body.getChildGameObject("mini_best_title").GetComponent<Text>();

            body.getChildGameObject("bats_text").GetComponent<Text>().text = TextReplaceController.getTextByKey("Best_bats").Replace("#p", string.Empty);
            bats_count = body.getChildGameObject("bats_value").GetComponent<Text>();
            body.getChildGameObject("bags_text").GetComponent<Text>().text = TextReplaceController.getTextByKey("Best_bags").Replace("#p", string.Empty);
            bags_count = body.getChildGameObject("bags_value").GetComponent<Text>();
            body.getChildGameObject("horses_text").GetComponent<Text>().text = TextReplaceController.getTextByKey("Best_horses").Replace("#p", string.Empty);
            horses_count = body.getChildGameObject("horses_value").GetComponent<Text>();


            mini_shoting_info = new List<GameObject>();
            mini_shoting_info.Add(mini_game_name.gameObject);
            mini_shoting_info.Add(body.getChildGameObject("complete_holder"));
            mini_shoting_info.Add(mini_best_title.gameObject);
            mini_shoting_info.Add(body.getChildGameObject("bats_holder"));
            mini_shoting_info.Add(body.getChildGameObject("bags_holder"));
            mini_shoting_info.Add(body.getChildGameObject("best_total_holder"));

            mini_tournament_info = new List<GameObject>();
            mini_tournament_info.Add(mini_game_name.gameObject);
            mini_tournament_info.Add(body.getChildGameObject("complete_holder"));
            mini_tournament_info.Add(mini_best_title.gameObject);
            mini_tournament_info.Add(body.getChildGameObject("horses_holder"));
            mini_tournament_info.Add(body.getChildGameObject("best_total_holder"));
        }

        public int LevelNumber
        {
            set { level_number.text = value.ToString(); }
        }

        public int CompleteCount
        {
            set { complete_count.text = value.ToString(); }
        }

        public int LastTime
        {
            // Seconds are shown as minutes:seconds with two-digit seconds; 125 becomes "2:05".
            set { last_time.text = String.Format("{0}:{1:00}", value / 60, value % 60); }
        }

        public int BestTime
        {
            set { best_time.text = String.Format("{0}:{1:00}", value / 60, value % 60); }
        }

        public int LastScore
        {
            set { last_score.text = value.ToString(); }
        }

        public int BestScore
        {
            set { best_score.text = value.ToString(); }
        }

        public int Bats
        {
            set { bats_count.text = value.ToString(); }
        }

        public int Bags
        {
            set { bags_count.text = value.ToString(); }
        }

        public int Horses
        {
            // Shown as a count out of a fixed total of three.
            set { horses_count.text = value.ToString() + " / 3"; }
        }

        /// <summary>
        /// Levels above 100 are mini-games and go to showMiniGame. A regular level whose medal is
        /// at or below NO_MEDAL counts as not yet played and gets only the first-time text.
        /// Otherwise its five stats are read from profile keys of the form
        /// level&lt;n&gt;_&lt;stat&gt;.
        /// </summary>
        public void show(int level, Button _button)
        {
            if (level > 100)
            {
                showMiniGame(level, _button);
                return;
            }

            level_number_holder.SetActive(true);
            level_info_holder.SetActive(true);
            simple_holder.SetActive(false);
            // The mini-game rows are switched off before full_info is set, because they share
            // holders with it and full_info must have the final say.
            mini_shoting_info.ForEach(f => f.SetActive(false));
            mini_tournament_info.ForEach(f => f.SetActive(false));

            body.SetActive(true);

            LevelNumber = level;

            if (CProfileManager.getProperty("level" + level + "_medal") <= MedalType.NO_MEDAL)
            {
                full_info.ForEach(f => f.SetActive(false));
                first_time_text.SetActive(true);

                setPosition(_button);
                return;
            }

            CompleteCount = CProfileManager.getProperty("level" + level + "_complete_count");
            LastTime = CProfileManager.getProperty("level" + level + "_last_time");
            BestTime = CProfileManager.getProperty("level" + level + "_best_time");
            LastScore = CProfileManager.getProperty("level" + level + "_last_total");
            BestScore = CProfileManager.getProperty("level" + level + "_best_total");

            full_info.ForEach(f => f.SetActive(true));
            first_time_text.SetActive(false);

            setPosition(_button);
        }

        /// <summary>
        /// Plain message mode switches on simple_holder and simple_text and turns level_info_holder
        /// off; the mini-game and level-number rows are left as they were.
        /// </summary>
        public void show(string str, Button _button)
        {
            simple_holder.SetActive(true);
            level_info_holder.SetActive(false);

            body.SetActive(true);

            simple_text.GetComponent<Text>().text = str;
            simple_text.SetActive(true);

            setPosition(_button);
        }

        /// <summary>
        /// A best total of 0 is taken as never played. Levels 101–999 show the shooting rows (bats,
        /// bags), and 1000 and above show the tournament rows (horses). In each branch the other
        /// list is switched off first, so the shared rows end up on.
        /// </summary>
        void showMiniGame(int level, Button _button)
        {
            simple_holder.SetActive(false);
            level_info_holder.SetActive(true);
            level_number_holder.SetActive(false);
            full_info.ForEach(f => f.SetActive(false));

            if (CProfileManager.getProperty("level" + level + "_best_total") == 0)
            {
                mini_shoting_info.ForEach(f => f.SetActive(false));
                mini_tournament_info.ForEach(f => f.SetActive(false));
                first_time_text.SetActive(true);
            }
            else
            {
                if (level < 1000)
                {
                    mini_tournament_info.ForEach(f => f.SetActive(false));
                    mini_shoting_info.ForEach(f => f.SetActive(true));
                    CompleteCount = CProfileManager.getProperty("level" + level + "_complete_count");
                    Bats = CProfileManager.getProperty("level" + level + "_best_bat");
                    Bags = CProfileManager.getProperty("level" + level + "_best_bag");
                    BestScore = CProfileManager.getProperty("level" + level + "_best_total");
                }
                else
                {
                    mini_shoting_info.ForEach(f => f.SetActive(false));
                    mini_tournament_info.ForEach(f => f.SetActive(true));
                    CompleteCount = CProfileManager.getProperty("level" + level + "_complete_count");
                    Horses = CProfileManager.getProperty("level" + level + "_best_horses");
                    BestScore = CProfileManager.getProperty("level" + level + "_best_total");
                }
                first_time_text.SetActive(false);
            }
            // Switched on after the lists, which may have turned it off, so the name shows in
            // every case.
            mini_game_name.gameObject.SetActive(true);
            mini_game_name.text = level >= 1000 ? TextReplaceController.getTextByKey("MiniGame2") : TextReplaceController.getTextByKey("MiniGame1"); 
            body.SetActive(true);

            setPosition(_button);
        }

        /// <summary>
        /// Moves the bubble onto the button, then reads its anchored position and adds offsets
        /// taken from the map rect before comparing with half the canvas size. Vertically, if its
        /// top would reach the upper limit, it hangs below the button (pivot y 1.13, shifted down
        /// half a button); otherwise it sits above (pivot y 0.1, shifted up). Horizontally, within
        /// 25 units of the right limit it extends leftward (pivot x 1), near the left limit
        /// rightward (pivot x 0), and otherwise it is centred (0.5).
        /// </summary>
        void setPosition(Button _button)
        {
            Vector3 positionButton = _button.transform.position;
            Rect rectButton = _button.GetComponent<RectTransform>().rect;

            bubbleRectTransform.position = positionButton;
            Vector2 bubbleCenter = bubbleRectTransform.anchoredPosition;
            float mapY = (mapRectTransform.anchoredPosition.y - mapRectTransform.rect.height / 2) + rectButton.height / 2 + 50;
            float mapX = mapRectTransform.anchoredPosition.x + mapRectTransform.rect.width / 2;

            Vector2 pivot = new Vector2(0, 0);
            if (bubbleCenter.y + mapY + bubbleRectTransform.rect.height >= halfInterfaceSize.y)
            {
                pivot += new Vector2(0, 1.13f);
                bubbleCenter += new Vector2(0, -rectButton.height / 2);
            }
            else
            {
                pivot += new Vector2(0, 0.1f);
                bubbleCenter += new Vector2(0, rectButton.height / 2);
            }
            if (bubbleCenter.x + mapX + bubbleRectTransform.rect.width / 2 + 25 >= halfInterfaceSize.x)
            {
                pivot += new Vector2(1f, 0f);
            }
            else if (bubbleCenter.x + mapX - bubbleRectTransform.rect.width / 2 - 25 <= -halfInterfaceSize.x)
            {
                pivot += new Vector2(0f, 0f);
            }
            else
            {
                pivot += new Vector2(0.5f, 0);
            }
            bubbleRectTransform.pivot = pivot;
            bubbleRectTransform.anchoredPosition = bubbleCenter;

        }

        /// <summary>
        /// Only deactivates; a later show call refills and repositions the bubble.
        /// </summary>
        public void hide()
        {
            body.SetActive(false);
        }
    }
}
