/*
 * Runs one clickable map object through the ordered stages in its config, where each stage needs
 * resources, workers and work time before it advances. LevelStart must be called before the other
 * members, since it caches the child markers, offsets, slider, bubble point and nearest waypoint
 * that they rely on. Clicks reserve worker slots through CUnitController and light V markers,
 * arriving workers are passed to startWorking, and that call starts the endWorkAfterTime
 * coroutine, which ends in finishWorking. finishWorking moves config.current_stage on and notifies
 * CLevelController, while resetObject cancels reservations and refunds an unstarted price. The
 * shared state is current_V_marker_visible (reserved slots), current_workers and arrivedWorkers
 * (arrived workers by slot) and current_work_time (progress).
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace game
{
    public class CUniversalObject : MonoBehaviour
    {
        public string Name;
        [SerializeField]
        private string nameTitle;
        public string NameTitle { get { return nameTitle; } set { nameTitle = value; } }
        public CObjectConfig config;

        /// <summary>
        /// Stage number that finishWorking moves config to; startWorking, GoToNextStage and
        /// startIfTimingWork set it to current_stage + 1, and finishWorking turns any value past
        /// the last stage into -1, meaning all stages are done.
        /// </summary>
        public int NextStage { get; set; }
        public bool isBuildings;

        /// <summary>
        /// Index of the waypoint nearest to the object, used for reachability checks, danger marks
        /// and the hit circle.
        /// </summary>
        public int place_pos { get; private set; }

        public bool is_working_now { get; private set; }
        public int finished_stage_count { get; private set; }
 

        private string need_postfix_text = string.Empty;
        public string NeedPostfixText { set { need_postfix_text = value; } }

        private Renderer rend;
        private AudioSource stage_sound;
        private HitImage main_image;
        private Transform ReachableMarkTransform;
        private StageChanger childUpdater;
        /// <summary>
        /// Number of enabled V markers, which equals the worker slots reserved by clicks;
        /// showMarker_V changes it by one at a time and never lets it exceed the marker count or
        /// drop below zero.
        /// </summary>
        private int current_V_marker_visible;
        private int worker_offset_point_number;
        private List<Renderer> V_Markers = new List<Renderer>(1);
        /// <summary>
        /// World positions of the "offset", "offset1", ... children; in multi-worker stages the
        /// worker in slot i is moved to Offsets[i].
        /// </summary>
        private List<Vector3> Offsets = new List<Vector3>(1);
        private float stage_work_time;
        public float current_work_time { get; private set; }
        private int current_workers;
        /// <summary>
        /// Indexed by the current stage's worker slot, so slot i holds the worker that fills
        /// stage.Workers[i]; null marks a free slot.
        /// </summary>
        private CWorker[] arrivedWorkers = new CWorker[10];
        private int endWorkCount;
        private Slider timing_slider;
        private Vector3 bubble_position;
        private GameObject bubble_pos_obj;
        private GameObject hit_template;
        private Coroutine work_coroutine;
        public int getVMarkerState() { return current_V_marker_visible; }
        
        /// <summary>
        /// Seconds between progress polls in step-by-step work.
        /// </summary>
        private float need_sbs_timer = 0.33f;
        public float StepByStepTimer { set { need_sbs_timer = value; } }

        public void LevelStart()
        {
            // Stage numbers in config are 1-based, as the replay loop below shows: stage 1 is
            // arr_stage[0], and -1 means finished.
            ReachableMarkTransform = transform.Find("reachable_mark");

            rend = GetComponent<Renderer>();
            stage_sound = gameObject.AddComponent<AudioSource>();
            main_image = gameObject.GetComponentInChildren<HitImage>();

            Vector3 offset_point = new Vector3(0f, 0f, 0f);
            // When an offset_point child exists, its local position is added to the object's
            // position so the waypoint search starts from that point rather than from the pivot.
            if (CommonIncludes.getChildGameObject(gameObject, "offset_point"))
                offset_point = CommonIncludes.getChildGameObject(gameObject, "offset_point").transform.localPosition;
            place_pos = CWaypoins.Instance.getNearPoint(transform.position + offset_point);

            if (CommonIncludes.getChildGameObject(gameObject, "timing"))
            {
                timing_slider = CommonIncludes.getChildGameObject(gameObject, "timing").GetComponent<Slider>();
                // Hidden until work actually starts.
                timing_slider.gameObject.SetActive(false);
            }

            GameObject marker_V = CommonIncludes.getChildGameObject(gameObject, "marker_V");
            int num = 1;
            // Markers are found by the names marker_V, marker_V1, marker_V2 and so on, and the
            // first missing name ends the search; with marker_V and marker_V1 but no marker_V2,
            // two markers are collected. Each one has its z lowered by 3.
            while (marker_V)
            {
                marker_V.transform.position = new Vector3(marker_V.transform.position.x, marker_V.transform.position.y, marker_V.transform.position.z - 3.0f);
                V_Markers.Add(marker_V.GetComponent<Renderer>());
                marker_V = CommonIncludes.getChildGameObject(gameObject, "marker_V" + num);
                ++num;
            }

            GameObject offset = CommonIncludes.getChildGameObject(gameObject, "offset");
            num = 1;
            while (offset)
            {
                Offsets.Add(offset.transform.position);
                offset = CommonIncludes.getChildGameObject(gameObject, "offset" + num);
                ++num;
            }
            // The fallback guarantees that Offsets[0] exists, which getFirstOffset and OnMouseUp
            // depend on.
            if (Offsets.Count == 0)
                Offsets.Add(CWaypoins.Instance.getPoint(place_pos).position);

            bubble_pos_obj = CommonIncludes.getChildGameObject(gameObject, "bubble_pos");
            bubble_position = bubble_pos_obj ? bubble_pos_obj.transform.position : transform.position;
            hit_template = CommonIncludes.getChildGameObject(gameObject, "hit_template");
            if (main_image && hit_template)
            {
                Vector3 hp = hit_template.transform.position;
                // The depth shift grows with the image's x rotation: at 30 degrees it is 30 * 0.01
                // + 0.1 = 0.4, subtracted from the template's z.
                float z = main_image.transform.rotation.eulerAngles.x * 0.01f + 0.1f;
                hit_template.transform.position = new Vector3(hp.x, hp.y, hp.z - z);
            }

            is_working_now = false;
            finished_stage_count = 0;
            current_work_time = 0;
            
            // A stage whose first worker is E_TIME runs without clicks, so it is started here.
            startIfTimingWork();

            // Keeps the reachable mark's two states in step with every resource change.
            CLevelController.Instance.OnResourceCountChange.AddListener(SetReachableMarkBright);

            if (isBuildings)
                childUpdater = gameObject.GetComponentInChildren<StageChanger>();

            if (config.getCurrentStage() != null)
                setCurentDanger(config.getCurrentStage().danger);

            config.DefaultInteraction.Invoke();
            if (config.current_stage != 1)
            {
                // With current_stage -1, end_index is Length + 1, so every stage's EndInteraction
                // runs. Otherwise only the stages before the current one run: with current_stage 3
                // the loop calls arr_stage[0] and arr_stage[1].
                int end_index = config.current_stage == -1 ? config.arr_stage.Length + 1 : Math.Min(config.current_stage, config.arr_stage.Length); // if current = -1 - need to reset all states, else if reloading level
                for (int i = 1; i < end_index; ++i)
                    config.arr_stage[i - 1].interaction.EndInteraction.Invoke();
            }

            // Gives every child canvas, such as the timing slider's, the main camera.
            Camera cam = GameObject.Find("Main Camera").GetComponent<Camera>();
            foreach (var canvas in GetComponentsInChildren<Canvas>())
                canvas.worldCamera = cam;
        }

        public Vector3 getFirstOffset()
        {
            return Offsets[0];
        }

        /// <summary>
        /// Unity calls this each frame while the pointer is over the collider. A right release
        /// cancels work, and for multi-worker step-by-step stages the bubble is rebuilt only when
        /// the need has changed.
        /// </summary>
        private void OnMouseOver()
        {
            if (config.current_stage == -1)
                return;

            if (Input.GetMouseButtonUp(1))
                rightClick();

            if (config.getCurrentStage().Workers.Length > 1 && GetComponent<NeedStepByStep>() && GetComponent<NeedStepByStep>().needIsChanged())
            {
                ResourceList need_next = GetComponent<NeedStepByStep>().getCurrentNeed();
                bubble_position = bubble_pos_obj ? bubble_pos_obj.transform.position : transform.position;
                BubbleInfo bi = new BubbleInfo(nameTitle, bubble_position, need_next, config.getCurrentStage().Incom.Resources, string.Empty);
                if (GetComponent<NeedStepByStep>()) bi.always_available = true;
                CLevelController.Instance.Bubble.ShowBubble(bi, 0);
            }
        }

        /// <summary>
        /// More markers than arrived workers means some reservations are still pending, so targets
        /// are removed, all of them when the stage is not parallel. Otherwise one arrived worker is
        /// removed from a multi-worker stage.
        /// </summary>
        public void rightClick()
        {
            if (current_V_marker_visible == 0)
                return;
            if (current_V_marker_visible > current_workers)
            {
                bool all_places = !config.getCurrentStage().isPapallelWorks;
                CUnitController.Instance.removeWorkerTarget(this, all_places);
            }
            else if (config.getCurrentStage().Workers.Length > 1 && current_workers > 0)
            {
                CUnitController.Instance.removeWorkerTarget(this, false);
                // current_workers is read again after removeWorkerTarget, so to_do_when_stop runs
                // only if that call left no workers.
                if (GetComponent<NeedStepByStep>() && current_workers == 0)
                    GetComponent<NeedStepByStep>().to_do_when_stop.Invoke();
            }
        }

        /// <summary>
        /// Highlights the image, then shows the need bubble only while free slots remain
        /// (Workers.Length greater than the reserved markers).
        /// </summary>
        private void OnMouseEnter()
        {
            if (CLevelController.Instance.isUIPanelVisible())
                return;

            if (config.current_stage == -1)
                return;

            if (main_image)
            {
                Color col = CommonIncludes.ConvertColor(140, 140, 140, 128);
                main_image.SetBaseColor(col);
            }

            Stage stage = config.getCurrentStage();
            if (stage != null && stage.Workers.Length > current_V_marker_visible)
            {
                ResourceList need = stage.Need.Resources;
                if (stage.Workers.Length > 1 && GetComponent<NeedStepByStep>())
                    need = GetComponent<NeedStepByStep>().getCurrentNeed();

                bubble_position = bubble_pos_obj ? bubble_pos_obj.transform.position : transform.position;
                BubbleInfo bi = new BubbleInfo(nameTitle, bubble_position, need, stage.Incom.Resources, need_postfix_text);
                if (GetComponent<NeedStepByStep>()) bi.always_available = true;
                // While a single-worker stage is in progress, the bubble shows only the title,
                // since its price is already paid.
                if (current_work_time > 0 && stage.Workers.Length <= 1)
                    CLevelController.Instance.Bubble.ShowBubble(new BubbleInfo(nameTitle, bubble_position, null, null, string.Empty), 0.25f);
                else
                    CLevelController.Instance.Bubble.ShowBubble(bi, 0.25f);
            }

            // check working only if it is not in progress
            if (current_work_time == 0)
                CLevelController.Instance.hit_circle.showCircle(hit_template, stage.Need.Resources, place_pos);
            else
                CLevelController.Instance.hit_circle.showCircle(hit_template, null);
        }

        /// <summary>
        /// Restores the base colour of 128 that OnMouseEnter raised to 140.
        /// </summary>
        private void OnMouseExit()
        {
            CLevelController.Instance.Bubble.hideBubble();
            CLevelController.Instance.hit_circle.hideCircle();
            if (main_image)
            {
                Color col = CommonIncludes.ConvertColor(128, 128, 128, 128);
                main_image.SetBaseColor(col);
            }
        }

        /// <summary>
        /// The checks run in order: object active and clicks allowed, stage pressable, resources
        /// enough (only before work starts), no-worker stages finish at once, E_TIME stages ignore
        /// clicks, road reachable, and only then are slots reserved.
        /// </summary>
        public void OnMouseUp()
        {
            if (!isActiv() || CLevelController.Instance.block_object_click)
                return;

            Stage stage = config.getCurrentStage();
            if (stage.not_press)
                return;

            bubble_position = bubble_pos_obj ? bubble_pos_obj.transform.position : transform.position;
            if(!CLevelController.Instance.EnoughResources(stage.Need.Resources) && current_work_time == 0)
            {
                ResourceList need = stage.Need.Resources;
                if (stage.Workers.Length > 1 && GetComponent<NeedStepByStep>())
                    need = GetComponent<NeedStepByStep>().getCurrentNeed();

                BubbleInfo bi = new BubbleInfo(nameTitle, bubble_position, need, stage.Incom.Resources, string.Empty);
                if (GetComponent<NeedStepByStep>()) bi.always_available = true;
                CLevelController.Instance.Bubble.ShowBubble(bi, 0, true);
                return;
            }

            if(stage.Workers.Length <= 0)
            {
                finishWorking(null);
                return;
            } else
            {
                if (stage.Workers[0].workerType == E_PEOPLE_TYPE.E_TIME)
                    return;
            }

            if(!CUnitController.Instance.UnitCanCome(place_pos, stage.Workers[0].workerType))
            {
                CLevelController.Instance.Bubble.ShowBubble(new BubbleInfo("road_blocked", bubble_position, null, null, string.Empty), 0);
                return;
            }

            int visibles = current_V_marker_visible;
            if (stage.isPapallelWorks)
            {
                // In parallel stages each click reserves one slot, using the reserved count as the
                // slot index: with 3 slots and 2 reserved, Workers[2] is requested. The count is
                // also capped by the number of workers of the first slot's type.
                if (visibles >= stage.Workers.Length || visibles >= CUnitController.Instance.getAllWarkersByType(stage.Workers[0].workerType).Count) // Normal one, create target point
                    return;
                CUnitController.Instance.addWorkerTarget(this, stage.Workers[visibles].workerType, Offsets[0]);
            } else
            {
                // Non-parallel stages reserve every slot on the first click, and later clicks are
                // ignored until a reset.
                if (visibles > 0)
                    return;
                for (int j = 0; j < stage.Workers.Length; ++j)
                {
                    StageNeedWorker stnw = stage.Workers[j];
                    // Every worker heads to Offsets[0]; startWorking moves multi-worker arrivals
                    // to their own Offsets[i].
                    CUnitController.Instance.addWorkerTarget(this, stnw.workerType, Offsets[0]);
                }
            }
            showMarker_V(true);
            CLevelController.Instance.hit_circle.showCircle(hit_template, null);
            // The price is charged only for single-worker stages not yet in progress, the same
            // condition that giveBackPrice uses to refund it.
            if(current_work_time == 0 && stage.Workers.Length <= 1)
                CLevelController.Instance.EnoughAndConsiderPrice(config.getCurrentStage().Need.Resources);

            // Hides the bubble and circle and restores the colour after a successful click.
            OnMouseExit();
        }

        /// <summary>
        /// Rejects clicks while a UI panel is open, after the last stage (-1) and for stage numbers
        /// past the array.
        /// </summary>
        private bool isActiv()
        {
            if (CLevelController.Instance.isUIPanelVisible())
                return false;
            if (config.current_stage < 0 || config.current_stage > config.arr_stage.Length)
                return false;
            return true;
        }

        /// <summary>
        /// Passing true enables the marker at index count and increments the count, while false
        /// disables the last enabled one and decrements it. An index out of range changes nothing,
        /// so with 2 markers and a count of 2, another true call is ignored.
        /// </summary>
        public void showMarker_V(bool b)
        {
            int num;
            if (b)
                num = current_V_marker_visible;
            else
                num = current_V_marker_visible - 1;

            if (num < 0 || num >= V_Markers.Count)
                return;

            V_Markers[num].enabled = b;

            if (b)
                ++current_V_marker_visible;
            else
                --current_V_marker_visible;

            if (current_V_marker_visible < 0)
                current_V_marker_visible = 0;

        }

        /// <summary>
        /// Only acts while at least one worker slot is still unreserved.
        /// </summary>
        public void showMarker_X(bool b)
        {
            if (current_V_marker_visible >= config.getCurrentStage().Workers.Length)
                return;

            GameObject X_marker = CommonIncludes.getChildGameObject(gameObject, "marker_X");
            if (X_marker)
                X_marker.GetComponent<Renderer>().enabled = b;
        }

        /// <summary>
        /// Cancelling all targets, or any target of a non-parallel stage, clears every marker and
        /// the worker count. In a parallel stage, one marker is removed, and the given worker's
        /// slot is freed only if that worker had arrived.
        /// </summary>
        public void resetObject(bool _all_targets = false, CWorker _worker = null)
        {
            Stage st = config.getCurrentStage();
            if (_all_targets || !st.isPapallelWorks)
            {
                while (current_V_marker_visible > 0)
                    showMarker_V(false);
                current_workers = 0;
            }  else
            {
                showMarker_V(false);
                if (_worker && current_workers > 0)
                {
                    int working_number = Array.IndexOf(arrivedWorkers, _worker);
                    if (working_number >= 0)
                    {
                        current_workers--;
                        arrivedWorkers[working_number] = null;
                    }
                }
            }

            // Once no workers remain, animations, the coroutine and sound stop, all slots are
            // cleared and an unstarted single-worker price is refunded.
            if (current_workers == 0)
            {
                Array.ForEach(gameObject.GetComponentsInChildren<Animator>(), (Animator a) => { a.Play("stop", -1);  });
                if (work_coroutine != null)
                    StopCoroutine(work_coroutine);
                is_working_now = false;
                resetArrivedWorkers();
                giveBackPrice();
                resetSound();
            }
        }

        /// <summary>
        /// Called once per arriving worker, which takes the first empty slot of its type.
        /// </summary>
        public void startWorking(CWorker _worker)
        {
            current_workers++;
            Stage st = config.getCurrentStage();
            NextStage = config.current_stage + 1;
            for (int i = 0; i < st.Workers.Length; ++i)
                if (arrivedWorkers[i] == null && st.Workers[i].workerType == _worker.unit_type)
                {
                    if(Offsets.Count > i && st.Workers.Length > 1)
                        _worker.setCurrentPosition(Offsets[i]);
                    arrivedWorkers[i] = _worker;
                    if(st.isPapallelWorks)
                        _worker.SetWorkAnimation(st.Workers[i].Animation, st.WorkTime);
                    break;
                }

            // A non-parallel stage waits until every slot is filled: with 2 slots the first
            // arrival returns here and the second goes on to start the animations and the timer
            // together.
            if (st.isPapallelWorks == false && current_workers < st.Workers.Length)
                return;

            if (st.isPapallelWorks == false)
            {
                for (int i = 0; i < st.Workers.Length; ++i)
                    if (arrivedWorkers[i] != null)
                        arrivedWorkers[i].SetWorkAnimation(st.Workers[i].Animation, st.WorkTime);
            }

            if (timing_slider)
                timing_slider.gameObject.SetActive(true);

            // In parallel stages only the first arrival starts the timer, so later arrivals do not
            // restart it; StartInteraction, however, runs on every arrival that reaches this
            // point.
            if (current_workers == 1 || st.isPapallelWorks == false)
            {
                if (work_coroutine != null)
                    StopCoroutine(work_coroutine);
                work_coroutine = StartCoroutine(endWorkAfterTime(_worker, st.WorkTime));
            }
            st.interaction.StartInteraction.Invoke(st.WorkTime);
        }


        /// <summary>
        /// Two modes. Multi-worker stages that have NeedStepByStep poll a progress ratio every
        /// need_sbs_timer seconds, and a negative ratio cancels all targets and exits without
        /// finishWorking. All other stages add frame time to current_work_time until it reaches
        /// WorkTime.
        /// </summary>
        private IEnumerator endWorkAfterTime(CWorker worker, float workTime)
        {
            is_working_now = true;
            Stage Stage = config.getCurrentStage();
            if (Stage.Workers.Length > 1 && GetComponent<NeedStepByStep>())
            {
                NeedStepByStep step = GetComponent<NeedStepByStep>();
                CImageHolder img_holder = main_image.GetComponent<CImageHolder>();
                float work_ratio = step.getNextStep(current_workers);
                while (work_ratio < 1)
                {
                    if (timing_slider)
                        timing_slider.value = Mathf.Lerp(0, 1, work_ratio); 
                    if (img_holder)
                        img_holder.switchImageByRatio(work_ratio);

                    yield return new WaitForSeconds(need_sbs_timer);

                    work_ratio = step.getNextStep(current_workers);
                    if (work_ratio < 0)
                    {
                        CUnitController.Instance.removeWorkerTarget(this, true);
                        yield break;
                    }
                }
                if (img_holder)
                    img_holder.switchImageByRatio(1);
            }
            else
            {
                while (current_work_time < Stage.WorkTime)
                {
                    // Progress does not advance while the game is paused.
                    while (CLevelController.Instance.game_pause)
                        yield return null;
                    current_work_time += Time.deltaTime;
                    // With inc_work_speed on, non-E_TIME stages add time twice per frame, so a
                    // 4-second stage ends after about 2 seconds.
                    if (Stage.Workers.Length > 0 && CUnitController.Instance.inc_work_speed)
                        current_work_time += Stage.Workers[0].workerType != E_PEOPLE_TYPE.E_TIME ? Time.deltaTime : 0;
                    if (timing_slider)
                        timing_slider.value = Mathf.Lerp(0, 1, current_work_time / Stage.WorkTime);
                    yield return new WaitForEndOfFrame();
                }
            }
            is_working_now = false;
            if(timing_slider)
                timing_slider.gameObject.SetActive(false);
            finishWorking(worker);
        }

        /// <summary>
        /// Shortens WorkTime by delta_time for the named stage, or for every stage when no name is
        /// given. If the current stage is affected and running, progress keeps its fraction: with
        /// WorkTime 10, progress 5 and delta 4, progress becomes (10 - 4) * 0.5 = 3, still half of
        /// the new 6.
        /// </summary>
        public void reduceWorkTime(float delta_time, string stage_name = "")
        {
            if (config.getCurrentStage() == null)
                return;
            if (config.getCurrentStage().StageName == stage_name || stage_name == string.Empty)
            {
                if (current_work_time > 0 && config.getCurrentStage().WorkTime != 0)
                    current_work_time = (config.getCurrentStage().WorkTime - delta_time) * (current_work_time / config.getCurrentStage().WorkTime);
                
            }
            if (stage_name != string.Empty)
                config.getStageByName(stage_name).WorkTime -= delta_time;
            else
                Array.ForEach(config.arr_stage, (Stage s) => {
                        s.WorkTime -= delta_time;
                });
        }

        /// <summary>
        /// Forces the current stage to complete as if its work had ended.
        /// </summary>
        public void GoToNextStage()
        {
            NextStage = config.current_stage + 1;
            if (timing_slider)
                timing_slider.gameObject.SetActive(false);
            finishWorking(null);
        }

        /// <summary>
        /// Ignored once all stages are done (negative stage).
        /// </summary>
        public void finishWorking(CWorker worker)
        {
            if(config.current_stage < 0)
            {
                return;
            }
            Stage Stage = config.getCurrentStage();
            

            is_working_now = false;
            finished_stage_count++;
            current_work_time = 0;

            if (work_coroutine != null)
                StopCoroutine(work_coroutine);
            Stage.interaction.EndInteraction.Invoke();

            current_workers = 0;
            while (current_V_marker_visible > 0)
                showMarker_V(false);

            // Workers are told to stop before resetArrivedWorkers clears the slots; in the other
            // order no worker would receive StopWorking.
            for (int i = 0; i < Stage.Workers.Length; ++i)
                if (arrivedWorkers[i])
                    arrivedWorkers[i].StopWorking(this);

            endWorkCount++;
            resetArrivedWorkers();
            if (Stage.Workers.Length > 1)
                CUnitController.Instance.removeWorkerTarget(this, true);

            // Finishing the last stage sets current_stage to -1.
            if (NextStage > config.arr_stage.Length)
                NextStage = -1;

            config.current_stage = NextStage;
            endWorkCount = 0;

            if (config.current_stage == -1)
            {
                setCurentDanger(false);
                SetReachableMarkActiv(false);
            }
            else
                setCurentDanger(config.getCurrentStage().danger);

            // Chains straight into the next stage if it is timed; a timed stage with WorkTime 0 or
            // less calls finishWorking again at once, so several such stages can pass in one call.
            startIfTimingWork();
            CLevelController.Instance.changeStage(this);
        }

        /// <summary>
        /// Starts a timed stage only when its first worker slot is E_TIME; such a stage never waits
        /// for clicks or workers.
        /// </summary>
        private void startIfTimingWork()
        {
            Stage st = config.getCurrentStage();
            if (st == null)
                return;
            if (st.Workers.Length <= 0)
                return;
            if (st.Workers[0].workerType != E_PEOPLE_TYPE.E_TIME)
                return;

            NextStage = config.current_stage + 1;
            if (st.WorkTime <= 0)
            {
                finishWorking(null);
                return;
            }
            if (timing_slider)
                timing_slider.gameObject.SetActive(true);
            if (work_coroutine != null)
                StopCoroutine(work_coroutine);
            work_coroutine = StartCoroutine(endWorkAfterTime(null, st.WorkTime));
            st.interaction.StartInteraction.Invoke(st.WorkTime);
        }

        private void resetArrivedWorkers()
        {
            for (int i = 0; i < arrivedWorkers.Length; ++i)
                arrivedWorkers[i] = null;
        }

        /// <summary>
        /// Returns the arrived worker in the lowest slot, or null when none has arrived.
        /// </summary>
        public CWorker getFirstWorker()
        {
            foreach(CWorker tmp in arrivedWorkers)
            {
                if (tmp != null)
                    return tmp;
            }
            return null;
        }

        public int getArrivedWorkersCount()
        {
            int arrived = 0;
            foreach (CWorker tmp in arrivedWorkers)
            {
                if (tmp != null)
                    arrived++;
            }
            return arrived; 
        }

        /// <summary>
        /// Marks the waypoint first, then tells the level controller so it can react to that
        /// waypoint.
        /// </summary>
        public void setCurentDanger(bool isDanger)
        {
            CWaypoins.Instance.getPoint(place_pos).setDanger(isDanger);
            CLevelController.Instance.ChangeDanger(place_pos);
        }

        /// <summary>
        /// The mark stays hidden once all stages are finished, whatever is requested.
        /// </summary>
        public void SetReachableMarkActiv(bool isActiv)
        {
            if (ReachableMarkTransform == null)
                return;
            isActiv &= config.current_stage >= 0;
            ReachableMarkTransform.gameObject.SetActive(isActiv);
        }

        /// <summary>
        /// Expects two children: child 0 is shown when resources are short, child 1 when the
        /// current need is affordable.
        /// </summary>
        public void SetReachableMarkBright()
        {
            if (ReachableMarkTransform == null)
                return;
            Stage curStage = config.getCurrentStage();
            if (curStage == null)
                return;

            bool enough = CLevelController.Instance.EnoughResources(curStage.Need.Resources);
            ReachableMarkTransform.GetChild(0).gameObject.SetActive(!enough);
            ReachableMarkTransform.GetChild(1).gameObject.SetActive(enough);
        }
            

        public int getPlacePos()
        {
            return place_pos;
        }

        /// <summary>
        /// Refunds only what OnMouseUp charged: a single-worker stage with no progress yet.
        /// </summary>
        private void giveBackPrice()
        {
            if (config.getCurrentStage() == null)
                return;
            if (current_work_time == 0 && (config.getCurrentStage().Workers.Length <= 1))
                CLevelController.Instance.AddHidenResources(config.getCurrentStage().Need.Resources, true);
        }

        /// <summary>
        /// Applies the controller's income bonus before adding, then clears the stage's income list
        /// so the same income is not paid twice.
        /// </summary>
        public void AddAllIncome()
        {
            ResourceList res_up = config.getCurrentStage().Incom.Resources;
            res_up = CLevelController.Instance.UseAllIncomeResourcesBonus(res_up);
            CLevelController.Instance.AddHidenResources(res_up, true);
            config.getCurrentStage().Incom.Resources.Clear();
        }

        #region sound_functions
        public void resetSound()
        {
            if (stage_sound.isPlaying)
                stage_sound.Stop();
        }

        /// <summary>
        /// Sounds are skipped while the game is paused or before LevelStart has added the source.
        /// </summary>
        public void StartSound(AudioClip clip, float time)
        {
            if (!stage_sound || CLevelController.Instance.game_pause)
                return;
            CSoundManager.StartSound(this, stage_sound, clip, time);
        }

        public void StartSound(AudioClip clip)
        {
            StartSound(clip, 0);
        }

        public void StartLoopSound(AudioClip clip)
        {
            StartSound(clip, 100000);
        }

        #endregion

        /// <summary>
        /// Returns false when the 2D collider is missing or disabled, otherwise whether the point
        /// lies inside it.
        /// </summary>
        public bool pointInObjectColliderZone(Vector3 pos)
        {
            Collider2D collider = GetComponent<Collider2D>();
            if (!collider)
                return false;
            if (!collider.enabled)
                return false;
            if (collider.OverlapPoint(pos))
                return true;
            return false;
        }

        /// <summary>
        /// Counts one unit of the sprite as a hidden resource.
        /// </summary>
        public void addObjectiveSprite(Sprite objective_sprite)
        {
            CLevelController.Instance.AddHidenResources(objective_sprite, 1);
        }
    }
}
