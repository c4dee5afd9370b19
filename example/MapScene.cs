// The scene of the level map: MapScene.
using System.Collections.Generic;
using game;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the map canvas: a scrollable map image carrying the level buttons, the path graphs
    /// that join them, and the overlay controls, all wired to TmpMapScene.
    /// </summary>
    static void BuildMap()
    {
        MainCamera();
        var canvas = Obj("Canvas");
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        var tmp = canvas.AddComponent<TmpMapScene>();
        canvas.AddComponent<AudioSource>().clip = Clip("level_appear");

        // the map: its anchored position is its top left corner
        var map = Add<Image>(canvas, "map").gameObject;
        map.GetComponent<Image>().sprite = Sprite("map");
        var mapRect = (RectTransform)map.transform;
        mapRect.sizeDelta = new Vector2(4000, 2000);
        // With the pivot at the top left, anchoredPosition places the map's top left corner; the
        // first of the five stored positions is the starting one.
        mapRect.pivot = new Vector2(0, 1);
        tmp.map_positions = new List<Vector2> { new Vector2(-889, 500), new Vector2(-1600, 500), new Vector2(-2300, 900), new Vector2(-3111, 1000), new Vector2(-2000, 1500) };
        mapRect.anchoredPosition = tmp.map_positions[0];
        tmp.map = map;
        OnPointer(map, Down, tmp.pointerDown);
        OnPointer(map, Up, tmp.pointerUp);

        var roadSE = Obj("road_SE", map);
        // The collector road starts inactive; each road holds the point template for its path.
        var roadCE = Obj("road_CE", map, false);
        var pathSE = Add<Graf>(map, "path_SE");
        var pathCE = Add<Graf>(map, "path_CE");
        tmp.path_graf = pathSE.gameObject;
        tmp.path_graf_CE = pathCE.gameObject;
        tmp.point_template_SE = PathPoint(roadSE, "point_SE");
        tmp.point_template_CE = PathPoint(roadCE, "point_CE");

        // level buttons: 50 standard in rows of ten, 15 collector (shown by the switch), the mini games
        for (int i = 1; i <= 65; i++)
        {
            // Standard levels 1..50 lie in rows of ten, collector levels 51..65 in rows of five,
            // with odd rows reversed: level 13 has k 12, col 2, row 1, so col becomes 7, x = 200 +
            // 7·360 = 2720, y = -500.
            int k = i <= 50 ? i - 1 : i - 51, col = i <= 50 ? k % 10 : k % 5, row = i <= 50 ? k / 10 : k / 5;
            if (row % 2 == 1) col = (i <= 50 ? 9 : 4) - col;
            // Only standard buttons start active; collector buttons start hidden.
            var level = i <= 50 ? LevelButton(tmp, map, i, 200 + col * 360, -200 - row * 300, true)
                                : LevelButton(tmp, map, i, 300 + col * 700, -250 - row * 600, false);
            (i <= 50 ? tmp.standard_levels : tmp.collect_levels).Add(level);
            // Standard levels extend the SE path and collector levels the CE path.
            var graf = i <= 50 ? pathSE : pathCE;
            // four points a step: the level's own, then three on the way to the next
            if (i != 1 && i != 51)
            {
                // Between the previous point and this level go points at 1/4, 2/4 and 3/4; levels
                // 1 and 51 start their paths, so they add only their own point.
                var from = graf.points[graf.points.Count - 1];
                for (int j = 1; j < 4; j++) graf.points.Add(Vector3.Lerp(from, level.transform.position, j / 4f));
            }
            graf.points.Add(level.transform.position);
        }
        // j 0..3 add active mini game and tournament buttons, 101..104 and 1001..1004, to
        // mini_levels; j 4 adds inactive 105 and 1005 to mini_collect_levels.
        for (int j = 0; j < 5; j++)
        {
            var mini = j < 4 ? tmp.mini_levels : tmp.mini_collect_levels;
            mini.Add(LevelButton(tmp, map, 101 + j, 400 + 800 * j, -1800, j < 4, "mini_game"));
            mini.Add(LevelButton(tmp, map, 1001 + j, 800 + 800 * j, -1900, j < 4, "tournament"));
        }

        var switchLevels = Obj("SwitchLevels", map);
        ((RectTransform)switchLevels.transform).anchoredPosition = new Vector2(3800, -150);
        var switchButton = Button(switchLevels, "SwitchButton");
        switchButton.onClick.AddListener(() => tmp.switchButtons(switchButton));
        switchButton.GetComponent<Image>().sprite = Sprite("switch");
        OnPointer(switchButton.gameObject, Enter, () => tmp.showBubble(switchButton));
        OnPointer(switchButton.gameObject, Exit, tmp.hideBubble);

        tmp.collect_levels_tutor = Label(map, "collect_levels_tutor", "Collector levels are open!", false).gameObject;
        tmp.collect_levels_tutor.transform.localPosition = new Vector3(3800, -250, 0);
        tmp.minigame_tutor = Label(map, "minigame_tutor", "A new mini game!", false).gameObject;

        tmp.finger = Obj("finger", map);
        Add<Image>(tmp.finger, "finger_image").sprite = Sprite("finger");

        tmp.gold_icon = Sprite("gold_icon");
        tmp.silver_icon = Sprite("silver_icon");
        tmp.bronze_icon = Sprite("bronze_icon");
        tmp.standard_icon = Sprite("standard_icon");

        tmp.complete_se_text = Label(canvas, "complete_se_text").gameObject;
        tmp.complete_ce_text = Label(canvas, "complete_ce_text", "", false).gameObject;

        string[] zones = { "left_zone", "right_zone", "top_zone", "bottom_zone" };
        for (int i = 0; i < zones.Length; i++)
        {
            // A per-iteration copy, since lambdas over the for variable would all see its final
            // value 4.
            int side = i;
            var zone = Add<Image>(canvas, zones[i]).gameObject;
            OnPointer(zone, Enter, () => tmp.mouseOverHoverZone(side));
            OnPointer(zone, Exit, () => tmp.mouseExitHoverZone(side));
        }

        Button(canvas, "back_button", () => tmp.moveToScene("MainMenu")).GetComponent<Image>().sprite = Sprite("back");
        Button(canvas, "puzzle_button", () => tmp.moveToScene("PuzzleScene")).GetComponent<Image>().sprite = Sprite("puzzle");

        tmp.bubble = BuildBubble(canvas);
        // The dark panel starts inactive and fully transparent.
        var dark = Add<Image>(canvas, "dark_panel", false);
        dark.color = new Color(0, 0, 0, 0);
        tmp.dark_panel = dark;
    }

    static GameObject LevelButton(TmpMapScene tmp, GameObject map, int number, float x, float y, bool active, string sprite = null)
    {
        // Buttons are named Level_N; a click passes the button to buttonClick, and hovering shows
        // the bubble.
        var button = Button(map, "Level_" + number, null, active);
        button.onClick.AddListener(() => tmp.buttonClick(button));
        OnPointer(button.gameObject, Enter, () => tmp.showBubble(button));
        OnPointer(button.gameObject, Exit, tmp.hideBubble);
        button.transform.localPosition = new Vector3(x, y, 0);
        // Only buttons given a sprite get that sprite and an inactive aura child.
        if (sprite != null)
        {
            button.GetComponent<Image>().sprite = Sprite(sprite);
            Add<Image>(button.gameObject, "aura", false).sprite = Sprite("aura");
        }
        return button.gameObject;
    }

    static GameObject PathPoint(GameObject road, string name)
    {
        // Template points are 20 by 20 path_point images.
        var point = Add<Image>(road, name);
        point.sprite = Sprite("path_point");
        ((RectTransform)point.transform).sizeDelta = new Vector2(20, 20);
        return point.gameObject;
    }

    // the level bubble, with its texts under their holders
    static GameObject BuildBubble(GameObject canvas)
    {
        // The bubble starts inactive; its texts are grouped under holder objects, some placed
        // straight under holder, which is why Find on holder reaches first_time_text and
        // mini_best_title.
        var bubble = Add<Image>(canvas, "bubble", false);
        bubble.sprite = Sprite("bubble");
        bubble.rectTransform.sizeDelta = new Vector2(400, 260);
        var holder = Obj("holder", bubble.gameObject);
        Texts(Obj("level_holder", holder), "level_text", "level_number");
        Texts(Obj("complete_holder", holder), "complete_prefix", "complete_count", "complete_postfix");
        Texts(Obj("last_time_holder", holder), "time_text", "time_value", "total_text", "total_value");
        Texts(Obj("best_time_holder", holder), "best_time_text", "best_time_value");
        Texts(Obj("best_total_holder", holder), "best_total_text", "best_total_value");
        Texts(holder, "first_time_text", "mini_game_name", "mini_best_title");
        Texts(Obj("bats_holder", holder), "bats_text", "bats_value");
        Texts(Obj("bags_holder", holder), "bags_text", "bags_value");
        Texts(Obj("horses_holder", holder), "horses_text", "horses_value");
        holder.transform.Find("first_time_text").GetComponent<Text>().text = "Not played yet";
        holder.transform.Find("mini_best_title").GetComponent<Text>().text = "Best result";
        Texts(Obj("simple_holder", bubble.gameObject), "simple_text");
        return bubble.gameObject;
    }

    static void Texts(GameObject holder, params string[] names)
    {
        // One label per name, all under the same holder.
        foreach (var name in names) Label(holder, name);
    }
}
