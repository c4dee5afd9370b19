// The scene of a level: one small layout serves every Level_N. The roads: home (p0) - crossing (p1) -
// wolves (p2) - lumbercamp (p3); off the crossing a tree (p4) and a bridge (p5); beside home an altar (p6).
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds one level's objects in code, wiring each script's fields and each stage's event
    /// listeners by hand, then the roads and the objects placed on them.
    /// </summary>
    static void BuildLevel()
    {
        Sprite food = Sprite("food"), wood = Sprite("wood"), gold = Sprite("gold"), mana = Sprite("mana");
        Sprite crystal = Sprite("crystal"), bridge_built = Sprite("bridge_built");

        // Res() with no pairs gives an empty list, used for stages that need or give nothing.
        ResourceList Res(params (Sprite sprite, int count)[] items)
        {
            var list = new ResourceList();
            foreach (var item in items) list.AddResource(item.sprite, item.count);
            return list;
        }
        // All worker slots share one type and animation, and both interaction events are created
        // here, so later AddListener calls never meet a null event.
        Stage NewStage(float time, ResourceList need, ResourceList income, string animation, int workers = 1, E_PEOPLE_TYPE type = E_PEOPLE_TYPE.E_WORKER)
        {
            var stage = new Stage
            {
                StageName = "", WorkTime = time, Workers = new StageNeedWorker[workers],
                Need = new StageNeed { Resources = need }, Incom = new StageIncom { Resources = income },
                interaction = new Interaction { StartInteraction = new UnityEventFloat(), EndInteraction = new UnityEvent() }
            };
            for (int i = 0; i < workers; i++) stage.Workers[i] = new StageNeedWorker { workerType = type, Animation = animation };
            return stage;
        }
        Image Picture(GameObject parent, string name, string sprite, bool active = true)
        {
            var image = Add<Image>(parent, name, active);
            image.sprite = Sprite(sprite);
            return image;
        }
        // Markers pass enabled false, so they exist but stay hidden until a script turns them on.
        SpriteRenderer SpriteChild(GameObject parent, string name, string sprite, bool enabled = true)
        {
            var renderer = Obj(name, parent).AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite(sprite);
            renderer.enabled = enabled;
            return renderer;
        }
        // a level object as the editor sets one: its collider, its stages and the children CUniversalObject looks up;
        // without images, a part of a building (a workplace, a store)
        CUniversalObject Thing(string name, Vector3 point, Stage[] stages, params string[] images)
        {
            // The object sits half a unit above its road point and offset_point half a unit below
            // it, so offset_point lands on the point itself: tree at p4 (-3, 3) sits at (-3, 3.5).
            // Stages must not be empty, since Max over an empty array throws.
            var go = Obj(name);
            go.transform.position = point + new Vector3(0, 0.5f);
            go.AddComponent<BoxCollider2D>();
            var uni = go.AddComponent<CUniversalObject>();
            uni.Name = name;
            uni.NameTitle = "title_" + name;
            uni.config.arr_stage = stages;
            Obj("offset_point", go).transform.localPosition = new Vector3(0, -0.5f);
            // a marker for each worker its stages take
            for (int i = 0; i < stages.Max(s => s.Workers.Length); i++) SpriteChild(go, i == 0 ? "marker_V" : "marker_V" + i, "marker_V", false);
            // Calls with no images stop here, leaving only the collider, stages, offset_point and
            // worker markers.
            if (images.Length == 0) return uni;
            SpriteChild(go, "marker_X", "marker_X", false);
            Obj("bubble_pos", go).transform.localPosition = new Vector3(0, 1);
            Obj("hit_template", go).transform.localPosition = new Vector3(0, -0.5f);
            var mark = Obj("reachable_mark", go);
            // The red mark starts hidden and the green one shown.
            SpriteChild(mark, "not_enough", "mark_red").gameObject.SetActive(false);
            SpriteChild(mark, "enough", "mark_green");
            Add<Slider>(go, "timing");
            // The first image is the main one and carries the hit and image-holder components.
            var main = SpriteChild(go, "main_image", images[0]);
            main.gameObject.AddComponent<HitImage>();
            var holder = main.gameObject.AddComponent<CImageHolder>();
            // Holder sprites follow the images in order, the first reusing the main renderer's
            // sprite: the tree gets tree, tree_2, tree_3, stump.
            foreach (var image in images) holder.Sprites.Add(image == images[0] ? main.sprite : Sprite(image));
            return uni;
        }

        var camera = Obj("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>().clip = Clip("click");

        // the level's canvas and its scripts
        var canvas = Obj("level");
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(16, 9);
        // The canvas carries each level script as a component, and most of the code below fills
        // their fields.
        canvas.AddComponent<TextReplaceController>();
        var config = canvas.AddComponent<CLevelConfig>();
        var levels = canvas.AddComponent<CLevelsConfig>();
        var sounds = canvas.AddComponent<LevelSounds>();
        var level = canvas.AddComponent<CLevelController>();
        var bubble = canvas.AddComponent<CBubble>();
        var hit = canvas.AddComponent<HitCircle>();
        var dialog = canvas.AddComponent<CDialog>();
        var objectives = canvas.AddComponent<CObjectivesController>();
        var timing = canvas.AddComponent<CLevelTiming>();
        canvas.AddComponent<CInGameAwards>();
        canvas.AddComponent<CLevelCheats>().cheatsResources = new[] { food, wood, gold, mana };
        var inventory = canvas.AddComponent<CUIinventory>();
        canvas.AddComponent<AudioSource>();

        // Starting stock: 60 food, 40 wood, 30 gold, no mana.
        config.start_resorce = Res((food, 60), (wood, 40), (gold, 30));
        // Two objectives, 50 wood and one bridge_built; the loop at 361 makes a progress label for
        // each, with its icon.
        config.objectives = new List<CObective> { new CObective { resource = wood, count = 50 }, new CObective { resource = bridge_built, count = 1 } };
        config.wood_upgrade_count = 2;
        config.day_time = 60;
        config.night_time = 30;
        config.end_dialog_key = "level_end_dialog";
        config.dialog_left_name = "dialog_king";
        config.dialog_right_name = "dialog_worker";
        config.DialogSprites = new[] { Sprite("king"), Sprite("worker") };
        levels.gold_times = new List<float> { 90, 100, 110, 120 };
        sounds.add_resource = Clip("add_resource");
        sounds.show_panel = Clip("show_panel");
        // Same resource order as the four counter labels added at 322.
        level.BaseResources = new[] { food, wood, gold, mana };
        level.end_level_clip = Clip("end_level");

        var counters = Obj("resources", canvas);
        // Counters are added in food, wood, gold, mana order, matching BaseResources index by
        // index.
        foreach (var name in new[] { "food", "wood", "gold", "mana" })
        {
            var text = Label(counters, name);
            text.gameObject.AddComponent<Animator>();
            level.resource_text.Add(text);
        }
        level.level_number_text = Label(canvas, "level_number");
        var incomes = Obj("incomes", canvas);
        level.incomParent = incomes.transform;
        // The income text is an inactive template under incomes; its Text and icon are added to
        // the template itself.
        level.IncomeTextPrefrab = Add<CIncomeText>(incomes, "income_text", false);
        level.IncomeTextPrefrab.gameObject.AddComponent<Text>();
        Add<Image>(level.IncomeTextPrefrab.gameObject, "icon");

        // medal timers, freeze, day and night
        var clock = Obj("timer", canvas);
        timing.gold_image = Picture(clock, "gold_medal", "gold_medal").gameObject;
        timing.silver_image = Picture(clock, "silver_medal", "silver_medal").gameObject;
        timing.bronze_image = Picture(clock, "bronze_medal", "bronze_medal").gameObject;
        timing.gold_star_image = Picture(clock, "gold_star", "gold_star").gameObject;
        timing.gold_star_image.AddComponent<Animator>();
        timing.silver_star_image = Picture(clock, "silver_star", "silver_star").gameObject;
        timing.silver_star_image.AddComponent<Animator>();
        timing.freeze_image = Add<Image>(clock, "freeze").gameObject;
        // The freeze image starts fully transparent, as does the night image at 349.
        timing.freeze_image.GetComponent<Image>().color = Color.clear;
        timing.snow_particle = Add<ParticleSystem>(clock, "snow");
        timing.day_image = Picture(clock, "day", "day");
        timing.night_image = Picture(clock, "night", "night");
        timing.night_image.color = Color.clear;
        timing.day_timer = Add<Image>(clock, "day_timer");
        timing.darkness = Add<SpriteRenderer>(canvas, "darkness");
        Add<Animator>(timing.darkness.gameObject, "night_lights");
        Add<ParticleSystem>(canvas, "fireworks", false);

        // the item panel and the objectives
        var items = Obj("inventory", canvas);
        // Item index 0 is the crystal, and count_texts[0] is its count label, so both lists must
        // grow together.
        inventory.items.Add(crystal);
        inventory.count_texts.Add(Label(items, "crystal", "", false));
        Add<Image>(inventory.count_texts[0].gameObject, "icon").sprite = crystal;
        var goals = Obj("objectives", canvas);
        for (int i = 0; i < config.objectives.Count; i++)
        {
            var progress = Label(goals, "objective" + (i + 1));
            Add<Image>(progress.gameObject, "icon").sprite = config.objectives[i].resource;
            objectives.progress_texts.Add(progress);
        }

        // the bubble and the hit circle
        bubble.bubble = Obj("bubble", canvas, false);
        // The bubble texts hang under an inactive bubble object.
        bubble.title_text = Label(bubble.bubble, "title");
        bubble.need_text = Label(bubble.bubble, "need");
        bubble.income_text = Label(bubble.bubble, "income");
        // The hit circle is created at the scene root with its renderer disabled.
        hit.circle = SpriteChild(null, "hit_circle", "hit_circle", false);

        // the panels the level looks up by name
        var result_panel = Obj("level_result_panel", canvas, false);
        // The result panel starts inactive; its medal images follow in gold, silver, bronze order,
        // each disabled.
        var result = result_panel.AddComponent<CLevelResult>();
        result.title = Label(result_panel, "title", "Level complete!");
        result.time_text = Label(result_panel, "time");
        result.resources_text = Label(result_panel, "resources");
        result.buildings_text = Label(result_panel, "buildings");
        result.total_text = Label(result_panel, "total");
        foreach (var medal in new[] { "gold", "silver", "bronze" })
        {
            var image = Picture(result_panel, medal, "medal_" + medal);
            image.enabled = false;
            result.medals.Add(image);
        }
        // Continue calls the result's continueButtonPress.
        Button(result_panel, "continue", result.continueButtonPress);

        var menu = Obj("in_game_menu", canvas, false);
        Label(menu, "title", "Paused");
        // Menu buttons call the level controller, map and restart passing the scene names MapScene
        // and RestartScene.
        Button(menu, "continue", () => level.showInGameMenu(false));
        Button(menu, "map", () => level.showSimplePanel("MapScene"));
        Button(menu, "restart", () => level.showSimplePanel("RestartScene"));
        Button(menu, "guide_button", () => level.showManualPanel(true));
        var simple = Obj("simple_panel", menu, false);
        Label(simple, "title");
        Button(simple, "yes_button");
        // No hides the confirmation panel; yes gets no listener here.
        Button(simple, "no_button", () => simple.SetActive(false));

        // The tutorial panel is itself an inactive button with no listener, sized 4 by 2.
        var tutorial = Button(canvas, "tutorial_panel", null, false);
        ((RectTransform)tutorial.transform).sizeDelta = new Vector2(4, 2);
        Label(tutorial.gameObject, "text");

        var guide_panel = Obj("GuidePanel", canvas, false);
        // The guide reads its level tasks from the LevelsTasks text resource.
        var guide = guide_panel.AddComponent<GuideScene>();
        guide.buttons_holder = Obj("buttons", guide_panel);
        Label(Button(guide.buttons_holder, "level_button").gameObject, "number");
        guide.level_text = Label(guide_panel, "level");
        guide.tasks_text = Label(guide_panel, "tasks");
        guide.advice_text = Label(guide_panel, "advice");
        guide.hint_text = Label(guide_panel, "hint");
        guide.strategy_text = Label(guide_panel, "strategy");
        guide.slider = Add<Slider>(guide_panel, "scroll");
        guide.level_image = Add<Image>(guide_panel, "picture");
        guide.LevelsTasksXML = Resources.Load<TextAsset>("LevelsTasks");
        Button(guide_panel, "close", () => level.showManualPanel(false));
        // Help and the menu's guide button both open the guide, close shuts it.
        Button(canvas, "help_button", () => level.showManualPanel(true));

        // The dialog panel is a button, so clicking it advances to the next line.
        dialog.dialog_panel = Button(canvas, "dialog_panel", dialog.nextLine, false).gameObject;
        dialog.left_name = Label(dialog.dialog_panel, "left_name");
        dialog.right_name = Label(dialog.dialog_panel, "right_name");
        dialog.line_text = Label(dialog.dialog_panel, "line");
        dialog.left_image = Add<Image>(dialog.dialog_panel, "left_image");
        dialog.right_image = Add<Image>(dialog.dialog_panel, "right_image");

        // the roads
        var roads = Add<CWaypoins>(null, "roads");
        // Point i becomes child "p" + i; links are listed as index pairs, tree (p4) and bridge
        // (p5) hanging off the crossing (p1) and the altar (p6) off home (p0).
        var points = new[] { new Vector3(-6, 0), new Vector3(-3, 0), new Vector3(0, 0), new Vector3(3, 0), new Vector3(-3, 3), new Vector3(-3, -3), new Vector3(-6, -3) };
        for (int i = 0; i < points.Length; i++) Obj("p" + i, roads.gameObject).transform.position = points[i];
        foreach (var (from, to) in new[] { (0, 1), (1, 2), (2, 3), (1, 4), (1, 5), (0, 6) })
            roads.links.Add(new CWaypoins.Link { from = from, to = to });

        // Home stands on p0 and holds an inactive worker template with animator and sprite.
        var home = Add<CUnitController>(null, "home");
        home.transform.position = points[0];
        home.worker_prefab = Add<CWorker>(home.gameObject, "worker", false);
        home.worker_prefab.gameObject.AddComponent<Animator>();
        home.worker_prefab.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite("worker");

        // a tree to gather three times
        var tree = Thing("tree", points[4], new[] { NewStage(2, Res((food, 10)), Res((wood, 20)), "chop"), NewStage(2, Res((food, 10)), Res((wood, 20)), "chop"), NewStage(2, Res((food, 10)), Res((wood, 20)), "chop") },
            "tree", "tree_2", "tree_3", "stump");
        // Three identical stages each take 10 food for 20 wood; each stage's end calls NextSprite
        // on a holder whose sprites after the first are tree_2, tree_3, stump.
        foreach (var stage in tree.config.arr_stage) stage.interaction.EndInteraction.AddListener(tree.GetComponentInChildren<CImageHolder>().NextSprite);

        // wolves: danger on the road to the lumbercamp until they are driven off
        var wolves = Thing("wolves", points[2], new[] { NewStage(3, Res((food, 20)), Res(), "fight") }, "wolves");
        // The single stage is marked dangerous; finishing it hides the wolves' main image.
        wolves.config.arr_stage[0].danger = true;
        wolves.config.arr_stage[0].interaction.EndInteraction.AddListener(() => wolves.transform.Find("main_image").gameObject.SetActive(false));

        // an altar that grows a crystal by itself, then gives mana for a prayer
        var altar = Thing("mana_altar", points[6], new[] { NewStage(20, Res(), Res((crystal, 1)), "", 1, E_PEOPLE_TYPE.E_TIME), NewStage(2, Res((mana, 20)), Res((mana, 30)), "pray") },
            "altar", "altar_glowing");
        // Stage 0 uses an E_TIME slot with no animation and gives one crystal; stage 1 takes 20
        // mana for 30.
        altar.config.arr_stage[0].StageName = "default_stage";
        // Stage 0's end adds its income and moves the image holder to its next sprite, from altar
        // to altar_glowing.
        altar.config.arr_stage[0].interaction.EndInteraction.AddListener(altar.AddAllIncome);
        altar.config.arr_stage[0].interaction.EndInteraction.AddListener(altar.GetComponentInChildren<CImageHolder>().NextSprite);
        altar.config.arr_stage[1].StageName = "press_stage";

        // a bridge that two workers build, paying step by step
        var bridge = Thing("bridge", points[5], new[] { NewStage(0, Res((wood, 20), (food, 10)), Res(), "build", 2) }, "bridge_0", "bridge_1", "bridge_2", "bridge");
        bridge.config.arr_stage[0].isPapallelWorks = true;
        bridge.gameObject.AddComponent<NeedStepByStep>();
        // Finishing the bridge adds the bridge_built sprite, the same sprite as the second
        // objective at 307.
        bridge.config.arr_stage[0].interaction.EndInteraction.AddListener(() => bridge.addObjectiveSprite(bridge_built));

        // the lumbercamp: built, then upgraded; a workplace inside and a store where carriers leave their wood
        var camp = Thing("lumbercamp", points[3], new[] { NewStage(3, Res((wood, 30), (gold, 20)), Res(), "build"), NewStage(2, Res(), Res(), "build") },
            "buildplace", "lumbercamp_1");
        // The camp builds for 30 wood and 20 gold, then a second stage needing nothing; its image
        // holder starts at buildplace, then lumbercamp_1.
        var camp_holder = camp.GetComponentInChildren<CImageHolder>();
        var upgrade = camp.gameObject.AddComponent<UpgradeBuilding>();
        // Two upgrades, 20 wood and 20 gold then 30 and 30, each giving a new main image and work
        // time 2.
        upgrade.upgrades.Add(new UpgradeConfig { price = Res((wood, 20), (gold, 20)), new_main_image = Sprite("lumbercamp_2"), new_work_time = 2 });
        upgrade.upgrades.Add(new UpgradeConfig { price = Res((wood, 30), (gold, 30)), new_main_image = Sprite("lumbercamp_3"), new_work_time = 2 });
        foreach (var objective in new[] { "lumbercamp_level1", "lumbercamp_level2", "lumbercamp_level3" }) upgrade.objective_images.Add(Sprite(objective));
        upgrade.buildplace_objective = Sprite("lumbercamp_built");
        upgrade.max_upgr_objective = Sprite("lumbercamp_max");
        // Every camp stage refreshes the holder when it starts and calls incUpgrade when it ends.
        foreach (var stage in camp.config.arr_stage)
        {
            stage.interaction.StartInteraction.AddListener(time => camp_holder.uniObjectUpdate());
            stage.interaction.EndInteraction.AddListener(upgrade.incUpgrade);
        }
        // After the second stage the camp's next stage is set to 2.
        camp.config.arr_stage[1].interaction.EndInteraction.AddListener(() => camp.NextStage = 2);
        camp.gameObject.AddComponent<Exclamation>().mark = SpriteChild(camp.gameObject, "exclamation", "exclamation").gameObject;
        Add<Slider>(camp.gameObject, "queue_timing");

        var yankee = camp.gameObject.AddComponent<YankeeBuilding>();
        yankee.resource = wood;
        // Workplace and store take no images, so Thing gives them only collider, stages and
        // markers; both stand on p3 with the camp.
        var place = Thing("lumbercamp_place", points[3], new[] { NewStage(100000, Res(), Res(), "saw") });
        place.config.arr_stage[0].interaction.EndInteraction.AddListener(() => place.NextStage = 1);
        var store = Thing("lumbercamp_store", points[3], new[] { NewStage(0.5f, Res(), Res(), "drop") });
        // The store stage is marked not_press.
        store.config.arr_stage[0].not_press = true;
        // Listeners run in the order added: the store first calls addProductToQueue, then sets its
        // next stage to 1.
        store.config.arr_stage[0].interaction.EndInteraction.AddListener(yankee.addProductToQueue);
        store.config.arr_stage[0].interaction.EndInteraction.AddListener(() => store.NextStage = 1);
        // The store serves as both the helper and the free object.
        yankee.helper_object = store;
        yankee.free_object = store;
        // The worker button sits, inactive, on a canvas child of the camp.
        var worker_button = Button(Add<Canvas>(camp.gameObject, "canvas").gameObject, "worker_button", null, false);
        var hint = worker_button.gameObject.AddComponent<ButtonBubble>();
        hint.Title = "add_worker";
        // Pointer enter and exit show and hide the hint bubble titled add_worker.
        OnPointer(worker_button.gameObject, Enter, hint.showBubble);
        OnPointer(worker_button.gameObject, Exit, hint.hideBubble);
        // The click passes the button itself to buttonPress.
        worker_button.onClick.AddListener(() => yankee.buttonPress(worker_button));
        var marker = Add<Image>(worker_button.gameObject, "marker");
        marker.sprite = Sprite("marker_V");
        marker.enabled = false;
        // One workplace joins the sawing object, its button, the button's Image and the hidden
        // marker.
        yankee.workplaces.Add(new WorkerPlaceInBuilding { uni_object = place, button = worker_button, button_image = worker_button.GetComponent<Image>(), button_marker = marker });
    }
}
