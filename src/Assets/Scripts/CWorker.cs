/*
 * Moves a worker along a list of road points and acts when it reaches the end. Update steps toward
 * route[0], or toward end_position once the route is empty, and calls arrive there. arrive starts
 * work at the target, or, at home, hands in the bag. walkTo plans each walk and is shared by
 * addTarget, goHome, resetTarget, StopWorking and the danger check in Update. target, route,
 * last_point and walking carry the state between these calls, and the unit controller reads
 * getTarget and is_bag to tell whether the worker is free.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    // a worker: walks the roads to its target, works there and carries the income home
    public class CWorker : MonoBehaviour
    {
        public E_PEOPLE_TYPE unit_type;
        public float speed = 2f;

        // carries a bag of income
        public bool is_bag { get; private set; }

        private CUniversalObject target;
        private List<Point> route = new List<Point>();
        private Point last_point;
        private Vector3 end_position;
        private bool walking;
        private bool scary;
        private bool dancing;
        private ResourceList bag = new ResourceList();
        private Animator animator;
        private SpriteRenderer sprite_renderer;

        void Awake()
        {
            animator = GetComponent<Animator>();
            sprite_renderer = GetComponent<SpriteRenderer>();
        }

        void Update()
        {
            // A worker that is dancing never moves again, because nothing here sets dancing back
            // to false.
            if (!walking || dancing || CLevelController.Instance.game_pause)
                return;
            // The bonus is added to the base speed before scaling by frame time. For example,
            // speed 2 with a bonus of 0.5 at a deltaTime of 0.02 gives a step of 0.05 units this
            // frame.
            float step = (speed + CInGameBonus.getBonusSpeed(unit_type, speed)) * Time.deltaTime;
            // Road points come first; end_position is only approached after the last point is
            // taken off the route.
            Vector3 next = route.Count > 0 ? route[0].position : end_position;
            transform.position = Vector3.MoveTowards(transform.position, next, step);
            // MoveTowards lands exactly on next when it is within one step, so this returns on
            // every frame until the point is reached.
            if (transform.position != next)
                return;
            if (route.Count == 0)
                arrive();
            else
            {
                // The point just passed is kept so walkTo can avoid turning back over it.
                last_point = route[0];
                route.RemoveAt(0);
                // a point on the way fell into danger: another road, or home
                if (target && route.Exists(p => p.isDanger() && p != route[route.Count - 1]) && !walkTo(target.getPlacePos(), end_position))
                {
                    // The target is saved before it is cleared, so the object can still be reset
                    // and told which worker left it.
                    CUniversalObject lost = target;
                    target = null;
                    scary = true;
                    goHome();
                    lost.resetObject(false, this);
                }
            }
        }

        private void arrive()
        {
            walking = false;
            if (target)
            {
                // The target stays set and walking stays false, so the worker stands there until
                // StopWorking or resetTarget sends it off.
                target.startWorking(this);
                return;
            }
            scary = false;
            // The income is only handed in when the bag holds something, but the bag is cleared in
            // either case.
            if (is_bag)
                CLevelController.Instance.AddResource(bag, transform.position);
            resetBag();
            animator.Play("idle");
        }

        // the road from the nearest point to the given one, then to end; false when it cannot be reached
        private bool walkTo(int point, Vector3 end)
        {
            // The path starts at the road point nearest the worker. When no path exists, the old
            // route, end and walking state are kept.
            List<Point> path = CWaypoins.Instance.getPath(CWaypoins.Instance.getNearPoint(transform.position), point);
            if (path == null)
                return false;
            // on a road whose other end the new way takes next: no detour over the nearer end
            if (walking && route.Count > 0 && path.Count > 1 && (path[0] == route[0] ? path[1] == last_point : path[0] == last_point && path[1] == route[0]))
                path.RemoveAt(0);
            route = path;
            end_position = end;
            walking = true;
            animator.Play(is_bag ? "GoBackWithBag" : "Walk");
            return true;
        }

        private void goHome()
        {
            // Home is the unit controller's place_pos, and the walk ends on that point itself.
            // walkTo's result is ignored, so an unreachable home leaves the worker on its old
            // route.
            int home = CUnitController.Instance.place_pos;
            walkTo(home, CWaypoins.Instance.getPoint(home).position);
        }

        public void addTarget(CUniversalObject new_target, Vector3 position)
        {
            target = new_target;
            scary = false;
            // On failure the target is cleared before the object is reset, so getTarget is already
            // null when resetObject runs.
            if (walkTo(new_target.getPlacePos(), position))
                return;
            target = null;
            new_target.resetObject(false, this);
        }

        public CUniversalObject getTarget()
        {
            return target;
        }

        // drops the target and goes home
        public void resetTarget()
        {
            target = null;
            setVisible(true);
            goHome();
        }

        public void SetWorkAnimation(string animation_name, float time)
        {
            animator.Play(animation_name);
        }

        // takes the finished stage's income into the bag and goes home
        public void StopWorking(CUniversalObject obj)
        {
            // A null stage, as when all stages are done, adds nothing to the bag.
            Stage stage = obj.config.getCurrentStage();
            if (stage != null)
                bag.AddResourceList(CLevelController.Instance.UseAllIncomeResourcesBonus(stage.Incom.Resources));
            // is_bag decides both the walking animation in walkTo and whether arrive hands in
            // income.
            is_bag = bag.summaryValues() > 0;
            target = null;
            goHome();
        }

        public bool bagContainsKey(Sprite resource)
        {
            return bag[resource] > 0;
        }

        public int getBagProductCount(Sprite resource)
        {
            return bag[resource];
        }

        public void resetBag()
        {
            bag.Clear();
            is_bag = false;
        }

        // it flees home because its road fell into danger
        public bool isWorkerScary()
        {
            return scary;
        }

        public void dance()
        {
            dancing = true;
            animator.Play("dance");
        }

        public void setCurrentPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void setVisible(bool b)
        {
            sprite_renderer.enabled = b;
        }

        public bool isVisible()
        {
            return sprite_renderer.enabled;
        }

        public AnimatorStateInfo getCurrentStateInfo()
        {
            return animator.GetCurrentAnimatorStateInfo(0);
        }
    }
}
