using System.Collections.Generic;
using UnityEngine;

namespace game
{
    // the level's workers: their home, and the targets that wait for a free worker
    public class CUnitController : MonoBehaviour
    {
        // an inactive worker that LevelStart copies
        public CWorker worker_prefab;

        // home: the road point nearest to it
        public int place_pos { get; private set; }

        // where income texts show when the income has no place of its own
        public Vector3 income_position { get; private set; }

        public bool inc_work_speed;

        public static CUnitController Instance { get; private set; }

        private struct Order
        {
            public CUniversalObject target;
            public E_PEOPLE_TYPE type;
            public Vector3 position;
        }

        private List<CWorker> workers = new List<CWorker>();
        private List<Order> orders = new List<Order>();

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            giveOrders();
        }

        // places CLevelConfig.start_worker_count workers at home
        public void LevelStart()
        {
            income_position = transform.position;
            place_pos = CWaypoins.Instance.getNearPoint(income_position);
            for (int i = 0; i < CLevelConfig.Instance.start_worker_count; i++)
            {
                CWorker worker = Instantiate(worker_prefab, transform);
                worker.name = "worker" + (i + 1);
                worker.setCurrentPosition(CWaypoins.Instance.getPoint(place_pos).position);
                worker.gameObject.SetActive(true);
                workers.Add(worker);
            }
        }

        public List<CWorker> getWorkers()
        {
            return workers;
        }

        public List<CWorker> getAllWarkersByType(E_PEOPLE_TYPE type)
        {
            return workers.FindAll(w => w.unit_type == type);
        }

        // a worker of that type exists and the place can be reached from home
        public bool UnitCanCome(int place, E_PEOPLE_TYPE type)
        {
            return getAllWarkersByType(type).Count > 0 && CWaypoins.Instance.getPath(place_pos, place) != null;
        }

        // a free worker of that type takes the target, or the next one that comes free
        public void addWorkerTarget(CUniversalObject target, E_PEOPLE_TYPE type, Vector3 position)
        {
            orders.Add(new Order { target = target, type = type, position = position });
            giveOrders();
        }

        // the workers sent there (all, or the last one) drop it and go home; the object is told
        public void removeWorkerTarget(CUniversalObject target, bool all_places)
        {
            bool removed = false;
            CWorker last = null;
            for (int i = orders.Count - 1; i >= 0 && (all_places || !removed); i--)
                if (orders[i].target == target)
                {
                    orders.RemoveAt(i);
                    removed = true;
                }
            for (int i = workers.Count - 1; i >= 0 && (all_places || !removed); i--)
                if (workers[i].getTarget() == target)
                {
                    workers[i].resetTarget();
                    last = last ?? workers[i];
                    removed = true;
                }
            if (removed)
                target.resetObject(all_places, last);
        }

        // the level is over: all workers stop and dance
        public void endLevelDance()
        {
            orders.Clear();
            foreach (var worker in workers)
                worker.dance();
        }

        private void giveOrders()
        {
            for (int i = 0; i < orders.Count; i++)
            {
                Order order = orders[i];
                CWorker worker = workers.Find(w => w.unit_type == order.type && w.getTarget() == null && !w.is_bag);
                if (worker == null)
                    continue;
                orders.RemoveAt(i--);
                worker.addTarget(order.target, order.position);
            }
        }
    }
}
