// The scenes of the menus: MainMenu, Cartoon1 ... Cartoon9, PuzzleScene, MiniGame1_1 ... MiniGame1_5, BonusScene.
using System.Collections.Generic;
using game;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // the camera with the scene's sound source: its clip is the click
    static void MainCamera()
    {
        var camera = Obj("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>().clip = Clip("click");
    }

    // a screen-space canvas: positions are screen pixels
    static GameObject Canvas(string name)
    {
        // Each scene builder goes through Canvas, so this call is what gives each built scene its
        // camera and click sound.
        MainCamera();
        var canvas = Obj(name);
        // The centre (960, 540) is half of the 1920x1080 size set next. With RectTransform's
        // default centre pivot, the canvas spans from pixel (0,0) to (1920,1080).
        canvas.transform.position = new Vector3(960, 540, 0);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        return canvas;
    }

    // a toggle whose check mark shows while it is on
    static Toggle Toggle(GameObject parent, string name)
    {
        var toggle = Add<Toggle>(parent, name);
        toggle.graphic = Add<Image>(toggle.gameObject, "checkmark");
        toggle.graphic.enabled = false;
        ((Image)toggle.graphic).sprite = Sprite("checkmark");
        return toggle;
    }

    /// <summary>
    /// Builds a GamePanel under parent. When parentPanel is given, it is passed to Set under the
    /// name Parent; the create panel below uses this with the players panel.
    /// </summary>
    static GamePanel Panel(GameObject parent, string name, GamePanel parentPanel = null)
    {
        var panel = Add<GamePanel>(parent, name, false);
        if (parentPanel != null) Set(panel, "Parent", parentPanel);
        return panel;
    }

    /// <summary>
    /// Builds the main menu canvas with CMainMenuScene on it. A NewPlayerPanel on the players panel
    /// gets four player slots, three mode toggles, and the create and error panels. The settings,
    /// game mode and collection panels are reached through main or through the menu buttons built
    /// at the end.
    /// </summary>
    static void BuildMainMenu()
    {
        var canvas = Canvas("MainMenu");
        var main = canvas.AddComponent<CMainMenuScene>();
        main.bubble = Obj("hint_bubble", canvas, false);
        Label(main.bubble, "text");

        var players = Panel(canvas, "players_panel");
        var newPlayer = players.gameObject.AddComponent<NewPlayerPanel>();
        newPlayer.main = main;
        for (int i = 0; i < 4; i++)
        {
            // Each lambda needs its own copy of i. Capturing i itself would leave all four slots
            // calling setActiveIndex(4) after the loop ends.
            int index = i;
            var slot = Button(players.gameObject, "player" + i, () => newPlayer.setActiveIndex(index));
            // Labels are added in slot order, so players[0] is player0's name.
            newPlayer.players.Add(Label(slot.gameObject, "name"));
            Obj("mark", slot.gameObject, false).AddComponent<Image>().sprite = Sprite("mark");
        }
        string[] modes = { "mode_normal", "mode_easy", "mode_hard" };
        var group = players.gameObject.AddComponent<ToggleGroup>();
        for (int i = 0; i < modes.Length; i++)
        {
            int index = i;
            var toggle = Toggle(players.gameObject, modes[i]);
            toggle.group = group;
            // Substring(5) drops the five characters "mode_", so "mode_easy" is labelled "easy".
            Label(toggle.gameObject, "label", modes[i].Substring(5));
            newPlayer.modeButtons.Add(toggle);
            // Only turning a toggle on acts. It switches the other modes off and calls
            // resetDifficulty with the array index: 0 normal, 1 easy, 2 hard. The other toggles'
            // listeners then get on false and return at once.
            toggle.onValueChanged.AddListener(on =>
            {
                if (!on) return;
                foreach (var other in newPlayer.modeButtons) if (other != toggle) other.isOn = false;
                newPlayer.resetDifficulty(index);
            });
        }
        Button(players.gameObject, "create_button", () => newPlayer.activateCreatePanel(true));
        Button(players.gameObject, "delete_button", newPlayer.deleteSelectedPlayer);
        Button(players.gameObject, "select_button", newPlayer.loadSelectedPlayer);

        // The create panel gets the players panel as its Parent.
        var create = Panel(canvas, "create_panel", players);
        newPlayer.create_panel = create.gameObject;
        Label(create.gameObject, "title", "Name:");
        newPlayer.input_field = Add<InputField>(create.gameObject, "input_field");
        // Only the child named "Text" becomes the input's text component; "Text1" is not assigned
        // to any field.
        newPlayer.input_field.textComponent = Add<Text>(newPlayer.input_field.gameObject, "Text");
        Add<Text>(newPlayer.input_field.gameObject, "Text1");
        // OnTextChange runs on every edit and is not given the new text.
        newPlayer.input_field.onValueChanged.AddListener(_ => newPlayer.OnTextChange());
        newPlayer.create_panel_ok_button = Button(create.gameObject, "ok_button", newPlayer.createNewPlayer);
        newPlayer.create_panel_cancel_button = Button(create.gameObject, "cancel_button", () => newPlayer.activateCreatePanel(false));

        var error = Panel(canvas, "error_panel");
        newPlayer.error_panel = error.gameObject;
        Label(error.gameObject, "title");
        Button(error.gameObject, "error_ok_button", error.Close);

        var settings = Panel(canvas, "settings_panel");
        var control = settings.gameObject.AddComponent<SettingsPanelControl>();
        control.sound_slider = Add<Slider>(settings.gameObject, "sound_slider");
        control.music_slider = Add<Slider>(settings.gameObject, "music_slider");
        // Both sliders run up to 100; their minimum stays at the Slider default of 0.
        control.sound_slider.maxValue = control.music_slider.maxValue = 100;
        control.system_cursor_toggle = Toggle(settings.gameObject, "system_cursor_toggle");
        control.show_hint_toggle = Toggle(settings.gameObject, "show_hint_toggle");
        Button(settings.gameObject, "settings_close_button", settings.Close);

        var gameMode = Panel(canvas, "game_mode_panel");
        Set(main, "game_mode_panel", gameMode);
        Label(gameMode.gameObject, "title", "Choose the game mode in the players panel");
        Button(Obj("buttons", gameMode.gameObject), "players_button", players.Open);
        Button(gameMode.gameObject, "close_button", gameMode.Close);
        Button(gameMode.gameObject, "continue_button", main.moveToMapSceneStandart, false);

        var closed = Panel(canvas, "collection_close_panel");
        Set(main, "collection_close_panel", closed);
        Label(closed.gameObject, "title", "Finish the standard levels to open the collection");
        Button(closed.gameObject, "closed_ok_button", closed.Close);

        // the menu's buttons, each in its position holder, with a hint on hover
        (string name, string hint, UnityEngine.Events.UnityAction click)[] buttons =
        {
            ("PlayButton", "hint_play", main.moveToMapSceneStandart),
            ("CollectLevelsButton", "hint_collection", main.moveToMapSceneCollection),
            ("SettingsButton", "hint_settings", settings.Open),
            ("ExtrasButton", "hint_extras", () => main.moveToScene("PuzzleScene")),
            ("AwardsButton", "hint_awards", null),
            ("QuitButton", "hint_quit", main.quitGame),
            ("PlayerButton", "hint_players", players.Open),
        };
        // Each button sits in its own holder, and a separate name + "_se" object is added to
        // SE_button_pos in the array's order. The click for AwardsButton is null.
        foreach (var (name, hint, click) in buttons)
        {
            var holder = Obj(name + "_position", canvas);
            var button = Button(holder, name, click);
            // hint and button are fresh in each iteration, so every button shows its own hint
            // beside itself.
            OnPointer(button.gameObject, Enter, () => { main.setHintText(hint); main.showHint(button.gameObject); });
            OnPointer(button.gameObject, Exit, main.hideHint);
            main.SE_button_pos.Add((RectTransform)Obj(name + "_se", canvas).transform);
        }
        // ExtrasButton is found by name, which works only after the loop above has created it.
        Obj("attention", CommonIncludes.getChildGameObject(canvas, "ExtrasButton"), false).AddComponent<Image>().sprite = Sprite("attention");
        // The same label is shared by main.playerName and newPlayer.player_name_button.
        newPlayer.player_name_button = main.playerName = Label(CommonIncludes.getChildGameObject(canvas, "PlayerButton"), "player_name");
    }

    static void BuildCartoon(int number)
    {
        var canvas = Canvas("Cartoon" + number);
        var controller = canvas.AddComponent<CartoonController>();
        // Cartoon 1 leads to Level_1, cartoon 7 to Level_51, and every other cartoon to MapScene.
        controller.next_scene = number == 1 ? "Level_1" : number == 7 ? "Level_51" : "MapScene";
        // three pages; the third only for players who opened the collection
        for (int page = 1; page <= 3; page++)
        {
            var scene = Add<CartoonScene>(canvas, "page" + page);
            controller.comics.Add(scene);
            scene.comics_image = Add<Image>(scene.gameObject, "picture");
            scene.comics_image.sprite = Sprite("cartoon" + number + "_" + page);
            if (page == 3) scene.profile_property = "collect_levels_enable";
            // Page 1 has two subscenes, and pages 2 and 3 have one each. For cartoon 4 the text
            // keys are Cartoon4_1 and Cartoon4_2 on page 1, Cartoon4_3 on page 2 and Cartoon4_4 on
            // page 3.
            for (int sub = 1; sub <= (page == 1 ? 2 : 1); sub++)
            {
                var subscene = new CartoonSubscene { img = Sprite("cartoon" + number + "_" + page), strings = new List<string>(), bubbles = new List<GameObject>() };
                subscene.strings.Add("Cartoon" + number + "_" + (page == 1 ? sub : page + 1));
                // The bubbles are named bubble1 and bubble2 only on page 1; each later page has a
                // single bubble1.
                subscene.bubbles.Add(Obj("bubble" + sub, scene.gameObject, false));
                scene.subscenes.Add(subscene);
            }
        }
        controller.texts.Add(Label(canvas, "text1"));
        controller.texts.Add(Label(canvas, "text2"));
        Button(canvas, "next_button", controller.next);
        Button(canvas, "close_button", controller.closeCartoon);
    }

    static void BuildPuzzle()
    {
        var canvas = Canvas("PuzzleScene");
        var puzzle = canvas.AddComponent<PuzzleScene>();
        puzzle.parts_holder = Obj("parts", canvas);
        for (int i = 1; i <= 6; i++) Add<Image>(puzzle.parts_holder, "puzzle_part" + i).sprite = Sprite("puzzle_part" + i);
        Button(canvas, "back_button", () => CSceneManager.Instance.moveToScene("MainMenu", false));
    }

    static void BuildBonus()
    {
        var canvas = Canvas("BonusScene");
        var bonus = canvas.AddComponent<BonusScene>();
        Label(canvas, "title", "Choose a bonus");
        for (int i = 1; i <= 27; i++)
        {
            int index = i;
            // BonusScene.Start finds these buttons by the names bonus1 to bonus27 and fills each
            // one's title. index keeps each lambda's own number from 1 to 27.
            Label(Button(canvas, "bonus" + i, () => bonus.chooseBonus(index)).gameObject, "title");
        }
    }

    static void BuildMiniGame()
    {
        var canvas = Canvas("MiniGame");
        var game = canvas.AddComponent<BatShootingController>();
        game.score_text = Label(canvas, "score");
        var sky = Obj("sky", canvas);
        ((RectTransform)sky.transform).sizeDelta = new Vector2(1920, 1080);
        // Builds two clouds and two bats. The clouds start at x -600 and -1200. The bats stand at
        // x -400 and 400 and wait 2 and 4 before starting.
        for (int i = 1; i <= 2; i++)
        {
            var cloud = Add<BGCloud>(sky, "cloud" + i);
            cloud.transform.localPosition = new Vector3(-600 * i, 300, 0);
            cloud.gameObject.AddComponent<Image>().sprite = Sprite("cloud");

            var bat = Add<Bat>(canvas, "bat" + i);
            bat.transform.localPosition = new Vector3(i == 1 ? -400 : 400, 0, 0);
            bat.gameObject.AddComponent<AudioSource>();
            bat.start_pause_timer = 2 * i;
            bat.start_bat_position = (RectTransform)Obj("start", bat.gameObject).transform;
            // Each bat's route runs from 450 above its origin down to -250. The body starts at
            // 450, on the start point.
            bat.start_bat_position.anchoredPosition = new Vector2(0, 450);
            bat.end_bat_position = (RectTransform)Obj("end", bat.gameObject).transform;
            bat.end_bat_position.anchoredPosition = new Vector2(0, -250);
            bat.web = Add<Image>(bat.gameObject, "web");
            bat.web.sprite = Sprite("web");
            bat.body = Obj("body", bat.gameObject);
            bat.body.AddComponent<Animator>();
            bat.body.AddComponent<Image>().sprite = Sprite("bat");
            bat.body.transform.localPosition = new Vector3(0, 450, 0);
            var head = Add<BoxCollider2D>(bat.body, "head");
            head.size = new Vector2(60, 60);
            // The head box goes into silver_collider and the wider wing box, 60 above the body's
            // centre, into bronze_collider. The bag carried by the body has its own collider.
            bat.silver_collider.Add(head);
            var wings = Add<BoxCollider2D>(bat.body, "wings");
            wings.size = new Vector2(200, 40);
            wings.transform.localPosition = new Vector3(0, 60, 0);
            bat.bronze_collider.Add(wings);
            bat.fly_bag = Obj("fly_bag", bat.body, false);
            bat.fly_bag.AddComponent<Image>().sprite = Sprite("bag");
            bat.fly_bag.transform.localPosition = new Vector3(0, -80, 0);
            var bag = bat.fly_bag.AddComponent<BoxCollider2D>();
            bag.size = new Vector2(60, 60);
            bat.bag_collider = bag;
            bat.ground_bag = Obj("ground_bag", bat.gameObject);
            bat.ground_bag.AddComponent<Image>().sprite = Sprite("bag");
            // The ground bag at -330 and the shadow at -360 sit below the route's end at -250.
            bat.ground_bag.transform.localPosition = new Vector3(0, -330, 0);
            bat.shadow = Obj("shadow", bat.gameObject);
            bat.shadow.transform.localPosition = new Vector3(0, -360, 0);
            game.bats.Add(bat);
        }
    }
}
