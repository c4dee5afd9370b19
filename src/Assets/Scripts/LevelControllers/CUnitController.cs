using System.Collections.Generic;
using UnityEngine;

namespace game
{
    /// <summary>
    /// the level's workers: their home, their targets
    /// </summary>
    public class CUnitController : MonoBehaviour
    {
        /// <summary>
        /// home point (the road point nearest to it)
        /// </summary>
        public int place_pos { get; private set; }

        /// <summary>
        /// where income texts show
        /// </summary>
        public Vector3 income_position { get; private set; }

        public bool inc_work_speed;

        public static CUnitController Instance { get; private set; }

        /// <summary>
        /// places the level's workers at home
        /// </summary>
        public void LevelStart()
        {
        }

        public List<CWorker> getWorkers()
        {
            return new List<CWorker>();
        }

        public List<CWorker> getAllWarkersByType(E_PEOPLE_TYPE type)
        {
            return new List<CWorker>();
        }

        /// <summary>
        /// a worker of that type exists and the place is reachable
        /// </summary>
        public bool UnitCanCome(int place, E_PEOPLE_TYPE type)
        {
            return false;
        }

        public void addWorkerTarget(CUniversalObject target, E_PEOPLE_TYPE type, Vector3 position)
        {
        }

        public void removeWorkerTarget(CUniversalObject target, bool all_places)
        {
        }

        public void endLevelDance()
        {
        }
    }
}
