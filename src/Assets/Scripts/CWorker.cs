using UnityEngine;

namespace game
{
    /// <summary>
    /// a worker: walks the roads to its target, works there and carries the income home
    /// </summary>
    public class CWorker : MonoBehaviour
    {
        public E_PEOPLE_TYPE unit_type;

        /// <summary>
        /// carries a bag of income
        /// </summary>
        public bool is_bag { get; private set; }

        public void SetWorkAnimation(string animation_name, float time)
        {
        }

        public void StopWorking(CUniversalObject obj)
        {
        }

        public bool bagContainsKey(Sprite resource)
        {
            return false;
        }

        public int getBagProductCount(Sprite resource)
        {
            return 0;
        }

        public void resetBag()
        {
        }

        public void addTarget(CUniversalObject target, Vector3 position)
        {
        }

        public CUniversalObject getTarget()
        {
            return null;
        }

        /// <summary>
        /// it flees home because its road fell into danger
        /// </summary>
        public bool isWorkerScary()
        {
            return false;
        }

        public void setCurrentPosition(Vector3 position)
        {
        }

        public void setVisible(bool b)
        {
        }

        public bool isVisible()
        {
            return false;
        }

        public AnimatorStateInfo getCurrentStateInfo()
        {
            return default(AnimatorStateInfo);
        }
    }
}
