/*
 * Plays the level scenes through the Host's text commands (click, rclick, hover, leave, key, wait)
 * and checks what the screen shows, the level's counts and the profile after each step. Each start
 * makes a fresh data folder and a new profile, so tests share no saved data, but later steps
 * inside one test build on earlier ones. State is read through CLevelController.Instance,
 * CUnitController.Instance and CLevelTiming.Instance. The numbers follow one layout: food 60, wood
 * 40, gold 30 and mana 0 at the start, a tree, wolves in front of the lumbercamp, a bridge and a
 * mana altar.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// the level from the start: Level_N as the example builds it, played through the host's commands
public class LevelTests
{
    // Level_N for a fresh player with these profile properties set to 1
    static Host Start(int level = 3, string build = "STANDART,COLLECTION", DIFFICULTY_NAMES difficulty = DIFFICULTY_NAMES.NORMAL, params string[] properties)
    {
        // A new folder on each call keeps the PlayerPrefs and profiles of an earlier test, or of
        // an earlier Start in the same test, out of this one.
        Frames.NewData();
        CProfileManager.createProfile("tester");
        CProfileManager.Difficulty = difficulty;
        // Properties go into the profile before the scene loads, so the level reads them as it
        // starts. The bonus tests rely on this.
        foreach (var p in properties) CProfileManager.setProperty(p, 1);
        return Frames.Start("Level_" + level, Host.ParseBuild(build));
    }

    static CLevelController Level { get { return CLevelController.Instance; } }
    /// <summary>
    /// Looks up the count by sprite name through ResourceList.getValue, so a resource never gained
    /// reads 0.
    /// </summary>
    static int Count(string item) { return Level.resource.getValue(item); }
    /// <summary>
    /// Searches the held resources first and then the base ones, so a base resource that is not yet
    /// a key still resolves. First throws when neither holds the name.
    /// </summary>
    static Sprite Item(string name) { return Level.resource.Keys.Concat(Level.BaseResources).First(s => s.name == name); }
    static CUniversalObject Thing(string name) { return Level.getUniObject(name); }
    /// <summary>
    /// Workers are numbered from 1: Worker(1) is the first entry of getWorkers.
    /// </summary>
    static CWorker Worker(int n) { return CUnitController.Instance.getWorkers()[n - 1]; }
    static string Text(string key) { return TextReplaceController.getTextByKey(key); }

    // wolves driven off, then the lumbercamp built: wood 10, gold 10 left
    static void BuildCamp(Host host)
    {
        // The wolves take 9.5 s to clear, and the lumbercamp takes 12.5 s to build. Upgrade 0
        // marks the first level built.
        host.Do("click wolves", "wait 9.5", "click lumbercamp", "wait 12.5");
        Assert.Equal(0, Host.Find("lumbercamp").GetComponent<UpgradeBuilding>().Upgrade);
    }

    // the panels after the level is complete: fireworks, each dialog line a click, the result
    static void ClickThroughDialog(Host host)
    {
        int lines = 0;
        while (Text("level_end_dialog" + (lines + 1)) != "level_end_dialog" + (lines + 1)) lines++;
        // The 3.2 s let the fireworks pass before the first dialog line is on screen.
        host.Do("wait 3.2");
        for (int i = 0; i < lines; i++)
        {
            Assert.Equal(Text("level_end_dialog" + (i + 1)), Frames.Shown("dialog_panel/line"));
            host.Do("click dialog_panel");
        }
        // After the last click the dialog panel is gone. The result panel needs a further 1.1 s to
        // appear.
        Assert.Null(Host.Find("dialog_panel"));
        host.Do("wait 1.1");
        Assert.NotNull(Host.Find("level_result_panel"));
    }

    [Fact]
    public void LevelStartsWithItsResourcesNumberAndReachableMarks()
    {
        Start(level: 7);

        // Food 60, wood 40, gold 30 and mana 0 are the base numbers the later tests compute from.
        Assert.Equal(new[] { "60", "40", "30", "0" }, new[] { "food", "wood", "gold", "mana" }.Select(r => Frames.Shown("resources/" + r)));
        Assert.Equal(TextReplaceController.getTextWithParameter("Level", 7), Frames.Shown("level_number"));
        // The green mark shows the tree and the wolves can be reached at once. The lumbercamp
        // beyond the wolves has no mark at all.
        Assert.Equal("[mark_green]", Frames.Shown("tree/reachable_mark/enough"));
        Assert.Equal("[mark_green]", Frames.Shown("wolves/reachable_mark/enough"));
        Assert.Null(Host.Find("lumbercamp/reachable_mark"));
        // 40/50 is the wood held against the 50 the first objective asks for.
        Assert.Equal("40/50", Frames.Shown("objective1"));
    }

    [Fact]
    public void WorkerGathersTheTreeAndCarriesTheWoodHome()
    {
        var host = Start();
        // A short hover opens the bubble with the title, the need and the income. A white need
        // text means the price can be paid, and a green hit circle means a worker can get there.
        host.Do("hover tree", "wait 0.3");
        Assert.Equal(Text("title_tree"), Frames.Shown("bubble/title"));
        Assert.Equal("food 10", Frames.Shown("bubble/need"));
        Assert.Equal("wood 20", Frames.Shown("bubble/income"));
        Assert.Equal(Color.white, Host.Find("bubble/need").GetComponent<Text>().color);
        Assert.Equal(CommonIncludes.ConvertColor(0, 255, 0, 255), Host.Find("hit_circle").GetComponent<SpriteRenderer>().color);

        // The price is paid at the click, before any worker arrives: food 60 - 10 = 50. The V
        // marker shows the tree is booked.
        host.Do("click tree");
        Assert.Equal("50", Frames.Shown("resources/food"));
        Assert.Equal("[marker_V]", Frames.Shown("tree/marker_V"));
        // After 3.5 s the worker chops. After 2 s more it walks back with the bag and the tree
        // shows its second picture. After 3 s more the wood is in: 40 + 20 = 60, shown as a
        // floating 20 with the wood icon.
        host.Do("wait 3.5");
        Assert.True(Worker(1).getCurrentStateInfo().IsName("chop"));
        Assert.NotNull(Frames.Shown("tree/timing"));
        host.Do("wait 2");
        Assert.True(Worker(1).is_bag && Worker(1).getCurrentStateInfo().IsName("GoBackWithBag"));
        Assert.Equal("[tree_2]", Frames.Shown("tree/main_image"));
        host.Do("wait 3");
        Assert.Equal("60", Frames.Shown("resources/wood"));
        Assert.Equal("20", Frames.Shown("income_text(Clone)"));
        Assert.Equal("[wood]", Frames.Shown("income_text(Clone)/icon"));
    }

    [Fact]
    public void RefusalsSendNobodyAndARecallGivesThePriceBack()
    {
        var host = Start();
        // EnoughAndConsiderPrice takes all 60 food, so the tree's food 10 cannot be paid. The need
        // turns red, no worker is sent and no marker shows.
        Level.EnoughAndConsiderPrice(new ResourceList(Item("food"), 60));
        host.Do("click tree");
        Assert.Equal("food 10", Frames.Shown("bubble/need"));
        Assert.Equal(Color.red, Host.Find("bubble/need").GetComponent<Text>().color);
        Assert.Null(Worker(1).getTarget());
        Assert.Null(Frames.Shown("tree/marker_V"));

        // The lumbercamp lies beyond the wolves, so the click only shows road_blocked and takes no
        // wood.
        host.Do("click lumbercamp");
        Assert.Equal(Text("road_blocked"), Frames.Shown("bubble/title"));
        Assert.Equal("40", Frames.Shown("resources/wood"));

        Level.AddResources(Item("food"), 60);
        // With food back at 60, the click takes it to 50. The right click while the worker walks
        // gives the 10 back and frees the worker, and 1.5 s later the worker stands at (-6, 0, 0).
        host.Do("click tree", "wait 1");
        Assert.Equal(50, Count("food"));
        host.Do("rclick tree");
        Assert.Equal(60, Count("food"));
        Assert.Null(Worker(1).getTarget());
        Assert.Null(Frames.Shown("tree/marker_V"));
        host.Do("wait 1.5");
        Assert.Equal(new Vector3(-6, 0, 0), Worker(1).transform.position);
    }

    [Fact]
    public void DangerBlocksTheRoadBeyondItUntilCleared()
    {
        var host = Start();
        var camp = Thing("lumbercamp");
        // While the wolves stand, UnitCanCome says no worker can reach the camp's place, and
        // hovering the camp draws the hit circle red.
        Assert.False(CUnitController.Instance.UnitCanCome(camp.place_pos, E_PEOPLE_TYPE.E_WORKER));
        host.Do("hover lumbercamp");
        Assert.Equal(Color.red, Host.Find("hit_circle").GetComponent<SpriteRenderer>().color);

        // Clearing the wolves ends their stages (current_stage -1) and removes their picture, and
        // the camp becomes reachable.
        host.Do("leave lumbercamp", "click wolves", "wait 9.5");
        Assert.Equal(-1, Thing("wolves").config.current_stage);
        Assert.Null(Host.Find("wolves/main_image"));
        Assert.Equal("[mark_green]", Frames.Shown("lumbercamp/reachable_mark/enough"));

        // the wolves come back while a worker is on its way: it flees home and the price comes back
        host.Do("click lumbercamp", "wait 0.5");
        // The camp's price came off at the click: wood 40 - 30 = 10.
        Assert.Equal(10, Count("wood"));
        // setCurentDanger(true) brings the wolves back, and the camp's mark goes. 1.2 s later the
        // walking worker is scared and has no target, and the 30 wood are back, 40 in all.
        Thing("wolves").setCurentDanger(true);
        Assert.Null(Host.Find("lumbercamp/reachable_mark"));
        host.Do("wait 1.2");
        Assert.True(Worker(1).isWorkerScary());
        Assert.Null(Worker(1).getTarget());
        Assert.Equal(40, Count("wood"));
    }

    [Fact]
    public void TimedStageRunsByItselfAndTwoWorkersPayTheBridgeStepByStep()
    {
        var host = Start();
        host.Do("wait 10");
        // The altar's timed stage starts by itself. At 10 s its slider is near 0.5, since the
        // stage takes about 20 s of running time.
        Assert.Equal(0.5f, Host.Find("mana_altar/timing").GetComponent<Slider>().value, 1);
        // a pause with time running, as after the level's end, holds the work
        float half = Host.Find("mana_altar/timing").GetComponent<Slider>().value;
        // game_pause with Time still running holds the slider to within 0.001 over 5 s, so the
        // stage counts only unpaused time.
        Level.game_pause = true;
        host.Do("wait 5");
        Assert.Equal(half, Host.Find("mana_altar/timing").GetComponent<Slider>().value, 3);
        Level.game_pause = false;
        // 10.2 s more finish the 20 s stage, and the altar moves on to press_stage.
        host.Do("wait 10.2");
        Assert.Equal("press_stage", Thing("mana_altar").config.getCurrentStage().StageName);

        host.Do("hover bridge");
        // Each bridge step needs wood 2 and food 1, which the start's resources cover, so the text
        // is white.
        Assert.Equal("wood 2, food 1", Frames.Shown("bubble/need"));
        Assert.Equal(Color.white, Host.Find("bubble/need").GetComponent<Text>().color);
        // Two clicks book two workers and two right clicks recall both. Two more clicks book them
        // again.
        host.Do("click bridge", "click bridge", "rclick bridge", "rclick bridge");
        Assert.Null(Worker(1).getTarget());
        Assert.Null(Worker(2).getTarget());
        host.Do("click bridge", "click bridge");
        Assert.NotNull(Worker(1).getTarget());
        Assert.NotNull(Worker(2).getTarget());
        // Unlike the tree, the bridge takes nothing at the booking: this stage pays step by step
        // as it works.
        Assert.Equal(40, Count("wood"));
        host.Do("wait 3.3");
        // Part way through, wood lies between the start and the end. By 5.3 s it is 40 - 20 = 20
        // and food is 60 - 10 = 50, which is ten steps of wood 2 and food 1. The bridge is then
        // done (stage -1), drawn and counted 1/1 for the second objective.
        Assert.InRange(Count("wood"), 21, 38);
        host.Do("wait 2");
        Assert.Equal(20, Count("wood"));
        Assert.Equal(50, Count("food"));
        Assert.Equal(-1, Thing("bridge").config.current_stage);
        Assert.Equal("[bridge]", Frames.Shown("bridge/main_image"));
        Assert.Equal("1/1", Frames.Shown("objective2"));

        // a stage that starts when all its workers are there
        host = Start();
        // With isPapallelWorks off, the stage waits for both workers, and it still ends within 5.3
        // s.
        Thing("bridge").config.arr_stage[0].isPapallelWorks = false;
        host.Do("click bridge", "click bridge", "wait 5.3");
        Assert.Equal(-1, Thing("bridge").config.current_stage);
    }

    [Fact]
    public void UpgradeBuildingRisesToTheLevelsCountAndBreaks()
    {
        // The CHEATS build lets Alpha2 and Alpha3 add wood and gold further down.
        var host = Start(build: "STANDART,CHEATS");
        var camp = Thing("lumbercamp");
        var upgrade = camp.GetComponent<UpgradeBuilding>();
        BuildCamp(host);
        // A finished camp counts one building and sets lumbercamp_built and lumbercamp_level1 to
        // 1. The next stage, the first upgrade, asks gold 20.
        Assert.Equal(1, Level.buildings_built);
        Assert.Equal(1, Count("lumbercamp_built"));
        Assert.Equal(1, Count("lumbercamp_level1"));
        Assert.Equal("[lumbercamp_1]", Frames.Shown("lumbercamp/main_image"));
        Assert.Equal(20, camp.config.getCurrentStage().Need.Resources.getValue("gold"));

        // Alpha2 and Alpha3 add 50 wood and 50 gold (see the cheat test), so wood is 10 + 50 = 60.
        // The upgrade click takes 20 of it, leaving 40.
        host.Do("key Alpha2", "key Alpha3", "click lumbercamp");
        Assert.Equal(40, Count("wood"));
        host.Do("wait 11");
        // 11 s later Upgrade is 1 and the picture is lumbercamp_2. The next upgrade asks wood 30,
        // paid from the 40.
        Assert.Equal(1, upgrade.Upgrade);
        Assert.Equal("[lumbercamp_2]", Frames.Shown("lumbercamp/main_image"));
        Assert.Equal(30, camp.config.getCurrentStage().Need.Resources.getValue("wood"));

        host.Do("click lumbercamp", "wait 11");
        // At Upgrade 2 the top picture shows, the stage can no longer be pressed and
        // lumbercamp_max is set. A click then sends no worker.
        Assert.Equal(2, upgrade.Upgrade);
        Assert.Equal("[lumbercamp_3]", Frames.Shown("lumbercamp/main_image"));
        Assert.True(camp.config.getCurrentStage().not_press);
        Assert.Equal(1, Count("lumbercamp_max"));
        // upgrades[1] is the second upgrade, whose wood price of 30 is what the stage asked
        // before.
        Assert.Equal(30, upgrade.upgrades[1].price.getValue("wood"));
        host.Do("click lumbercamp", "wait 0.5");
        Assert.Null(Worker(1).getTarget());

        // breakBuilding takes Upgrade to -1, makes the stage pressable again at wood 30 and clears
        // every lumbercamp_level item. The build-place picture comes back within 0.1 s.
        upgrade.breakBuilding();
        Assert.Equal(-1, upgrade.Upgrade);
        Assert.False(camp.config.getCurrentStage().not_press);
        Assert.Equal(30, camp.config.getCurrentStage().Need.Resources.getValue("wood"));
        Assert.Equal(0, Count("lumbercamp_level1") + Count("lumbercamp_level2") + Count("lumbercamp_level3"));
        host.Do("wait 0.1");
        Assert.Equal("[buildplace]", Frames.Shown("lumbercamp/main_image"));
    }

    [Fact]
    public void YankeeBuildingMakesMoreOfTheWoodItsCarriersBring()
    {
        var host = Start();
        BuildCamp(host);
        // The hover title is add_worker. After the click the first worker walks in and is hidden
        // by 4.8 s, and the button turns to stop_working.
        host.Do("hover worker_button");
        Assert.Equal(Text("add_worker"), Frames.Shown("bubble/title"));
        host.Do("click worker_button", "wait 4.8");
        Assert.False(Worker(1).isVisible());
        Assert.Equal("stop_working", Host.Find("worker_button").GetComponent<ButtonBubble>().Title);

        // the tree's 20 wood go to the store and come out as 30; 20 more come free after 10 s
        int wood = Count("wood");
        // Worker(1) stays inside the camp, so Worker(2) carries the tree's wood. 16 s cover its
        // trip and the camp's 10 s, and it ends with no bag.
        host.Do("click tree", "wait 16");
        Assert.Equal(wood + 30 + 20, Count("wood"));
        Assert.False(Worker(2).is_bag);

        // A second click lets the worker out: it is visible and free, and the button reads
        // add_worker again.
        host.Do("click worker_button");
        Assert.True(Worker(1).isVisible());
        Assert.Null(Worker(1).getTarget());
        Assert.Equal("add_worker", Host.Find("worker_button").GetComponent<ButtonBubble>().Title);
    }

    [Fact]
    public void ObjectivesMetCompleteTheLevelAndTheProfileGetsTheResult()
    {
        var host = Start();
        // Two clicks build the bridge for the second objective, and two trips to the tree bring
        // wood to 40 - 20 + 20 + 20 = 60, past the 50 asked. The level then ends with the workers
        // dancing and fireworks.
        host.Do("click bridge", "click bridge", "wait 6", "click tree", "wait 6", "click tree", "wait 10");
        Assert.True(Worker(1).getCurrentStateInfo().IsName("dance"));
        Assert.NotNull(Host.Find("fireworks"));
        ClickThroughDialog(host);

        var timer = CLevelTiming.Instance.game_main_timer;
        // The total the panel counts up to is five points per collected resource plus 10000.
        int sum = Level.all_level_resource.summaryValues(), total = sum * 5 + 10000;
        // Time shows as minutes and two-digit seconds of the main timer: 75.4 s gives 1:15.
        Assert.Equal(TextReplaceController.getTextWithParameter("Time", string.Format("{0}:{1:00}", (int)timer / 60, (int)timer % 60)), Frames.Shown("level_result_panel/time"));
        Assert.Equal(TextReplaceController.getTextWithParameter("Resources_Collected", sum), Frames.Shown("level_result_panel/resources"));
        Assert.Equal(TextReplaceController.getTextWithParameter("Buildings_Constructed", 0), Frames.Shown("level_result_panel/buildings"));
        // Finished inside the gold time, so only the gold medal shows.
        Assert.Equal("[medal_gold]", Frames.Shown("level_result_panel/gold"));
        Assert.Null(Frames.Shown("level_result_panel/silver"));
        // The total appears only after its count-up, hence the 2 s wait.
        host.Do("wait 2");
        Assert.Equal(TextReplaceController.getTextWithParameter("Total", total), Frames.Shown("level_result_panel/total"));

        // The result lands in the profile: medal 3 for gold, completion count 1, last and best
        // time and total, the game total, two awards and last_competed_level 3. level4_medal reads
        // -1.
        var expected = new Dictionary<string, int> { { "level3_medal", 3 }, { "level4_medal", -1 }, { "level3_complete_count", 1 }, { "level3_last_time", (int)timer },
            { "level3_best_time", (int)timer }, { "level3_last_total", total }, { "level3_best_total", total }, { "full_game_total", total }, { "award8_", 1 },
            { "award16_", Level.all_level_resource.getValue("wood") }, { "last_competed_level", 3 } };
        // Key and value are joined so that a failure names the property that differs.
        foreach (var pair in expected) Assert.Equal(pair.Key + "=" + pair.Value, pair.Key + "=" + CProfileManager.getProperty(pair.Key));
        // Loading the profile again shows the values were stored and not only held in memory.
        CProfileManager.loadProfile("tester");
        Assert.Equal(3, CProfileManager.getProperty("level3_medal"));

        host.Do("click continue");
        Assert.Equal("MapScene", Frames.Scene);
    }

    [Fact]
    public void PointsReachedOpenTheBonusSceneWhereTheChosenBonusGoesIntoTheProfile()
    {
        // Level 1 with bonus1_ already owned, and full_game_total set to the first point level.
        var host = Start(level: 1, build: "STANDART,CHEATS", properties: "bonus1_");
        CProfileManager.setProperty("full_game_total", BonusScene.point_levels[0]);
        // Return in the CHEATS build completes the level at once.
        host.Do("key Return");
        ClickThroughDialog(host);
        host.Do("click continue");
        // continue leads to BonusScene instead of the map. The owned bonus1 is not offered there,
        // and bonus2 is.
        Assert.Equal("BonusScene", Frames.Scene);
        Assert.Null(Host.Find("bonus1"));
        Assert.Equal(Text("title_bonus2"), Frames.Shown("bonus2/title"));

        // Choosing bonus2 returns to the map and stores bonus2_ 1 and current_point_level 1.
        host.Do("click bonus2");
        Assert.Equal("MapScene", Frames.Scene);
        CProfileManager.loadProfile("tester");
        Assert.Equal(new[] { 1, 1 }, new[] { "bonus2_", "current_point_level" }.Select(CProfileManager.getProperty));
        // The next level finished goes back to the map, with no second BonusScene.
        host.Do("click Level_2", "key Return");
        ClickThroughDialog(host);
        host.Do("click continue");
        Assert.Equal("MapScene", Frames.Scene);
    }

    [Fact]
    public void MedalsFallOnTimeAndDayTurnsToNightUnlessFrozen()
    {
        var host = Start(level: 1);
        var timing = CLevelTiming.Instance;
        // At 45 s the gold medal's fill is the share of the 90 s gold time left, (90 - 45) / 90 =
        // 0.5, and night is 60 - 45 = 15 s away.
        host.Do("wait 45");
        float fill = Host.Find("gold_medal").GetComponent<Image>().fillAmount;
        Assert.Equal((90 - Time.time) / 90, fill, 3);
        Assert.Equal(60 - Time.time, timing.getSecondToNextNight(), 3);

        // setFreezePause(true) for 20 s holds both clocks: the fill stays, the freeze overlay is
        // opaque and snow falls.
        timing.StartCoroutine(timing.setFreezePause(true));
        host.Do("wait 20");
        Assert.Equal(fill, Host.Find("gold_medal").GetComponent<Image>().fillAmount);
        Assert.Equal(1f, Host.Find("freeze").GetComponent<Image>().color.a, 1);
        Assert.True(Host.Find("snow").GetComponent<ParticleSystem>().isPlaying);
        timing.StartCoroutine(timing.setFreezePause(false));

        // addDayNightTimers(10, 0) adds 10 s to the day: the 15 s left at the freeze plus 10 gives
        // 25, though Time.time is now 65.
        timing.addDayNightTimers(10, 0);
        Assert.Equal(70 - 45, timing.getSecondToNextNight(), 0);
        // 29 s later, at 94 s, it is night and the darkness sprite is tinted (0.625, 0.625, 1).
        host.Do("wait 29");
        Assert.False(timing.day_or_night);
        Assert.Equal(new Color(0.625f, 0.625f, 1f, 1f), Host.Find("darkness").GetComponent<SpriteRenderer>().color);
        // The gold medal falls at 90 + 20 frozen = 110 s. So at 111 s the medal is 2, its icon is
        // gone and the star plays fall.
        host.Do("wait 17");
        Assert.Equal(2, timing.medal);
        Assert.Null(Host.Find("gold_medal"));
        Assert.True(Host.Find("gold_star").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("fall"));
        // 80 s more end silver. After 60 s more the bronze icon is gone, but the medal stays 1.
        host.Do("wait 80");
        Assert.Equal(1, timing.medal);
        Assert.Null(Host.Find("silver_medal"));
        host.Do("wait 60");
        Assert.Null(Host.Find("bronze_medal"));
        Assert.Equal(1, timing.medal);
    }

    [Fact]
    public void MedalsStayOnEasyAndLastATenthLongerOnHard()
    {
        // On EASY, 300 s never cost the gold medal.
        Start(level: 1, difficulty: DIFFICULTY_NAMES.EASY).Do("wait 300");
        Assert.Equal(3, CLevelTiming.Instance.medal);
        Assert.NotNull(Host.Find("gold_medal"));

        // On HARD the gold time is a tenth longer, 90 * 1.1 = 99 s, so the medal is 3 at 98 s and
        // 2 by 99.2 s.
        var host = Start(level: 1, difficulty: DIFFICULTY_NAMES.HARD).Do("wait 98");
        Assert.Equal(3, CLevelTiming.Instance.medal);
        host.Do("wait 1.2");
        Assert.Equal(2, CLevelTiming.Instance.medal);
    }

    [Fact]
    public void InGameMenuPausesAsksAndLeavesAndTheTutorialStaysOnScreen()
    {
        // The STANDART build alone has no help button, and its menu has no guide button.
        var host = Start(build: "STANDART");
        Assert.Null(Host.Find("help_button"));
        // Escape opens the menu and stops time (timeScale 0). continue brings timeScale back to 1
        // and unpauses.
        host.Do("key Escape");
        Assert.NotNull(Host.Find("in_game_menu"));
        Assert.Equal(0, Time.timeScale);
        Assert.Null(Host.Find("in_game_menu/guide_button"));
        host.Do("click continue");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Level.game_pause);

        bool clicked = false;
        // The panel sits at x 4 for a point at x 7, and clicking it calls the action. An empty key
        // hides it.
        Level.showTutorial("tutorial_tree", new Vector3(7, 0, 0), () => clicked = true);
        Assert.Equal(Text("tutorial_tree"), Frames.Shown("tutorial_panel/text"));
        Assert.Equal(4, Host.Find("tutorial_panel").transform.position.x, 3);
        host.Do("click tutorial_panel");
        Assert.True(clicked);
        Level.showTutorial("", Vector3.zero);
        Assert.Null(Host.Find("tutorial_panel"));

        var before = Level;
        // restart asks with RestartSceneMessage. On yes it loads Level_3 again with a new
        // controller and time running.
        host.Do("key Escape", "click restart");
        Assert.Equal(Text("RestartSceneMessage"), Frames.Shown("simple_panel/title"));
        host.Do("click yes_button");
        Assert.Equal("Level_3", Frames.Scene);
        Assert.NotSame(before, Level);
        Assert.Equal(1, Time.timeScale);

        // map asks with MapSceneMessage and goes to MapScene.
        host.Do("key Escape", "click map");
        Assert.Equal(Text("MapSceneMessage"), Frames.Shown("simple_panel/title"));
        host.Do("click yes_button");
        Assert.Equal("MapScene", Frames.Scene);
    }

    [Fact]
    public void GuideShowsEachLevelsTasksAdviceHintAndStrategy()
    {
        // The help button pauses the game and lists levels 1 to 65 as level_button(Clone)#n.
        var host = Start().Do("click help_button");
        Assert.True(Level.game_pause);
        Assert.NotNull(Host.Find("level_button(Clone)#65"));
        Assert.Null(Host.Find("level_button(Clone)#66"));
        Assert.Equal(TextReplaceController.getTextWithParameter("Level", 3), Frames.Shown("GuidePanel/level"));

        // every level plays the one layout: 50 wood and the bridge; its own keys hold texts, not the keys themselves
        foreach (int n in new[] { 1, 4, 40 })
        {
            // For levels 1, 4 and 40 the panel shows the same two tasks, and texts from that
            // level's M<n>_normal_ keys.
            host.Do("click level_button(Clone)#" + n);
            string key = "M" + n + "_normal_";
            Assert.Equal(TextReplaceController.getTextWithParameter("Level", n), Frames.Shown("GuidePanel/level"));
            Assert.Equal(TextReplaceController.getTextWithParameter("Task_Wood", 50) + "\n" + TextReplaceController.getTextWithParameter("Task_Build", "bridge"), Frames.Shown("GuidePanel/tasks"));
            Assert.Equal(Text(key + "advice"), Frames.Shown("GuidePanel/advice"));
            Assert.Equal(Text(key + "hint"), Frames.Shown("GuidePanel/hint"));
            Assert.DoesNotContain(key, Frames.Shown("GuidePanel/advice") + Frames.Shown("GuidePanel/hint"));
            // Strategy lines are numbered from 1 in key order and stop at the first missing key,
            // which comes back as the key itself.
            var strategy = Host.Find("GuidePanel/strategy").GetComponent<Text>().text.Split('\n').Where(s => s != "").ToArray();
            Assert.NotEmpty(strategy);
            for (int i = 0; i < strategy.Length; i++) Assert.Equal(i + 1 + ". " + Text(key + "strategy" + (i + 1)), strategy[i]);
            Assert.Equal(key + "strategy" + (strategy.Length + 1), Text(key + "strategy" + (strategy.Length + 1)));
        }

        // Escape closes the guide and ends the pause.
        host.Do("key Escape");
        Assert.Null(Host.Find("GuidePanel"));
        Assert.False(Level.game_pause);
    }

    [Fact]
    public void ProfileBonusesChangeTheLevelAtItsStart()
    {
        // Five bonuses are set before the start. The altar's press stage asks mana 5, its default
        // stage lasts 22 s, and the camp's work_timer is 3.6 s.
        var host = Start(properties: new[] { "bonus1_", "bonus2_", "bonus5_", "bonus22_", "bonus27_" });
        var altar = Thing("mana_altar").config;
        Assert.Equal(5, altar.getStageByName("press_stage").Need.Resources.getValue("mana"));
        Assert.Equal(22, altar.getStageByName("default_stage").WorkTime, 3);
        Assert.Equal(3.6f, Host.Find("lumbercamp").GetComponent<YankeeBuilding>().work_timer, 3);
        host.Do("wait 60");
        // With these bonuses the gold time is 120 s, so the fill at 60 s is (120 - 60) / 120 =
        // 0.5.
        Assert.Equal((110 + 10 - Time.time) / 120, Host.Find("gold_medal").GetComponent<Image>().fillAmount, 3);

        host.Do("click tree", "wait 0.5");
        float x = Worker(1).transform.position.x, time = Time.time;
        host.Do("wait 0.5");
        // Workers walk 2.2 units a second, checked over 0.5 s of walking.
        Assert.Equal(2.2f * (Time.time - time), Worker(1).transform.position.x - x, 3);
    }

    [Fact]
    public void CheatKeysAddResourcesAndEnterCompletesTheLevel()
    {
        // Without CHEATS, Alpha1 does nothing, so food stays 60.
        var host = Start(level: 10).Do("key Alpha1");
        Assert.Equal(60, Count("food"));

        host = Start(level: 10, build: "STANDART,CHEATS").Do("key Alpha1", "key Alpha2", "key Alpha3", "key Alpha4");
        // With CHEATS each of Alpha1 to Alpha4 adds 50: 60, 40, 30 and 0 become 110, 90, 80 and
        // 50.
        Assert.Equal(new[] { 110, 90, 80, 50 }, new[] { "food", "wood", "gold", "mana" }.Select(Count));
        // Return completes level 10. level11_medal stays -1, and continue leads to Cartoon2 rather
        // than the map.
        host.Do("key Return");
        Assert.True(Worker(2).getCurrentStateInfo().IsName("dance"));
        ClickThroughDialog(host);
        Assert.Equal(-1, CProfileManager.getProperty("level11_medal"));
        host.Do("click continue");
        Assert.Equal("Cartoon2", Frames.Scene);
    }

    [Fact]
    public void InventoryShowsTheLevelsItemsButNotObjectiveSprites()
    {
        Start();
        // The inventory's first Image, inactive children included, holds the crystal sprite. The
        // crystal entry is hidden while its count is 0.
        Sprite crystal = Host.Find("inventory").GetComponentInChildren<Image>(true).sprite;
        Assert.Null(Host.Find("inventory/crystal"));
        // Adding 2 shows 2, and spending both removes the entry again.
        Level.AddResources(crystal, 2);
        Assert.Equal("2", Frames.Shown("inventory/crystal"));
        Level.EnoughAndConsiderPrice(new ResourceList(crystal, 2));
        Assert.Null(Frames.Shown("inventory/crystal"));

        var objective = Scenes.Sprite("bridge_built");
        // An objective sprite added to the bridge counts 1 in the level but is never shown, so
        // crystal stays the only inventory text.
        Thing("bridge").addObjectiveSprite(objective);
        Assert.False(ResourceList.isNeedShow(objective));
        Assert.Equal(1, Level.getInventoryObjectCount(objective));
        Assert.Equal(new[] { "crystal" }, Host.Find("inventory").GetComponentsInChildren<Text>(true).Select(t => t.name));
    }

    [Fact]
    public void NeedsCompareEveryResourceAndIncomeBonusesRaiseWhatWorkersBring()
    {
        var host = Start();
        Sprite food = Item("food"), wood = Item("wood");
        var have = new ResourceList(food, 10);
        have.AddResource(wood, 5);
        // >= holds when every resource on the right is met. Food 10 and wood 5 meet food 10 but
        // not gold 1, and wood 6 is not within wood 5.
        Assert.True(have >= new ResourceList(food, 10));
        Assert.False(have >= new ResourceList(Item("gold"), 1));
        Assert.True(new ResourceList(wood, 6) <= new ResourceList(wood, 6));
        Assert.False(new ResourceList(wood, 6) <= have);
        // The indexer gives 0 for a missing key.
        Assert.Equal(0, have[Item("mana")]);

        // Both wood bonuses apply to what a worker brings: 20 * 150% + 5 = 35, so wood becomes 40
        // + 35 = 75. UseAllIncomeResourcesBonus(wood, 10) gives 10 * 3 / 2 + 5 = 20.
        Level.addBonusIncomeResourcePercent(wood, 50);
        Level.addBonusIncomeResource(wood, 5);
        host.Do("click tree", "wait 8.6");
        Assert.Equal(40 + 35, Count("wood"));
        Assert.Equal(10 * 3 / 2 + 5, Level.UseAllIncomeResourcesBonus(wood, 10));
    }

    [Fact]
    public void RoadSearchGoesAroundDangerAndStopsAtIt()
    {
        CWaypoins roads = null;
        // A bare scene with only the road points and their links. The points are numbered in the
        // order added: 0 (0,0), 1 (1,0), 2 (0,1), 3 (1,1), 4 (2,1).
        Frames.Load(() =>
        {
            // a square 0-1-3-2 and a leaf 4 off 3
            roads = new GameObject("roads").AddComponent<CWaypoins>();
            foreach (var p in new[] { new Vector3(0, 0), new Vector3(1, 0), new Vector3(0, 1), new Vector3(1, 1), new Vector3(2, 1) })
            {
                var point = new GameObject("p");
                point.transform.SetParent(roads.transform, false);
                point.transform.position = p;
            }
            foreach (var (a, b) in new[] { (0, 1), (1, 3), (0, 2), (2, 3), (3, 4) }) roads.links.Add(new CWaypoins.Link { from = a, to = b });
        });
        // (1.8, 1.2) is about 0.28 from point 4 and 0.82 from point 3, so 4 is nearest.
        Assert.Equal(4, roads.getNearPoint(new Vector3(1.8f, 1.2f)));
        // Point 4 has one link and is a leaf. Point 3 has three, and -1 is no point.
        Assert.True(roads.IsLeaf(4));
        Assert.False(roads.IsLeaf(3));
        Assert.False(roads.IsLeaf(-1));

        // With point 1 in danger, the path from 0 to 4 goes round by 2.
        roads.getPoint(1).setDanger(true);
        Assert.Equal(new[] { 0, 2, 3, 4 }, roads.getPath(0, 4).Select(p => p.point_number));

        // With point 2 in danger too, marking from 0 gives search_type 1 to point 0, 2 to the
        // danger points and 0 to the cut-off 3 and 4. No path reaches 3, and point 1 keeps 0 as
        // its search_parent.
        roads.getPoint(2).setDanger(true);
        roads.MarkAllReachablePointFrom(0);
        Assert.Equal(new[] { 1, 2, 2, 0, 0 }, Enumerable.Range(0, 5).Select(i => roads.getPoint(i).search_type));
        Assert.Null(roads.getPath(0, 3));
        Assert.Equal(roads.getPoint(0), roads.getPoint(1).search_parent);
    }

    [Fact]
    public void StepByStepStageStopsWhenResourcesRunOut()
    {
        var host = Start();
        // Midway, wood is between 21 and 38. EnoughAndConsiderPrice takes the rest, and within 0.4
        // s both workers are freed, the V marker is 0 and the bridge stays at stage 1.
        host.Do("click bridge", "click bridge", "wait 3.5");
        int wood = Count("wood");
        Assert.InRange(wood, 21, 38);
        Level.EnoughAndConsiderPrice(new ResourceList(Item("wood"), wood));
        host.Do("wait 0.4");
        Assert.Null(Worker(1).getTarget());
        Assert.Null(Worker(2).getTarget());
        Assert.Equal(0, Thing("bridge").getVMarkerState());
        Assert.Equal(1, Thing("bridge").config.current_stage);
        Assert.Equal(0, Count("wood"));
    }

    [Fact]
    public void CallsOfTheLargerGameChangeObjectsAndPlaySounds()
    {
        var host = Start();
        int before = Count("food") + Count("wood") + Count("gold") + Count("mana");
        // AddRandomRes adds 20 to 45, in steps of 5, across the base resources, and shows the sum
        // as floating text within 0.1 s.
        Level.AddRandomRes(new Vector3(1, 2, 0));
        int added = Count("food") + Count("wood") + Count("gold") + Count("mana") - before;
        Assert.True(added >= 20 && added <= 45 && added % 5 == 0);
        host.Do("wait 0.1");
        Assert.Equal(added.ToString(), Frames.Shown("income_text(Clone)"));
        // mana, the fourth, comes out too
        int mana = Count("mana");
        // Allows up to 60 tries, since a single draw may give no mana.
        for (int i = 0; i < 60 && Count("mana") == mana; i++) Level.AddRandomRes(Vector3.zero);
        Assert.True(Count("mana") > mana);

        var tree = Thing("tree");
        // reduceWorkTime(1) with no stage name sets every stage of the tree to 1 s.
        tree.reduceWorkTime(1);
        Assert.True(tree.config.arr_stage.All(s => s.WorkTime == 1));
        host.Do("wait 10");
        var altar = Thing("mana_altar");
        float done = altar.current_work_time;
        // The altar is 10 s into its 20 s stage. Cutting the stage to 10 s halves the work time
        // done, so it stays halfway through.
        altar.reduceWorkTime(10, "default_stage");
        Assert.Equal(10, altar.config.getStageByName("default_stage").WorkTime, 3);
        Assert.Equal(done / 2, altar.current_work_time, 2);

        // GoToNextStage ends the wolves' last stage and opens the road to the camp.
        Thing("wolves").GoToNextStage();
        Assert.Equal(-1, Thing("wolves").config.current_stage);
        Assert.True(CUnitController.Instance.UnitCanCome(Thing("lumbercamp").place_pos, E_PEOPLE_TYPE.E_WORKER));

        // pointInObjectColliderZone is true at the tree's centre, false 2 units to the right, and
        // false while the collider is disabled.
        Assert.True(tree.pointInObjectColliderZone(tree.transform.position));
        Assert.False(tree.pointInObjectColliderZone(tree.transform.position + new Vector3(2, 0)));
        tree.GetComponent<Collider2D>().enabled = false;
        Assert.False(tree.pointInObjectColliderZone(tree.transform.position));

        // The last AudioSource plays the clips. A sound started with 0.5 has stopped by 0.6 s, and
        // a loop still plays after 10 s. After pauseGame(true) and resetSound, a sound does not
        // start.
        var sound = tree.GetComponents<AudioSource>().Last();
        tree.StartSound(Scenes.Clip("chop"), 0.5f);
        Assert.True(sound.isPlaying);
        host.Do("wait 0.6");
        Assert.False(sound.isPlaying);
        tree.StartLoopSound(Scenes.Clip("wind"));
        host.Do("wait 10");
        Assert.True(sound.isPlaying && sound.clip.name == "wind");
        Level.pauseGame(true);
        tree.resetSound();
        tree.StartSound(Scenes.Clip("chop"));
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void BatFlyTimerGrowsButNotBelowThreeSeconds()
    {
        Frames.NewData();
        var host = Frames.Start("MiniGame1_1");
        var bat = Host.Find("bat1").GetComponent<Bat>();
        // The name says the timer is kept at 3 s or more after -7 and then +3. At 13 s the body is
        // between y -250 and -150, and it carries the fly bag by 14.2 s.
        bat.updateFlyTimer(-7);
        bat.updateFlyTimer(3);
        var body = (RectTransform)Host.Find("bat1/body").transform;
        host.Do("wait 13");
        Assert.InRange(body.anchoredPosition.y, -250, -150);
        Assert.Null(Host.Find("bat1/body/fly_bag"));
        host.Do("wait 1.2");
        Assert.NotNull(Host.Find("bat1/body/fly_bag"));
    }
}
