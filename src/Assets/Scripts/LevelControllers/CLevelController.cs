/*
 * Runs a single level: it holds the player's resources, the list of level objects, the pause state
 * and the end-of-level sequence, and exposes all of these through the static Instance. Awake
 * creates the resource lists and publishes Instance before any Start runs; Start then loads the
 * starting resources from CLevelConfig, registers every CUniversalObject and looks up the child
 * panels by name, so panel methods depend on Start having finished. Income goes through
 * AddResource or AddHidenResources, which update the live totals, the level-wide tally used by
 * CLevelResult, the on-screen counters and OnResourceCountChange. setLevelComplete runs once and
 * ends in the results panel after fireworks and the end dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace game
{
    /// <summary>
    /// Parameterless callback that showTutorial attaches to a click on the tutorial panel.
    /// </summary>
    public delegate void TutorialDelegate();

    public class CLevelController : MonoBehaviour
    {
        public UnityEvent OnResourceCountChange;
        public UnityEvent OnRoadDangerChange;


        /// <summary>
        /// text bubble controller
        /// </summary>
        public CBubble Bubble;

        /// <summary>
        /// hit cirlce in level to see and to touch
        /// </summary>
        public HitCircle hit_circle;

        /// <summary>
        /// отображение количества ресурса
        /// </summary>
        public List<Text> resource_text;

        public Text level_number_text;

        public CIncomeText IncomeTextPrefrab;
        public Transform incomParent;

        /// <summary>
        /// Flat and percentage income bonuses, keyed by resource sprite, that
        /// UseAllIncomeResourcesBonus applies; they only grow through the two add methods at the
        /// end of the class.
        /// </summary>
        private ResourceList bonus_income_resource;
        private ResourceList bonus_income_resource_percent;

        /// <summary>
        /// объекты которые блокируют нажатие на объекты под ними
        /// </summary>
        public bool block_object_click;

        /// <summary>
        /// Found by child name in Start; these stay null until Start has run.
        /// </summary>
        private GameObject level_results_panel;
        private GameObject in_game_menu_panel;
        private GameObject tutorial_panel;
        private GameObject manual_panel;

        /// <summary>
        /// Set once by setLevelComplete; it blocks a second completion and makes isUIPanelVisible
        /// report true from then on.
        /// </summary>
        private bool is_level_complete;

        /// <summary>
        /// set pause level
        /// </summary>
        public bool game_pause;



        /// <summary>
        /// Current spendable amounts; purchases are deducted from here.
        /// </summary>
        public ResourceList resource { get; private set; }

        /// <summary>
        /// Running total of every resource received this level, shown resources or not; nothing is
        /// ever removed from it, and CLevelResult scores from it.
        /// </summary>
        public ResourceList all_level_resource { get; private set; }

        /// <summary>
        /// ресурсы приседающие в начале уровня
        /// </summary>
        public Sprite[] BaseResources;

        public List<CUniversalObject> objects_list { get; private set; }

        public AudioClip add_resource_clip;
        public AudioClip end_level_clip;

        private AudioSource audioSource;

        public static CLevelController Instance { get; private set; }
        public int buildings_built { get; private set; }
        /// <summary>
        /// Seconds of fireworks before the results sequence; Start replaces this default with the
        /// level config value.
        /// </summary>
        private float firework_timer = 3f;

        public CObjectivesController objectivesController;

        void Awake()
        {
            print("LEVEL CONTR AWAKE");
            // The base sprites are shared through a static on ResourceList, and their order fixes
            // the index used for resource_text and AddRandomRes.
            ResourceList.BaseResources = BaseResources;
            resource = new ResourceList();
            objects_list = new List<CUniversalObject>();

            // Instance is published in Awake so that other components can reach the controller
            // from their own Start.
            Instance = this;

            bonus_income_resource = new ResourceList();
            bonus_income_resource_percent = new ResourceList();

            all_level_resource = new ResourceList();

            audioSource = gameObject.GetComponent<AudioSource>();
            Bubble = gameObject.GetComponent<CBubble>();

            hit_circle = gameObject.GetComponent<HitCircle>();

        }

        void Start()
		{
            CUnitController.Instance.LevelStart();
            // Start calls CUnitController.Instance.LevelStart before adding the configured start
            // resources and registering objects, so the unit controller has to exist already.
            resource.AddResourceList(CLevelConfig.Instance.start_resorce);

            firework_timer = CLevelConfig.Instance.firework_timer;

            updateResourceStrings();
			addAllObjects();

            if (level_number_text != null && TextReplaceController.instance != null)
            {
				// Only the last two digits are shown, with a suffix above 100: level 105 is shown
				// as "5(A)" and level 1012 as "12(B)".
				var lvl = GameController.Current_level_number;
				var labelText = (lvl % 100).ToString();
				if (lvl > 100)
				{
                    labelText += lvl > 1000 ? "(B)" : "(A)";
				}
				level_number_text.text = TextReplaceController.getTextWithParameter("Level", labelText);
			}

			level_results_panel = CommonIncludes.getChildGameObject(gameObject, "level_result_panel");
			in_game_menu_panel = CommonIncludes.getChildGameObject(gameObject, "in_game_menu");
			tutorial_panel = CommonIncludes.getChildGameObject(gameObject, "tutorial_panel");
            manual_panel = CommonIncludes.getChildGameObject(gameObject, "GuidePanel");

            // Outside collector mode both guide entry points are hidden, so the manual can only be
            // opened from code.
            if (GameController.isCollectorMode)
            {
				gameObject.GetComponentInChildren<GuideScene>(true).first_load_level = GameController.Current_level_number;
            }
            else
            {
                CommonIncludes.getChildGameObject(in_game_menu_panel, "guide_button").SetActive(false);
                CommonIncludes.getChildGameObject(gameObject, "help_button").SetActive(false);
            }

            CSoundManager.SetAllSoundVolume();

            CInGameBonus.enableBonuses();

            objectivesController = gameObject.GetComponent<CObjectivesController>();
		}
 
		/// <summary>
		/// LateUpdate runs after every Update, so block_object_click is cleared only after any
		/// Update this frame has read it, and it has to be set again in each frame that needs
		/// blocking.
		/// </summary>
		void LateUpdate()
		{
			block_object_click = false;

			// Escape closes the manual when it is open without the menu; otherwise it opens the
			// in-game menu, but only while the game is not already paused.
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				if (manual_panel.activeSelf && !in_game_menu_panel.activeSelf)
				{
					showManualPanel(false);
				}
				else if (!game_pause)
				{
					showInGameMenu(true);
				}

			}
		}

		/// <summary>
		/// Spawns one floating income label under incomParent; the label's own coroutine animates
		/// it, and it runs on this controller.
		/// </summary>
		public void showIncomeText(Sprite resSprite, int count, Vector3 pos, bool isQueue, string prefix_text = "")
        {
            var o = Instantiate(IncomeTextPrefrab);
            o.transform.SetParent(incomParent);
            StartCoroutine(o.show(count, resSprite, pos, isQueue, prefix_text));
        }

        /// <summary>
        /// add random resource from base by some count
        /// used in stone
        /// </summary>
        /// <param name="pos"></param>
        public void AddRandomRes(Vector3 pos)
        {
			// Picks one of the first four base resources at random and adds between 20 and 45 of
			// it, bypassing the bonus and all_level_resource bookkeeping and without refreshing
			// the counters.
			int[] base_indexes = { 0, 1, 2, 3 };

			Int32 randomIndex = UnityEngine.Random.Range(0, base_indexes.Length);
            var res_index = base_indexes[randomIndex];
            Sprite resSprite = ResourceList.BaseResources[res_index];
            // Random.Range with ints excludes the upper bound, so the multiplier is 0 to 5 and the
            // count is 20, 25, 30, 35, 40 or 45.
            int count = UnityEngine.Random.Range(0, 6) * 5 + 20;
            resource.AddResource(resSprite, count);
            var o = Instantiate(IncomeTextPrefrab);
            o.transform.SetParent(incomParent);
            StartCoroutine(o.show(count, resSprite, pos, false, string.Empty));
            
        }

        /// <summary>
        /// Passes the NaN vector as the position, which makes the main overload place the income
        /// text at the unit's income position.
        /// </summary>
        public void AddResource(ResourceList res)
        {
            AddResource(res, CommonIncludes.NanVector3, string.Empty);
        }

        /// <summary>
        /// A null sprite is ignored; otherwise the pair is wrapped in a one-entry list and sent
        /// through the normal visible path.
        /// </summary>
        public void AddResources(Sprite _sprite, int _count)
        {
            if (_sprite == null)
                return;

            var res = new ResourceList();
            res.AddResource(_sprite, _count);

            AddResource(res);
        }

        /// <summary>
        /// add resource besides from inventory
        /// </summary>
        /// <param name="res">resources list</param>
        /// <param name="pos">мировые координаты ресурса</param>
        public void AddResource(ResourceList res, Vector3 pos, string prefix_text = "")
        {
            // Visible path: only keys that ResourceList.isNeedShow accepts reach the spendable
            // totals, while every key reaches all_level_resource. Base resources then play the
            // counter animation and float a label, and other shown resources update the inventory
            // UI.
            CSoundManager.StartSound(this, audioSource, LevelSounds.Instance.add_resource, 0);
            foreach (var pair in res)
            {
                if (ResourceList.isNeedShow(pair.Key))
                    resource.AddResource(pair.Key, pair.Value);
            }

            all_level_resource.AddResourceList(res);

            updateResourceStrings();

            // The NaN x coordinate is the "no position" marker produced by the one-argument
            // overload.
            bool isNullPos = float.IsNaN(pos.x);

            if (isNullPos)
            {
                pos = CUnitController.Instance.income_position;
            }

            foreach (var pair in res)
            {
                if (ResourceList.isNeedShow(pair.Key))
                {
                    if (!ResourceList.isBase(pair.Key))
                        CUIinventory.ChangeInventoryObject(pair.Key, pair.Value);
                    else
                    {
                        // Assumes resource_text is ordered like BaseResources, each entry with an
                        // Animator that has an "add_res" state.
                        resource_text[ResourceList.getBaseIndex(pair.Key)].GetComponent<Animator>().Play("add_res", -1);
                        showIncomeText(pair.Key, pair.Value, pos, false, prefix_text);
                    }
                }
            }

            
        }

        /// <summary>
        /// скрытое добавление ресурсов для бонусов
        /// </summary>
        /// <param name="res"></param>
        public void AddHidenResources(ResourceList res, bool all_types = false)
        {
			// Hidden path for bonuses, with no sound or floating text. By default only keys that
			// are not shown are added, and all_types adds every key. The inventory is touched only
			// for shown non-base keys, so only when all_types is true.
			foreach (var pair in res)
			{
                if (!ResourceList.isNeedShow(pair.Key) || all_types)
				{
					resource.AddResource(pair.Key, pair.Value);

					if (!ResourceList.isBase(pair.Key) && ResourceList.isNeedShow(pair.Key))
						CUIinventory.ChangeInventoryObject(pair.Key, pair.Value);
				}
			}

            // Every key still counts toward the level tally, even keys that the loop above
            // skipped.
            all_level_resource.AddResourceList(res);

            updateResourceStrings();
		}

        public void AddHidenResources(Sprite _sprite, int _count)
        {
            if (_sprite == null)
                return;
            
            var res = new ResourceList();
            res.AddResource(_sprite, _count);

            AddHidenResources(res);
        }

        /// <summary>
        /// подсчет и обновление количества ресурсов на экране
        /// </summary>
        private void updateResourceStrings()
        {
            // resource_text needs at least as many entries as there are base resources, or this
            // indexing throws.
            for (int i = 0; i < ResourceList.BaseResources.Length; i++)
            {
                resource_text[i].text = resource[ResourceList.BaseResources[i]].ToString();
            }
            OnResourceCountChange.Invoke();
        }

        /*
         * Unit methods
         */

        public void addAllObjects()
        {
			// Runs once from Start: it collects every active CUniversalObject in the scene, lets
			// each initialise, then computes reachability for the first time.
			objects_list.AddRange(FindObjectsOfType<CUniversalObject>());

            foreach (var obj in objects_list)
                obj.LevelStart();
            ChangeDanger();
		}

        /// <summary>
        /// The event fires every time, even when the reachability work below is skipped. When the
        /// changed point is a leaf, the pass returns early; otherwise it marks every point
        /// reachable from the unit's position and sets each object's reachable mark from its
        /// point's search_type.
        /// </summary>
        public void ChangeDanger(int place_pos = -1)
        {
            OnRoadDangerChange.Invoke();
            if (CWaypoins.Instance.IsLeaf(place_pos))
                return;
            CWaypoins.Instance.MarkAllReachablePointFrom(CUnitController.Instance.place_pos);
			foreach (var obj in objects_list)
			{
                var search_type = CWaypoins.Instance.getPoint(obj.place_pos).search_type;
                obj.SetReachableMarkActiv(search_type > 0);
			}
		}
                
        public void changeStage(CUniversalObject _obj)
        {
            objectivesController.UpdateReadyInfo(_obj.Name);
        }

        /// <summary>
        /// return count of level object by name and stage (-1 - not build)
        /// </summary>
        /// <returns></returns>
        public int getObjectCount(string _name, int _stage)
        {
			// Counts objects whose name and stage both match; the doc comment gives stage -1 as
			// the not-built stage.
			int value = 0;
			foreach (var obj in objects_list)
				if (obj.Name == _name && obj.config.current_stage == _stage)
                    value++;
            return value;
		}

        public CUniversalObject getUniObject(int place_pos)
		{
			return objects_list.Find(item => item.place_pos == place_pos);
		}
        public CUniversalObject getUniObject(string _name)
        {
            return objects_list.Find(item => item.Name == _name);
        }

        /// <summary>
        /// With contains_this_name the match is by substring, so "tree" also finds "tree_big";
        /// otherwise it needs the exact name. Each call returns a new list.
        /// </summary>
        public List<CUniversalObject> getUniObjects(string _name, bool contains_this_name = false)
        {
            if (contains_this_name)
            {
                return new List<CUniversalObject>(objects_list.FindAll(item => item.Name.Contains(_name)));
            }
            else
            {
                return new List<CUniversalObject>(objects_list.FindAll(item => item.Name == _name));
            }
        }

        /// <summary>
        /// get view object count
        /// </summary>
        public int getInventoryObjectCount(Sprite _sprite)
        {
			// Returns 0 for a sprite that has never been added instead of indexing a missing key.
			if (!resource.ContainsKey(_sprite))
				return 0;
            return resource[_sprite];
        }

        public bool isUIPanelVisible()
        {
            bool is_dialog = false;
            // The CDialog component is optional; without it no dialog counts as visible.
            if (gameObject.GetComponent<CDialog>())
            {
                is_dialog = gameObject.GetComponent<CDialog>().dialog_panel.activeSelf;
            }
			return level_results_panel.activeSelf || is_dialog || is_level_complete || 
                                                     in_game_menu_panel.activeSelf || manual_panel.activeSelf;
		}

        public void moveToScene(string scene_name)
        {
            // если рестарт - перезагружаем полностью сцену
            if (scene_name == "RestartScene")
            {
                // "RestartScene" is a sentinel name that reloads the active scene; any other name
                // is loaded as given.
                CSceneManager.Instance.moveToScene(SceneManager.GetActiveScene().name, false);
            }
            else
                CSceneManager.Instance.moveToScene(scene_name, false);
        }

        /// <summary>
        /// The panel is deactivated before pauseGame(false) runs; reversing the two would leave the
        /// menu active and pauseGame would refuse to unpause.
        /// </summary>
        public void showInGameMenu(bool b)
        {
            in_game_menu_panel.SetActive(b);
            pauseGame(b);
        }

        public void showManualPanel(bool b)
		{
            manual_panel.SetActive(b);
            pauseGame(b);
        }

		/// <summary>
		/// Pausing sets Time.timeScale to 0, which also stops WaitForSeconds waits and
		/// Time.deltaTime-based timers. Unpausing is ignored while the in-game menu is open, so
		/// closing the manual over the menu keeps the game paused.
		/// </summary>
		public void pauseGame(bool b)
		{
            if (!b && in_game_menu_panel.activeSelf)
                return;
            CSoundManager.SetAllSoundPause(b);
			Time.timeScale = b ? 0 : 1;
			game_pause = b;
		}

        public void showSimplePanel(string next_scene)
        {
            // The title comes from the key formed by the scene name plus "Message".
            var simple_panel = CommonIncludes.getChildGameObject(in_game_menu_panel, "simple_panel");
			var label = CommonIncludes.getChildGameObject(simple_panel, "title").GetComponent<Text>();
            label.text = TextReplaceController.getTextByKey(next_scene + "Message");

			simple_panel.SetActive(true);


            CSoundManager.buttonClick();
			var btn = CommonIncludes.getChildGameObject(simple_panel, "yes_button").GetComponent<Button>();
			// Old listeners are removed first, so reopening the panel for another scene does not
			// also fire the earlier scene change.
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(() => { moveToScene(next_scene); });
		}

		public void showTutorial(string text, Vector3 pos, TutorialDelegate click_delegate = null)
        {
			// An empty text key hides the tutorial panel instead of showing it.
			if (text == string.Empty)
			{
				tutorial_panel.SetActive(false);
            }
            else
            {
                CSoundManager.StartSound(this, audioSource, LevelSounds.Instance.show_panel, 0);
                // Only x and y are taken from the target; the panel keeps its own depth.
                pos.z = tutorial_panel.transform.position.z;
                tutorial_panel.transform.position = pos;
                tutorial_panel.GetComponentInChildren<Text>(true).text = TextReplaceController.getTextByKey(text);
                tutorial_panel.SetActive(true);

                //смещает панельку при показе чтобы не выходила за пределы канваса
                RectTransform te = tutorial_panel.GetComponent<RectTransform>();
                // Half the canvas size. The horizontal limit runs from minus half the width to
                // half the width minus the panel width: with a canvas 1920 wide and a panel 400
                // wide, an x of 700 becomes 560 and an x of -1000 becomes -960.
                Vector2 rp = gameObject.GetComponent<RectTransform>().sizeDelta / 2;

                var rpp = tutorial_panel.GetComponent<RectTransform>().anchoredPosition;

                float r = rp.x - te.sizeDelta.x; //right edge

                if (rpp.x > r)
                {
                    rpp.x = r;
                }
                else if (rpp.x < -rp.x)
                {
                    rpp.x = -rp.x;
                }

                te.anchoredPosition = rpp;

                // Without a delegate the listener from an earlier call stays attached.
                if (click_delegate != null)
                {
                    tutorial_panel.GetComponent<Button>().onClick.RemoveAllListeners();
                    tutorial_panel.GetComponent<Button>().onClick.AddListener(() => { click_delegate();});
                }
            }
        }

        public void setLevelComplete()
        {
            // Repeated calls after the first do nothing, so the dance, sound and results sequence
            // start once.
            if (is_level_complete)
                return;

            is_level_complete = true;

            game_pause = true;
            CUnitController.Instance.endLevelDance();
            CSoundManager.StartSound(this, audioSource, end_level_clip, 0);
            var firework_obj = CommonIncludes.getChildGameObject(gameObject, "fireworks");

            // выключаем все анимации, чтобы экран и огни не затемнялись
            var darkness_obj = CommonIncludes.getChildGameObject(gameObject, "darkness");
            // Inactive children are included, and their objects are switched off so that no
            // darkening animation keeps running over the end screen.
            var animators = darkness_obj.GetComponentsInChildren<Animator>(true);
            foreach (var a in animators)
                a.gameObject.SetActive(false);

            // The delay is the fireworks time only when a "fireworks" child exists; otherwise the
            // sequence starts at once.
            if (firework_obj)
            {
                StartCoroutine(showLevelResultPanel(firework_timer));
                firework_obj.gameObject.SetActive(true);
            }
            else
                StartCoroutine(showLevelResultPanel(0));
        }

        private IEnumerator showLevelResultPanel(float time)
        {
            // Needs a CDialog on this object, which is dereferenced after the first wait.
            var dialog = gameObject.GetComponent<CDialog>();

            // WaitForSeconds counts scaled time, so these delays advance only while Time.timeScale
            // is above zero.
            yield return new WaitForSeconds(time);
            dialog.showEndLevelDialog();

            // Waits until the end-of-level dialog has closed, then pauses one more second before
            // the results appear.
            yield return new WaitWhile(() => dialog.dialog_panel.activeSelf);

            yield return new WaitForSeconds(1f);

            game_pause = true;
            level_results_panel.GetComponent<CLevelResult>().show();
        }

        public void goToMap()
        {
            CSceneManager.Instance.moveToScene("MapScene", false);
        }

        public bool EnoughResources(ResourceList need)
        {
            // Relies on the >= operator that ResourceList defines for comparing two lists.
            return resource >= need;
        }

        /// <summary>
        /// достаточно ли уникального ресурса
        /// использовать для строительств и командного построения
        /// </summary>
        /// <param name="sprite"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public bool EnoughResource(Sprite sprite, int count)
        {
			// A sprite that has never been added counts as not enough, even when count is 0.
			if (!resource.ContainsKey(sprite))
				return false;
            return resource[sprite] >= count;
        }

        /// <summary>
        /// Checks and spends in one call: when funds are short it returns false and changes
        /// nothing; otherwise it deducts the price, removes shown non-base items from the inventory
        /// UI and refreshes the base counters.
        /// </summary>
        public bool EnoughAndConsiderPrice(ResourceList need)
        {
            bool enough = EnoughResources(need);
            if (!enough)
                return enough;
            resource.RemResourceList(need);
            foreach (var pair in need)
                if (ResourceList.isNeedShow(pair.Key) && !ResourceList.isBase(pair.Key))
                    CUIinventory.ChangeInventoryObject(pair.Key, -pair.Value);
            updateResourceStrings();
            return enough;
        }

        public void addConstructedBuilding()
        {
            buildings_built++;
        }

        /// <summary>
        /// Works on a copy, so the caller's list is not changed. The percentage is applied first
        /// and then the flat bonus: 40 with a 25 percent bonus gives 40*125/100 = 50, and a flat
        /// bonus of 5 makes it 55. Integer division truncates, so 30 with a 10 percent bonus gives
        /// 33.
        /// </summary>
        public ResourceList UseAllIncomeResourcesBonus(ResourceList incom)
        {
            if (incom == null)
                return incom;

            var result_incom = incom.Copy();
            foreach (var key in bonus_income_resource_percent.Keys)
            {
                if (result_incom.ContainsKey(key))
                    result_incom[key] = result_incom[key] * (bonus_income_resource_percent[key] + 100) / 100;
            }
			foreach (var key in bonus_income_resource.Keys)
			{
                // The flat bonus is added only to resources already present with a positive
                // amount, so zero or negative entries stay as they are.
                if (result_incom.ContainsKey(key) && result_incom[key] > 0)
                    result_incom[key] += bonus_income_resource[key];
            }
            return result_incom;
		}

        /// <summary>
        /// Same formula for one resource, but the flat bonus is added whatever the sign of count,
        /// and a null sprite returns count unchanged.
        /// </summary>
        public int UseAllIncomeResourcesBonus(Sprite res, int count)
        {
            if (res == null)
                return count;
            return count * (bonus_income_resource_percent[res] + 100) / 100 + bonus_income_resource[res];
        }

        /// <summary>
        /// Bonuses add up: calling this twice with 5 gives a flat bonus of 10 for that sprite.
        /// </summary>
        public void addBonusIncomeResource(Sprite sprite, int count)
        {
            bonus_income_resource.AddResource(sprite, count);
        }

        public void addBonusIncomeResourcePercent(Sprite sprite, int count)
        {
            bonus_income_resource_percent.AddResource(sprite, count);
        }
	}
}
