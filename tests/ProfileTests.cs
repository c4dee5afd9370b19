/*
 * Tests for saved profile data and for the bat shooting level that writes its results into it.
 * FreshData gives each test its own empty folder and points Application.persistentDataPath at it,
 * so files saved by other tests or runs can't leak in. The bat tests build two bats in code, fire
 * simulated mouse clicks at their colliders on a fixed timeline, and check the score text and the
 * level records stored in the profile.
 */
using System.IO;
using System.Runtime.CompilerServices;
using game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ProfileTests
{
    /// <summary>
    /// The folder is named after the calling test through CallerMemberName and is deleted with its
    /// contents before it becomes the data path.
    /// </summary>
    static string FreshData([CallerMemberName] string test = "")
    {
        var dir = Path.Combine(Path.GetTempPath(), "program-tests", test);
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Application.persistentDataPath = dir;
        return dir;
    }

    [Fact]
    public void CurrentProfileComesBackInTheNextRun()
    {
        var dir = FreshData();
        CProfileManager.createProfile("cid");
        CProfileManager.Difficulty = DIFFICULTY_NAMES.HARD;
        CProfileManager.setProperty("level1_medal", 2);
        CProfileManager.saveProfile();

        // Pointing the data path at an empty subfolder makes the profile look absent and the
        // property read 0, so the values checked after switching back must come from what
        // saveProfile wrote into dir.
        Application.persistentDataPath = Path.Combine(dir, "elsewhere");
        Assert.False(CProfileManager.isExist());
        Assert.Equal(0, CProfileManager.getProperty("level1_medal"));
        Application.persistentDataPath = dir;

        Assert.Equal("cid", CProfileManager.getCurentProfileName());
        Assert.Equal(DIFFICULTY_NAMES.HARD, CProfileManager.Difficulty);
        Assert.Equal(2, CProfileManager.getProperty("level1_medal"));
    }

    // two bats: each flies down for 1 s, grabs its bag and flies up for 1 s
    static BatShootingController BatGame(out Bat a, out Bat b)
    {
        BatShootingController game = null;
        Bat first = null, second = null;
        Frames.Load(() =>
        {
            game = new GameObject("game").AddComponent<BatShootingController>();
            game.score_text = new GameObject("score").AddComponent<Text>();
            // Bat a is silver, with its bag at (0,0) and its body hit box at (100,0); bat b is
            // bronze, with both boxes 300 units higher.
            first = MakeBat("a", new Vector3(0, 0, 0), new Vector3(100, 0, 0), true);
            second = MakeBat("b", new Vector3(0, 300, 0), new Vector3(100, 300, 0), false);
            game.bats.Add(first);
            game.bats.Add(second);
        });
        a = first; b = second;
        return game;
    }

    /// <summary>
    /// Creates every child object the Bat fields point to, adds the single body hit box to either
    /// the silver or the bronze list, and sets the timers, with max_fly_timer 1 matching the
    /// one-second flights.
    /// </summary>
    static Bat MakeBat(string name, Vector3 bag, Vector3 body, bool silver)
    {
        var bat = new GameObject(name).AddComponent<Bat>();
        bat.gameObject.AddComponent<AudioSource>();
        GameObject Child(string child) { var go = new GameObject(child); go.transform.SetParent(bat.transform); return go; }
        bat.body = Child("body");
        bat.body.AddComponent<Animator>();
        bat.ground_bag = Child("ground_bag");
        bat.fly_bag = Child("fly_bag");
        bat.shadow = Child("shadow");
        bat.start_bat_position = (RectTransform)Child("start").transform;
        bat.start_bat_position.anchoredPosition = new Vector2(0, 200);
        bat.end_bat_position = (RectTransform)Child("end").transform;
        bat.web = Child("web").AddComponent<Image>();
        bat.bag_collider = Child("bag_hit").AddComponent<BoxCollider2D>();
        bat.bag_collider.transform.position = bag;
        var hit = Child("body_hit").AddComponent<BoxCollider2D>();
        hit.transform.position = body;
        (silver ? bat.silver_collider : bat.bronze_collider).Add(hit);
        bat.start_pause_timer = 0.1f; bat.max_fly_timer = 1; bat.pause_timer = 0.1f; bat.death_timer = 0.2f; bat.bagfall_timer = 0.1f;
        return bat;
    }

    static void Shoot(Vector3 at)
    {
        // A click is the mouse position plus a button-down, used up by one frame of 1/30 s.
        Input.mousePosition = at;
        Input.SetMouseButtonDown(0);
        Frames.Run(1f / 30);
    }

    // b is shot down at 0.5 s (150), a's bag at 1.5 s (500), a at 2.6 s (300); both escape by 5 s
    static void PlayRound()
    {
        var game = BatGame(out var a, out var b);
        Frames.Run(0.5f);
        Shoot(new Vector3(100, 300, 0));
        Assert.Equal("Score: 150", game.score_text.text);
        Frames.Run(1f);
        Shoot(new Vector3(0, 0, 0));
        Assert.Equal("Score: 650", game.score_text.text);
        Assert.Equal(1, a.down_bag_count);
        Frames.Run(1.1f);
        Shoot(new Vector3(100, 0, 0));
        // The total 950 is 150 for bronze b, plus 500 for the bag of a, plus 300 for silver a.
        Assert.Equal("Score: 950", game.score_text.text);
        Assert.Equal(1, a.down_bat_count);
        Frames.Run(3f);
    }

    [Fact]
    public void BatGameScoresShotsAndSavesTheBestWhenAllBatsEscape()
    {
        FreshData();
        CProfileManager.createProfile("dan");
        GameController.Current_level_number = 101;
        CProfileManager.setProperty("level101_best_total", 5000);
        // Each scene load adds an object named map, and the handler is removed in finally so it
        // can't reach later tests.
        UnityAction<Scene, LoadSceneMode> map = (s, m) => new GameObject("map");
        SceneManager.sceneLoaded += map;
        try
        {
            PlayRound();
            // Once the round ends, MapScene is expected to be active and one completion counted;
            // 950 doesn't beat the stored 5000, so best_total stays and best_bat stays 0.
            Assert.Equal("MapScene", SceneManager.GetActiveScene().name);
            Assert.Equal(1, CProfileManager.getProperty("level101_complete_count"));
            Assert.Equal(5000, CProfileManager.getProperty("level101_best_total"));
            Assert.Equal(0, CProfileManager.getProperty("level101_best_bat"));

            // With the record lowered to 900, the second 950 round replaces it and stores 2 bats
            // and 1 bag as the best; since a.down_bat_count alone was 1, best_bat counts the hits
            // on both bats.
            CProfileManager.setProperty("level101_best_total", 900);
            PlayRound();
            Assert.Equal(2, CProfileManager.getProperty("level101_complete_count"));
            Assert.Equal(950, CProfileManager.getProperty("level101_best_total"));
            Assert.Equal(2, CProfileManager.getProperty("level101_best_bat"));
            Assert.Equal(1, CProfileManager.getProperty("level101_best_bag"));
        }
        finally { SceneManager.sceneLoaded -= map; }
    }
}
