using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    // the bonus scene: the bonuses not taken yet (bonus1 ... bonus27, as CInGameBonus applies them), one to choose
    public class BonusScene : MonoBehaviour
    {
        // full_game_total thresholds that open the bonus scene, one for each profile's current_point_level
        public static List<int> point_levels = new List<int> { 100000, 300000, 600000 };

        void Start()
        {
            for (int i = 1; i <= 27; ++i)
            {
                GameObject button = CommonIncludes.getChildGameObject(gameObject, "bonus" + i);
                if (CProfileManager.getProperty("bonus" + i + "_") > 0) button.SetActive(false);
                else button.GetComponentInChildren<Text>().text = TextReplaceController.getTextByKey("title_bonus" + i);
            }
        }

        // the chosen bonus goes into the profile, the next point level counts, the map opens
        public void chooseBonus(int bonus)
        {
            CProfileManager.setProperty("bonus" + bonus + "_", 1);
            CProfileManager.setProperty("current_point_level", CProfileManager.getProperty("current_point_level") + 1);
            CProfileManager.saveProfile();
            CSceneManager.Instance.moveToScene("MapScene", false);
        }
    }
}
