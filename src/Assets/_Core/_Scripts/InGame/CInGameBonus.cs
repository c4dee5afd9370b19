/*
 * Applies the profile's owned war-ability bonuses to objects in the current level. enableBonuses
 * walks bonus indices 1 to 27 and reads each one from CProfileManager. For each owned index that
 * has a case, it edits scene objects directly, sets one of the static fields, or calls one of two
 * helpers that scale enemy timers or a single building's timer. The two getBonusSpeed overloads
 * are separate queries that return a speed delta, not a new speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	//скрипт для сбора бонусов военных способностей
	public class CInGameBonus : MonoBehaviour {
        /// <summary>
        /// enableBonuses overwrites these static values when bonuses 20, 18, 3 and 11 are owned.
        /// The initializers are the values used when those bonuses are not owned.
        /// </summary>
        public static float succubus_pause = 0;
        public static float unfreeze_timer = 0;
        public static bool unfreeze_free = false;
        public static float bonfire_radius = 1;

        //метод проверяющий на наличие бонусов влияющих в скорость выполнения инструментов на сцене
        public static float getBonusSpeed(E_PEOPLE_TYPE type, float current_speed)
        {
            // Returns an extra amount to add, 10% of current_speed, when the bonus tied to this
            // type is owned. For example, a worker at speed 5 with bonus5_ gets 0.5. Each check
            // needs a different type, so at most one can match, and no match gives 0.
            if (CProfileManager.getProperty("bonus5_") > 0 && type == E_PEOPLE_TYPE.E_WORKER) return current_speed * 0.1f;
            if (CProfileManager.getProperty("bonus16_") > 0 && type == E_PEOPLE_TYPE.E_WIFE) return current_speed * 0.1f;
            if (CProfileManager.getProperty("bonus17_") > 0 && type == E_PEOPLE_TYPE.E_HERO) return current_speed * 0.1f;
            if (CProfileManager.getProperty("bonus21_") > 0 && type == E_PEOPLE_TYPE.E_DOG) return current_speed * 0.1f;
            return 0;
        }

        //метод проверяющий на наличие бонусов влияющих в скорость выполнения инструментов юнитов на сцене
        public static float getBonusSpeed(E_ENEMY_TYPES type, float current_speed)
        {
            // Same pattern for enemies, but the result is negated so that owned bonuses slow them.
            // A skeleton at speed 5 with bonus9_ yields -0.5.
            if (CProfileManager.getProperty("bonus9_") > 0 && type == E_ENEMY_TYPES.ENEMY_SKELETON) return -current_speed * 0.1f;
            if (CProfileManager.getProperty("bonus14_") > 0 && type == E_ENEMY_TYPES.ENEMY_WITCH) return -current_speed * 0.1f;
            if (CProfileManager.getProperty("bonus15_") > 0 && type == E_ENEMY_TYPES.ENEMY_GOBLIN) return -current_speed * 0.1f;
            if (CProfileManager.getProperty("bonus13_") > 0 && type == E_ENEMY_TYPES.ENEMY_SUCCUB) return -current_speed * 0.1f;
            if (CProfileManager.getProperty("bonus19_") > 0 && type == E_ENEMY_TYPES.ENEMY_BOAR) return -current_speed * 0.1f;
            return 0;
        }
        //метод устанавливающий действия для всех бонусов при загрузке
        public static void enableBonuses()
        {
            // Keys are built as "bonus" + i + "_", the same form as the literals in getBonusSpeed.
            // Indices with no case below, such as 5 or 9, do nothing here. The multiplying effects
            // compound if this method runs more than once; for example, tower cooldowns would end
            // up quartered.
            for (int i = 1; i <= 27; ++i)
            {
                if (CProfileManager.getProperty("bonus" + i + "_") > 0)
                {
                    switch (i)
                    {
                        case 1: CLevelController.Instance.getUniObjects("_altar", true).ForEach(x =>
                            {
                                // Adds -15 to the fourth slot of the press stage's base resource
                                // need. Altars without that stage are skipped.
                                if (x.config.getStageByName("press_stage") != null) x.config.getStageByName("press_stage").Need.Resources.AddBaseResource(new int[] { 0, 0, 0, -15 });
                            }); break;
                        case 2: CLevelTiming.Instance.addGoldTimer(10); break;
                        case 3: unfreeze_free = true; break;
                        case 4: CLevelController.Instance.getUniObjects("_altar", true).ForEach(x =>
                            {
                                // Passes a negative tenth of the stage's WorkTime, for example -2
                                // for a WorkTime of 20.
                                if (x.config.getStageByName("active_stage") != null) x.reduceWorkTime(-1f *( x.config.getStageByName("active_stage").WorkTime *0.1f), "active_stage");
                            }); break;
                        case 6: updateEnemyCD("Skeleton", 0.1f); break;
                        case 7: CLevelController.Instance.getUniObjects("tower", false).ForEach(x => { x.GetComponent<Tower>().fire_cooldown = x.GetComponent<Tower>().fire_cooldown * 0.5f; }); break;
                        case 8: updateBuildingTimer("mill", 0.9f); break;
                        // Subtracts half the food requirement from the first slot using integer
                        // division, so a need of 7 food gives -3.
                        case 10: CLevelController.Instance.getUniObjects("unicorn_food", true).ForEach(x => { if (x.config.getStageByName("stage1") != null)  x.config.getStageByName("stage1").Need.Resources.AddBaseResource(new int[] { -x.config.getStageByName("stage1").Need.Resources.getValue("food") / 2, 0, 0, 0 }); }); break;
                        case 11: bonfire_radius = 1.3f; break;
                        case 12:
                            List<CUniversalObject> unis = CLevelController.Instance.getUniObjects("military_tent", false);
                            foreach (CUniversalObject uni in unis)
                            {
                                CircleCollider2D collider = uni.GetComponent<MilitaryTent>().radar as CircleCollider2D;
                                // Grows the radar radius by 30%, for example from 2 to 2.6. The
                                // radar image is then scaled by the same factor so the drawn area
                                // matches.
                                collider.radius += collider.radius * 0.3f;
                                uni.GetComponent<MilitaryTent>().radar_image.transform.localScale *= 1.3f;
                            }
                            break;
                        case 18: unfreeze_timer = 10f; break;
                        case 20: succubus_pause = 3f; break;
                        case 22: updateBuildingTimer("lumbercamp", 0.9f); break;
                        case 23: updateBuildingTimer("druid_temple", 0.9f); break;
                        case 24: updateBuildingTimer("factory", 0.9f); break;
                        case 25: CLevelController.Instance.getUniObjects("trap", true).ForEach(x => { if (x.config.getStageByName("active_stage") != null) x.config.getStageByName("active_stage").Need.Resources.AddBaseResource(new int[] { -10, 0, 0, -10 }); }); break;
                        case 26: CUniversalObject goblin_base = CLevelController.Instance.getUniObject("goblin_base");
                            // Unity's object-to-bool check skips this bonus on levels without a
                            // goblin base.
                            if (goblin_base)
                            {
                                goblin_base.GetComponent<GoblinBaseController>().freedom_price = goblin_base.GetComponent<GoblinBaseController>().freedom_price * 0.5f;
                            }
                            break;
                        case 27: CLevelController.Instance.getUniObjects("_altar", true).ForEach(x =>
                            {
                                if (x.config.getStageByName("default_stage") != null) x.reduceWorkTime(-1f * (x.config.getStageByName("default_stage").WorkTime * 0.1f), "default_stage");
                            }); break;
                    }
                }
            }
        }

        static void updateEnemyCD(string enemy_name, float ratio)
        {
            // Does nothing when no CEnemyController instance exists in the scene.
            if (CEnemyController.Instance)
            {
                foreach(EnemyBase enemy_base in CEnemyController.Instance.enemies_base)
                {
                    // Matches by substring, so every prefab whose name contains enemy_name is
                    // changed.
                    if (enemy_base.enemyPrefrab.name.Contains(enemy_name))
                    {
                        // Lengthens Timer by the ratio, so 10 becomes 11 at a ratio of 0.1.
                        enemy_base.Timer += enemy_base.Timer * ratio;
                    }
                }
            }
        }

        static void updateBuildingTimer(string build_name, float ratio)
        {
            // Only the one object returned for this name is changed, and a missing building is
            // skipped.
            CUniversalObject building = CLevelController.Instance.getUniObject(build_name);
            if (building)
            {
                // Multiplies rather than adds, so a ratio of 0.9 turns a work_timer of 30 into 27.
                building.GetComponent<YankeeBuilding>().work_timer = building.GetComponent<YankeeBuilding>().work_timer * ratio;
            }
        }
    }
}
