using System.Collections.Generic;

namespace game
{
    /// <summary>
    /// the bonus scene itself is not in this program
    /// </summary>
    public static class BonusScene
    {
        /// <summary>
        /// full_game_total thresholds that open the bonus scene, one for each profile's current_point_level
        /// </summary>
        public static List<int> point_levels = new List<int> { 100000, 300000, 600000 };
    }
}
