using System.Collections.Generic;

namespace game
{
    // the bonus scene itself is not in this program
    public static class BonusScene
    {
        // full_game_total thresholds that open the bonus scene, one for each profile's current_point_level
        public static List<int> point_levels = new List<int> { 100000, 300000, 600000 };
    }
}
