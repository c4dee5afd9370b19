/*
 * Drives MapScene with scripted host commands against a prepared profile, then checks level icons,
 * counters, bubbles, the finger marker and which scene a click loads. Profile wipes data, creates
 * one profile, writes its properties and saves. Map sets the current level number, hooks scene
 * loads into a shared list and starts the scene. Play builds on Map: it clicks a level twice and
 * returns the one scene the second click loaded. Each test calls Profile before Map or Play, so
 * the map starts from the properties just written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// the level map from the start: the host runs MapScene with a player's profile
public class MapTests
{
    /// <summary>
    /// Shared by every test in the class. Only Record adds to it, and Map clears it.
    /// </summary>
    static readonly List<string> loaded = new List<string>();
    /// <summary>
    /// Subscribed to SceneManager.sceneLoaded by Map. It records the name of each scene as it
    /// finishes loading.
    /// </summary>
    static void Record(Scene scene, LoadSceneMode mode) { loaded.Add(scene.name); }

    // a fresh player whose profile holds the given properties; "levelA-B_medal" sets a range
    static void Profile(params (string key, int value)[] properties)
    {
        Frames.NewData();
        CProfileManager.createProfile("tester");
        foreach (var (key, value) in properties)
        {
            // Keys with no dash are written as given, such as "level1_medal" or "award1_".
            if (!key.Contains('-')) { CProfileManager.setProperty(key, value); continue; }
            // The range sits between the five-character "level" prefix and the first underscore.
            // For "level1-50_medal", IndexOf('_') is 9, so Substring(5, 4) gives "1-50", which
            // splits into "1" and "50".
            var range = key.Substring(5, key.IndexOf('_') - 5).Split('-');
            // The bounds are inclusive, and each level keeps the suffix from the underscore on.
            // "level1-50_medal" therefore writes level1_medal through level50_medal, which is 50
            // properties.
            for (int i = int.Parse(range[0]); i <= int.Parse(range[1]); i++) CProfileManager.setProperty("level" + i + key.Substring(key.IndexOf('_')), value);
        }
        CProfileManager.saveProfile();
    }

    /// <summary>
    /// The build string is passed to Host.ParseBuild. By default it names both STANDART and
    /// COLLECTION.
    /// </summary>
    static Host Map(int currentLevel = 0, string build = "STANDART,COLLECTION")
    {
        // Set before the scene starts. The tests use Map(101) or Map(105) to start the map as it
        // is after a mini game.
        GameController.Current_level_number = currentLevel;
        loaded.Clear();
        // Removing before adding leaves exactly one subscription, however often Map is called.
        // Removing a handler that is not subscribed does nothing.
        SceneManager.sceneLoaded -= Record;
        SceneManager.sceneLoaded += Record;
        var host = Frames.Start("MapScene", Host.ParseBuild(build));
        // Cleared again after Start, so the load of MapScene itself is not counted. Only loads
        // caused by later commands are recorded.
        loaded.Clear();
        return host;
    }

    /// <summary>
    /// World position of the named object. Tests compare it with the finger's position to see which
    /// level is selected.
    /// </summary>
    static Vector3 At(string name) { return Host.Find(name).transform.position; }

    // the scene that two clicks on a level ask for, from a fresh map; the first only selects it
    static string Play(string level, int currentLevel = 0)
    {
        var host = Map(currentLevel);
        host.Execute("wait 0.2");
        host.Execute("click " + level);
        // The first click must load nothing and only move the finger onto the level.
        Assert.Empty(loaded);
        Assert.Equal(At(level), At("finger"));
        host.Execute("click " + level);
        // Single throws unless the second click caused exactly one scene load.
        return loaded.Single();
    }

    /// <summary>
    /// Expands through Profile's range rule into medals for levels 1 to 50.
    /// </summary>
    const string Veteran = "level1-50_medal";

    [Fact]
    public void MapShowsMedalsProgressPathAndTheNewLevel()
    {
        // Medals 3, 2 and 1 should show gold, silver and bronze. A -1 marks the reached but
        // unplayed level. Level 5 has no property at all.
        Profile(("level1_medal", 3), ("level2_medal", 2), ("level3_medal", 1), ("level4_medal", -1), ("level51_medal", 1), ("level52_medal", -1), ("award1_", 5));
        var host = Map();

        Assert.Equal("[gold_icon]", Frames.Shown("map/Level_1"));
        Assert.Equal("[silver_icon]", Frames.Shown("map/Level_2"));
        Assert.Equal("[bronze_icon]", Frames.Shown("map/Level_3"));
        Assert.Equal("[standard_icon]", Frames.Shown("map/Level_4"));
        Assert.Null(Frames.Shown("map/Level_5"));
        Assert.Null(Frames.Shown("map/Level_51"));
        // Counts the three standard levels with a positive medal. Level 4's -1 is not counted.
        Assert.Equal("3/50", Frames.Shown("complete_se_text"));
        // Read straight from the TmpMapScene field. Level 51 with medal 1 is the one completed
        // collector level.
        Assert.Equal("1/15", Host.Find("Canvas").GetComponent<TmpMapScene>().complete_ce_text.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(At("Level_4"), At("finger"));
        // Starting the map rewrites award1_ from the 5 given to 1, and leaves award24_ at 2 and
        // award2_ at 4.
        Assert.Equal(new[] { 1, 2, 4 }, new[] { "award1_", "award24_", "award2_" }.Select(CProfileManager.getProperty));

        // the new level grows in while the path runs up to it
        Assert.Equal(Vector3.zero, Host.Find("Level_4").transform.localScale);
        // The road grows while level 4 scales up from zero: 8 road pieces after 0.1 s, 13 after
        // 2.1 s.
        host.Execute("wait 0.1");
        Assert.Equal(8, Host.Screen().Keys.Count(k => k.Contains("/road_SE/")));
        host.Execute("wait 2");
        Assert.Equal(Vector3.one, Host.Find("Level_4").transform.localScale);
        Assert.Equal(13, Host.Screen().Keys.Count(k => k.Contains("/road_SE/")));
        // The map marks level 4 as first seen once it has grown in.
        Assert.Equal(1, CProfileManager.getProperty("level4_firsttime"));
    }

    [Fact]
    public void HoveringLevelsAndTheSwitchShowsTheirBubble()
    {
        // Times are in seconds and shown as minutes:seconds, so 95 reads "1:35" and 80 reads
        // "1:20".
        Profile((Veteran, 3), ("level51_medal", -1), ("level3_complete_count", 2), ("level3_last_time", 95), ("level3_best_time", 80),
            ("level3_last_total", 1200), ("level3_best_total", 1500), ("level101_best_bat", 7), ("level101_best_bag", 3),
            ("level101_best_total", 2500), ("level101_complete_count", 4));
        var host = Map();

        host.Execute("hover Level_3");
        Assert.Equal("3", Frames.Shown("level_number"));
        Assert.Equal(new[] { "2", "1:35", "1200", "1:20", "1500" },
            new[] { "complete_count", "time_value", "total_value", "best_time_value", "best_total_value" }.Select(Frames.Shown));

        host.Execute("leave Level_3");
        Assert.Null(Frames.Shown("bubble"));
        // A mini game bubble has no level number. It shows the game name from the text table plus
        // its bats, bags, total and count.
        host.Execute("hover Level_101");
        Assert.Null(Frames.Shown("level_number"));
        Assert.Equal(TextReplaceController.getTextByKey("MiniGame1"), Frames.Shown("mini_game_name"));
        Assert.Equal(new[] { "7", "3", "2500", "4" }, new[] { "bats_value", "bags_value", "best_total_value", "complete_count" }.Select(Frames.Shown));

        host.Execute("hover SwitchButton");
        Assert.Equal(TextReplaceController.getTextByKey("CollectionLevels"), Frames.Shown("simple_text"));
        Assert.Null(Frames.Shown("mini_game_name"));
    }

    [Fact]
    public void ClicksPlayLevelsTheSwitchFlipsAndTheMapMoves()
    {
        // Levels 1 to 50 are played and level 51 is reached. Clicks here return the scene each
        // kind of level loads.
        Profile((Veteran, 3), ("level51_medal", -1), ("collect_levels_enable", 1));

        Assert.Equal("Cartoon1", Play("Level_1"));
        Assert.Equal("Level_2", Play("Level_2"));
        Assert.Equal("MiniGame1_1", Play("Level_101"));
        Assert.Equal(101, GameController.Current_level_number);
        var error = new StringWriter();
        var stderr = Console.Error;
        // Standard error is captured while the tournament loads, then restored even if the
        // assertion fails.
        Console.SetError(error);
        try { Assert.Equal("Tournament", Play("Level_1001")); }
        finally { Console.SetError(stderr); }
        Assert.Contains("Tournament", error.ToString());
        // The active scene is still MapScene after the recorded Tournament load.
        Assert.Equal("MapScene", SceneManager.GetActiveScene().name);
        // A new host on the same scene still gets bubble responses.
        new Host(TextWriter.Null).Do("hover Level_3");
        Assert.Equal("3", Frames.Shown("level_number"));
        // back from a standard mini game, the standard side
        Map(101).Execute("wait 1.1");
        Assert.NotNull(Frames.Shown("map/Level_1"));

        var host = Map();
        host.Execute("click SwitchButton");
        host.Execute("wait 1.1");
        // After switching and waiting 1.1 s, the standard levels are hidden and the collector side
        // shows.
        Assert.Null(Frames.Shown("map/Level_1"));
        Assert.Equal("[standard_icon]", Frames.Shown("map/Level_51"));
        Assert.Null(Frames.Shown("map/Level_52"));
        Assert.NotNull(Frames.Shown("complete_ce_text"));
        Assert.Null(Frames.Shown("complete_se_text"));
        Assert.Equal(At("Level_51"), At("finger"));
        host.Execute("click SwitchButton");
        host.Execute("wait 1.1");
        Assert.Equal("[gold_icon]", Frames.Shown("map/Level_1"));
        Assert.Null(Frames.Shown("map/Level_51"));

        var map = (RectTransform)Host.Find("map").transform;
        var start = map.anchoredPosition;
        // Dragging 384 pixels moves the map's anchored x by 200, within 1.
        host.Execute("drag map 384 0");
        Assert.Equal(start.x + 200, map.anchoredPosition.x, 1);
        host.Execute("hover right_zone");
        host.Execute("wait 1");
        // Hovering the right zone for 1 s moves the map about 100 back, landing 90 to 110 from the
        // start.
        Assert.InRange(map.anchoredPosition.x, start.x + 90, start.x + 110);
        host.Execute("leave right_zone");
        var stopped = map.anchoredPosition;
        host.Execute("wait 0.5");
        Assert.Equal(stopped, map.anchoredPosition);

        // level 50 played on a map cheat: back from the collector side, the levels not reached stay hidden
        Profile(("level1_medal", 3), ("level2_medal", -1), ("level50_medal", 1));
        // After two side switches, only levels with a medal property show; level 50 appears, level
        // 3 does not.
        host = Map().Do("wait 0.2", "click SwitchButton", "wait 1.1", "click SwitchButton", "wait 1.1");
        Assert.Equal("[bronze_icon]", Frames.Shown("map/Level_50"));
        Assert.Null(Frames.Shown("map/Level_3"));
    }

    [Fact]
    public void BubbleOfAFirstTimeLevelHidesThePlayedOnesResults()
    {
        Profile(("level1_medal", 1), ("level1_complete_count", 1), ("level1_last_time", 65), ("level1_best_time", 600), ("level2_medal", -1));
        var host = Map();

        host.Execute("hover Level_1");
        // 65 s reads "1:05" and 600 s reads "10:00".
        Assert.Equal(new[] { "1:05", "10:00" }, new[] { "time_value", "best_time_value" }.Select(Frames.Shown));
        Assert.Null(Frames.Shown("first_time_text"));
        host.Execute("hover Level_2");
        Assert.Equal("2", Frames.Shown("level_number"));
        Assert.NotNull(Frames.Shown("first_time_text"));
        // A first-time level's bubble holds none of the result holders.
        foreach (var holder in new[] { "complete_holder", "last_time_holder", "best_time_holder", "best_total_holder" })
            Assert.DoesNotContain(Host.Screen().Keys, k => k.Contains("/" + holder + "/"));
    }

    [Fact]
    public void BubbleOfATournamentShowsHorsesAndOfAnUnplayedMiniGameOnlyItsName()
    {
        Profile(("level1-24_medal", 2), ("level25_medal", -1), ("level1001_best_horses", 2), ("level1001_best_total", 900), ("level1001_complete_count", 3));
        var host = Map();

        host.Execute("hover Level_1001");
        Assert.Equal(TextReplaceController.getTextByKey("MiniGame2"), Frames.Shown("mini_game_name"));
        // Best horses show against 3, as "2 / 3". The bat count is absent for this game.
        Assert.Equal(new[] { "2 / 3", "900", "3" }, new[] { "horses_value", "best_total_value", "complete_count" }.Select(Frames.Shown));
        Assert.Null(Frames.Shown("bats_value"));
        host.Execute("hover Level_102");
        Assert.Equal(TextReplaceController.getTextByKey("MiniGame1"), Frames.Shown("mini_game_name"));
        Assert.NotNull(Frames.Shown("first_time_text"));
        Assert.Null(Frames.Shown("horses_value"));
        Assert.Null(Frames.Shown("best_total_value"));
        host.Execute("hover Level_5");
        Assert.Equal("5", Frames.Shown("level_number"));
        Assert.Null(Frames.Shown("mini_game_name"));
    }

    [Fact]
    public void CollectorLevelsPlayTheirComicLevelMiniGameOrTournament()
    {
        // Current level 63 is the first unplayed level, with the collector side enabled.
        Profile(("level1-62_medal", 3), ("level63_medal", -1), ("collect_levels_enable", 1));

        Assert.Equal("Cartoon7", Play("Level_51", 63));
        Assert.Equal("Level_52", Play("Level_52", 63));
        Assert.Equal(52, GameController.Current_level_number);
        // Collector mini game level 105 loads MiniGame1_5 and becomes the current level.
        Assert.Equal("MiniGame1_5", Play("Level_105", 63));
        Assert.Equal(105, GameController.Current_level_number);
        Assert.Equal("Tournament", Play("Level_1005", 63));
        Map(105).Execute("wait 1.1");
        Assert.NotNull(Frames.Shown("map/Level_63"));
        // Unlike Play, starting at current level 63 lets a single click on Level_63 load it.
        var host = Map(63);
        host.Execute("wait 0.2");
        host.Execute("click Level_63");
        Assert.Equal("Level_63", loaded.Single());
    }
}
