/*
 * Tracks level time, the medal countdown and the day/night cycle. OnEnable publishes Instance and
 * starts at gold and daytime; Start loads the times from CLevelConfig and adjusts them for
 * difficulty. Each unpaused frame Update advances the timers, moves to the next day/night phase
 * with a three-second fade, and counts the active medal bar down, dropping to the next medal when
 * it empties. game_main_timer keeps running during a freeze; the medal and day/night timers stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace game
{
    public class CLevelTiming: MonoBehaviour
    {
        /// <summary>
        /// Time spent in the current medal stage; it returns to 0 each time a medal is lost.
        /// </summary>
        private float game_current_timer;
        /// <summary>
        /// Set at the start of setFreezePause; while true only game_main_timer advances.
        /// </summary>
        private bool freeze_pause;

        /// <summary>
        /// эти времена вешаются на уровни - сколько после первой постройки можно уложиться в золото и так далее
        /// </summary>
        private float gold_timer;
        /// <summary>
        /// Silver and bronze stages last fixed seconds set in Start; only gold comes from the level
        /// config.
        /// </summary>
        private float silver_timer;
        private float bronze_timer;

        public GameObject gold_image;
        public GameObject silver_image;
        public GameObject bronze_image;
        public GameObject freeze_image;

        public GameObject gold_star_image;
        public GameObject silver_star_image;

        public ParticleSystem snow_particle;

        public SpriteRenderer darkness;
        public Image day_image;
        public Image night_image;
        public Image day_timer;
        
        /// <summary>
        /// prolonge main timer
        /// </summary>
        public float game_main_timer { get; private set; }

        /// <summary>
        /// Phase lengths in seconds; Start adds the config values, and addDayNightTimers can
        /// lengthen them later.
        /// </summary>
        private float max_day_timer;
        private float max_night_timer;

        /// <summary>
        /// &lt true = day; false = night &gt
        /// </summary>
        public bool day_or_night { get; private set; }
        /// <summary>
        /// current timer
        /// if -1 then skip day/night updating
        /// </summary>
        private float current_daynight_timer;

        /// <summary>
        /// Fire halo animators of every "bonfire" object, faded along with the night.
        /// </summary>
        List<Animator> FireHalloAnimators = new List<Animator>();


        /// <summary>
        /// 0 - no medals
        /// 1 - bronze
        /// 2 - silver
        /// 3 - gold
        /// </summary>
        public int medal { get; private set; }

        public static CLevelTiming Instance { get; private set; }

        private bool isRelaxMode;

		/// <summary>
		/// Starting at gold means the medal only drops as the timers run out.
		/// </summary>
		void OnEnable()
		{
            Instance = this;
            medal = MedalType.GOLD_MEDAL;
			day_or_night = true;
		}

		// Use this for initialization
		void Start()
		{
            // Without a level config none of the timers are set up.
            if (!CLevelConfig.Instance)
                return;
            
            // Each bonfire needs a child named "fire_halo_new" with an Animator.
            foreach (var o in FindObjectsOfType<CUniversalObject>())
            {
                if (o.Name == "bonfire")
                    FireHalloAnimators.Add(o.transform.Find("fire_halo_new").GetComponent<Animator>());
            }

            gold_timer += CLevelConfig.Instance.Gold_time;
            silver_timer = 80;
            bronze_timer = 60;

            // Hard difficulty gives every medal stage 10 percent more time: gold 100 becomes 110,
            // silver 88 and bronze 66.
            if (CProfileManager.Difficulty == DIFFICULTY_NAMES.HARD)
            {
                gold_timer += gold_timer * 0.1f;
                silver_timer += silver_timer * 0.1f;
                bronze_timer += bronze_timer * 0.1f;
            }

            // Easy mode skips the medal countdown in Update, so the medal stays gold.
            isRelaxMode = CProfileManager.Difficulty == DIFFICULTY_NAMES.EASY;

            //если один из супертаймеров равен 0, то таймеры все выключаются
            if (CLevelConfig.Instance.day_time == 0 || CLevelConfig.Instance.night_time == 0)
            {
                // -1 turns the day/night cycle off; updateDayNight returns at once while the value
                // is negative.
                current_daynight_timer = -1f;
                return;
            }

			max_day_timer += CLevelConfig.Instance.day_time;
			max_night_timer += CLevelConfig.Instance.night_time;

			// A negative day length starts the level at night: the length is made positive and the
			// night fade starts at once.
			if (max_day_timer < 0)
			{
				max_day_timer = -max_day_timer;
				enableNight(day_or_night);
                day_or_night = false;
			}
			else
			{
                day_or_night = true;
			}
		}
		
		// Update is called once per frame
		void Update()
		{
            // game_pause stops every timer, including the main level timer.
            if (CLevelController.Instance.game_pause)
                return;

            game_main_timer += Time.deltaTime; //остается в любом случае, не зависимо от паузы

            // The freeze stops the medal and day/night timers but not the level time above.
            if (freeze_pause)
                return;

            game_current_timer += Time.deltaTime;
                
            updateDayNight();

            // Easy mode keeps the day/night cycle but never reduces the medal.
            if (isRelaxMode)
                return;

			if (gold_image.activeSelf)
			{
				// Fill is the fraction of the stage left: after 90 of 120 gold seconds it is 0.25.
				float timer = (gold_timer - game_current_timer) / gold_timer;

				if (timer <= 0)
				{
					gold_image.SetActive(false);
                    gold_star_image.GetComponent<Animator>().Play("fall", -1, 0);
					medal = MedalType.SILVER_MEDAL;
					// Resetting the stage timer gives the silver bar its full time from this
					// moment.
					game_current_timer = 0;
				}
				else
					gold_image.GetComponent<Image>().fillAmount = timer;
			}
			else if (silver_image.activeSelf)
			{
				float timer = (silver_timer - game_current_timer) / silver_timer;

				if (timer <= 0)
				{
					silver_image.SetActive(false);
					silver_star_image.GetComponent<Animator>().Play("fall", -1, 0);
                    medal = MedalType.BRONZE_MEDAL;
					game_current_timer = 0;
				}
				else
					silver_image.GetComponent<Image>().fillAmount = timer;
			}
			else if (bronze_image.activeSelf)
			{
				float timer = (bronze_timer - game_current_timer) / bronze_timer;

				if (timer <= 0)
				{
					bronze_image.SetActive(false);
					// When the bronze bar empties the medal stays bronze; with all three images
					// inactive no branch runs afterwards.
					medal = MedalType.BRONZE_MEDAL;
                    game_current_timer = 0;
				}
				else
					bronze_image.GetComponent<Image>().fillAmount = timer;
			}
		}

        /// <summary>
        /// замораживаем и размараживаем уровень
        /// тут производится анимация льда
        /// </summary>
        /// <returns>The <see cref="IEnumerator"/>.</returns>
        /// <param name="b">If set to <c>true</c> b.</param>
		public IEnumerator setFreezePause(bool b)
        {
            // The flag takes effect at once; the ice alpha then fades in 0.05 steps every 0.05
            // seconds, about one second. The caller has to run this with StartCoroutine.
            freeze_pause = b;
            var _color = freeze_image.GetComponent<Image>().color;

            if (b)
            {
                snow_particle.Play();
				for (float f = 0; f <= 1; f += 0.05f)
				{
                    _color.a = f;
                    freeze_image.GetComponent<Image>().color = _color;
                    yield return new WaitForSeconds(0.05f);
				}
            }
            else
            {
                snow_particle.Stop();
                for (float f = 1; f >= 0; f -= 0.05f)
				{
					_color.a = f;
					freeze_image.GetComponent<Image>().color = _color;
					yield return new WaitForSeconds(0.05f);
				}
            }
        }

        /// <summary>
        /// Обновление времени дня и ночи (нестатичных, т.е. поставленных на них объектов)
        /// </summary>
        private void updateDayNight()
		{
            // When the current phase reaches its length, the fade runs for the phase that is
            // ending, the phase flips and the phase timer restarts.
            if (current_daynight_timer < 0)
                return;

            current_daynight_timer += Time.deltaTime;
            float current_max_timer = day_or_night ? max_day_timer : max_night_timer;

			if (current_daynight_timer >= current_max_timer)
			{
				enableNight(day_or_night);
				day_or_night = !day_or_night;
				current_daynight_timer = 0;
			}
            // Shows the part of the current phase already used.
            day_timer.fillAmount = current_daynight_timer / current_max_timer;


        }

        /// <summary>
        /// включение ночи, выключение дня, все затемнения и т.д.
        /// </summary>
        private void enableNight(bool b)
        {
            // StopAllCoroutines halts every coroutine on this component, including an unfinished
            // day/night fade and any freeze fade started here.
            StopAllCoroutines();
            if (b)
            {
				StartCoroutine(CommonIncludes.universalTimeLerp(0, 1, 3, v =>
                {
    				DayToNightStep(v);
				}));
            }
			else
			{
				StartCoroutine(CommonIncludes.universalTimeLerp(1, 0, 3, v =>
				{
					DayToNightStep(v);
				}));
			}
		}
        
        void DayToNightStep(float v)
        {
			// v runs from 0 for day to 1 for night: the night image fades in, the scene tint moves
			// from white toward a bluish grey, and each fire halo gets the same value.
			Color _darkness = new Color(0.625f, 0.625f, 1f, 1f);
			night_image.color = new Color(1, 1, 1, v);
			darkness.color = Color.Lerp(Color.white, _darkness, v);
            foreach (var anim in FireHalloAnimators)
                anim.SetFloat("Night", v);
        }

        /// <summary>
        /// добавление дополнительного времени для уровня за сбор ресуров
        /// </summary>
        /// <param name="inc_time"></param>
        public void addGoldTimer(float inc_time)
        {
            // The gold fill is recomputed each frame from gold_timer, so the extra seconds appear
            // on the next update.
            gold_timer += inc_time;
        }

        public void addDayNightTimers(float _day, float _night)
        {
            max_day_timer += _day;
            max_night_timer += _night;
        }

        public float getSecondToNextNight()
        {
            // By day this is the rest of the day; by night it is the rest of the night plus a
            // whole day: with a 60-second day and a 30-second night, 20 seconds into the night
            // gives 30 + 60 - 20 = 70.
            return (day_or_night ? 0 : max_night_timer) + max_day_timer - current_daynight_timer;
        }

    }
}
