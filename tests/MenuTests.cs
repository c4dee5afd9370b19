/*
 * Drives the main menu, comic, puzzle and bat scenes through host commands, then checks the shown
 * text and the properties the profile manager returns. Each test wipes data first, so players and
 * properties start empty. NewPlayer starts MainMenu, opens the create panel unless it is already
 * open, types a name, confirms it and selects the player. Later starts of a scene read the profile
 * state those commands left.
 */
using System.IO;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    /// <summary>
    /// On fresh data the create panel is already open. With existing players it is reached through
    /// PlayerButton and create_button.
    /// </summary>
    static Host NewPlayer(string name)
    {
        var host = Frames.Start("MainMenu");
        if (Host.Find("create_panel") == null) host.Do("click PlayerButton", "click create_button");
        host.Do("type input_field " + name, "click ok_button", "click select_button");
        return host;
    }

    [Fact]
    public void PlayersAreCreatedGreetedSelectedAndDeleted()
    {
        Frames.NewData();
        var host = Frames.Start("MainMenu");
        var ok = Host.Find("ok_button").GetComponent<Button>();
        Assert.NotNull(Host.Find("create_panel"));
        // OK stays disabled until a name is typed.
        Assert.False(ok.interactable);

        host.Do("type input_field Sir Lance-lot 2");
        // Spaces and the dash are dropped from the typed name.
        Assert.Equal("SirLancelot2", Host.Find("input_field").GetComponent<InputField>().text);
        Assert.True(ok.interactable);
        host.Do("click ok_button");
        Assert.Equal("SirLancelot2", Frames.Shown("player0/name"));
        Assert.Equal("SirLancelot2", CProfileManager.getCurentProfileName());

        // A name that differs only in letter case keeps OK disabled.
        host.Do("click create_button", "type input_field sirlancelot2");
        Assert.False(ok.interactable);
        host.Do("click cancel_button", "click create_button", "type input_field Ann", "click ok_button");
        Assert.Equal("Ann", Frames.Shown("player1/name"));

        // Deleting the first player moves Ann up into slot 0.
        host.Do("click player0", "click delete_button");
        Assert.Equal("Ann", Frames.Shown("player0/name"));
        host.Do("click select_button");
        Assert.Null(Host.Find("players_panel"));
        Assert.Contains("Ann", Frames.Shown("player_name"));
        Assert.Equal(LOAD_COMPLETENESS.OK, CProfileManager.loadProfile("Ann", DIFFICULTY_NAMES.NORMAL, false));
        // The deleted profile no longer loads.
        Assert.NotEqual(LOAD_COMPLETENESS.OK, CProfileManager.loadProfile("SirLancelot2", DIFFICULTY_NAMES.NORMAL, false));
    }

    [Fact]
    public void AlteredProfileIsReportedAndRemoved()
    {
        Frames.NewData();
        NewPlayer("Bob");
        NewPlayer("Eve");
        // Appending a line to Bob's stored files makes his profile altered.
        foreach (var file in Directory.GetFiles(Application.persistentDataPath, "*Bob*", SearchOption.AllDirectories))
            File.AppendAllText(file, "level50_medal=3\n");

        Frames.Start("MainMenu").Do("wait 0.1");

        // After 0.1 s, the restarted menu names Bob in the error title and lists only Eve, leaving
        // the second slot blank.
        Assert.Contains("\"Bob\"", Frames.Shown("error_panel/title"));
        Assert.Equal("Eve", Frames.Shown("player0/name"));
        Assert.Equal("", Host.Find("player1").GetComponentInChildren<Text>().text);
        Assert.NotEqual(LOAD_COMPLETENESS.OK, CProfileManager.loadProfile("Bob", DIFFICULTY_NAMES.NORMAL, false));

        // the only one: over the create panel
        foreach (var file in Directory.GetFiles(Application.persistentDataPath, "*Eve*", SearchOption.AllDirectories))
            File.AppendAllText(file, "level50_medal=3\n");
        Frames.Start("MainMenu").Do("wait 0.1");
        Assert.Contains("\"Eve\"", Frames.Shown("error_panel/title"));
        Assert.NotNull(Host.Find("create_panel"));
    }

    [Fact]
    public void ModeTogglesSwitchDifficultyKeepingTheSettings()
    {
        Frames.NewData();
        var host = NewPlayer("Bob");
        CProfileManager.setProperty("sound_volume", 70);
        CProfileManager.setProperty("isShowHint", 1);
        CProfileManager.setProperty("level1_medal", 3);

        // Switching to hard keeps sound volume and hint settings, but the level medals read 0.
        host.Do("click PlayerButton", "click mode_hard");

        Assert.Equal(DIFFICULTY_NAMES.HARD, CProfileManager.Difficulty);
        Assert.Equal(70, CProfileManager.getProperty("sound_volume"));
        Assert.Equal(1, CProfileManager.getProperty("isShowHint"));
        Assert.Equal(0, CProfileManager.getProperty("level1_medal"));
        Assert.False(Host.Find("mode_normal").GetComponent<Toggle>().isOn);
        // After two clicks on mode_normal, the toggle is on and level 1's medal reads 3 again.
        host.Do("click mode_normal", "click mode_normal");
        Assert.Equal(3, CProfileManager.getProperty("level1_medal"));
        Assert.True(Host.Find("mode_normal").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void SettingsShowTheProfileAndSaveChanges()
    {
        Frames.NewData();
        var host = NewPlayer("Bob");
        CProfileManager.setProperty("music_volume", 40);
        CProfileManager.saveProfile();
        // The menu restarts after saving, so the settings panel reads the stored music volume.
        host = Frames.Start("MainMenu");

        host.Do("click SettingsButton");
        Assert.Equal("=40", Frames.Shown("music_slider"));
        host.Do("drag sound_slider 30 0", "click show_hint_toggle", "click system_cursor_toggle", "click system_cursor_toggle");

        // Reloading from storage shows the slider and toggle changes were saved. Two clicks leave
        // the system cursor at 0.
        CProfileManager.loadProfile("Bob");
        Assert.Equal(30, CProfileManager.getProperty("sound_volume"));
        Assert.Equal(1, CProfileManager.getProperty("isShowHint"));
        Assert.Equal(40, CProfileManager.getProperty("music_volume"));
        Assert.Equal(0, CProfileManager.getProperty("isSystemCursor"));
    }

    [Fact]
    public void MenuButtonsHintsEscapeAndQuit()
    {
        Frames.NewData();
        var host = NewPlayer("Bob");

        host.Do("hover PlayButton");
        Assert.Equal(TextReplaceController.getTextByKey("hint_play"), Frames.Shown("hint_bubble/text"));
        host.Do("hover ExtrasButton");
        // The extras hint is not shown as its raw key.
        Assert.NotEqual("hint_extras", Frames.Shown("hint_bubble/text"));
        host.Do("leave PlayButton", "click PlayButton");
        // Play opens the game mode panel with only the continue button.
        Assert.NotNull(Host.Find("game_mode_panel/continue_button"));
        Assert.Null(Host.Find("game_mode_panel/buttons"));

        host.Do("key Escape");
        // Escape leaves the game mode panel open.
        Assert.NotNull(Host.Find("game_mode_panel"));
        host.Do("click continue_button");
        Assert.Equal("MapScene", Frames.Scene);

        host = Frames.Start("MainMenu").Do("click CollectLevelsButton");
        // In the default build, the collector button opens a closing panel that Escape dismisses.
        Assert.NotNull(Host.Find("collection_close_panel"));
        host.Do("key Escape");
        Assert.Null(Host.Find("collection_close_panel"));

        // With MAP_CHEATS added, the collector button opens the map at level 51.
        Frames.Start("MainMenu", BUILDS_TYPE.STANDART | BUILDS_TYPE.COLLECTION | BUILDS_TYPE.MAP_CHEATS).Do("click CollectLevelsButton");
        Assert.Equal("MapScene", Frames.Scene);
        Assert.Equal(51, GameController.Current_level_number);

        // Quitting makes Execute return false.
        Assert.False(Frames.Start("MainMenu").Execute("click QuitButton"));
    }

    [Fact]
    public void StandardBuildHidesTheCollectorButtons()
    {
        Frames.NewData();
        NewPlayer("Bob");
        // A STANDART-only build hides the collector and awards buttons.
        Frames.Start("MainMenu", BUILDS_TYPE.STANDART);
        Assert.Null(Host.Find("CollectLevelsButton"));
        Assert.Null(Host.Find("AwardsButton"));
        Assert.NotNull(Host.Find("PlayButton"));
    }
}

public class ComicPuzzleTests
{
    [Fact]
    public void ComicShowsPagesAndGoesOn()
    {
        Frames.NewData();
        CProfileManager.createProfile("Bob");
        var host = Frames.Start("Cartoon2");
        host.Do("wait 0.3");
        // After 0.3 s, the first page's text and picture are shown.
        Assert.Equal(TextReplaceController.getTextByKey("Cartoon2_1"), Frames.Shown("text1"));
        Assert.Equal("[cartoon2_1]", Frames.Shown("page1/picture"));

        host.Do("click next_button", "wait 0.3");
        Assert.Equal(TextReplaceController.getTextByKey("Cartoon2_2"), Frames.Shown("text1"));
        // The second click shows page 2's picture and the third text after 0.6 s.
        host.Do("click next_button", "wait 0.6");
        Assert.Equal("[cartoon2_2]", Frames.Shown("page2/picture"));
        Assert.Equal(TextReplaceController.getTextByKey("Cartoon2_3"), Frames.Shown("text1"));
        // Left alone for 10 s, the comic moves on to the map. The close button goes there at once.
        host.Do("wait 10");
        Assert.Equal("MapScene", Frames.Scene);

        Frames.Start("Cartoon2").Do("click close_button");
        Assert.Equal("MapScene", Frames.Scene);
    }

    [Fact]
    public void PageWithAProfilePropertyShowsOnlyWhenSet()
    {
        Frames.NewData();
        CProfileManager.createProfile("Bob");
        var host = Frames.Start("Cartoon9");
        // Without collect_levels_enable, Cartoon9 holds 2 comic pages.
        Assert.Equal(2, Host.Find("Cartoon9").GetComponent<CartoonController>().comics.Count);

        CProfileManager.setProperty("collect_levels_enable", 1);
        Frames.Start("Cartoon1");
        // With the property set, Cartoon1 holds 3 pages and continues to Level_1.
        Assert.Equal(3, Host.Find("Cartoon1").GetComponent<CartoonController>().comics.Count);
        Assert.Equal("Level_1", Host.Find("Cartoon1").GetComponent<CartoonController>().next_scene);
    }

    [Fact]
    public void PuzzleClearsTheAttentionAndHidesCollectedParts()
    {
        Frames.NewData();
        CProfileManager.createProfile("Bob");
        CProfileManager.setProperty("puzzle_attention", 1);
        CProfileManager.setProperty("puzzle_part2", 1);

        Frames.Start("PuzzleScene");

        // Starting the puzzle clears the attention flag. A collected part is hidden and an
        // uncollected one is shown.
        Assert.Equal(0, CProfileManager.getProperty("puzzle_attention"));
        Assert.Null(Frames.Shown("puzzle_part2"));
        Assert.Equal("[puzzle_part3]", Frames.Shown("puzzle_part3"));
    }
}

public class BatGameTests
{
    [Fact]
    public void BatsAreShotAndTheBestResultIsSaved()
    {
        Frames.NewData();
        CProfileManager.createProfile("Bob");
        var host = Frames.Start("MiniGame1_2");

        // A click at the start downs no bat. After 3 s a head click downs one, and the score shows
        // 300.
        host.Do("click bat1/body/head");
        Assert.Equal(0, Host.Find("bat1").GetComponent<Bat>().down_bat_count);
        host.Do("wait 3", "click bat1/body/head");
        Assert.Equal(1, Host.Find("bat1").GetComponent<Bat>().down_bat_count);
        Assert.Contains("300", Frames.Shown("score"));

        host.Do("wait 12");
        Assert.Null(Host.Find("bat1/body/fly_bag"));
        Assert.NotEqual("[bag]", Frames.Shown("bat2/ground_bag"));
        // A wing click on the second bat raises the score to 450.
        host.Do("click bat2/body/wings");
        Assert.Contains("450", Frames.Shown("score"));
        host.Do("wait 30");

        Assert.Equal("MapScene", Frames.Scene);
        // After the game ends, the map is shown and level 102 stores one completion, 2 bats and
        // the 450 total.
        Assert.Equal(1, CProfileManager.getProperty("level102_complete_count"));
        Assert.Equal(2, CProfileManager.getProperty("level102_best_bat"));
        Assert.Equal(450, CProfileManager.getProperty("level102_best_total"));
    }
}
