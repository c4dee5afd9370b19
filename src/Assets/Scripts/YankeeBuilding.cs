/*
 * Runs a production building with worker slots. Each WorkerPlaceInBuilding ties a UI button to the
 * object where one worker is placed. The number of open slots follows the UpgradeBuilding level.
 * Update polls each slot for its worker each frame, sends returning workers that carry this
 * building's resource to helper_object, and starts production and ambient effects.
 * addProductToQueue moves a delivered bag into the queue. workUpdate turns each queued amount into
 * resources, with a bonus per worker. showFreeObject grants a fixed amount on a timer. Emptying
 * every slot stops all coroutines.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using System;

namespace game
{
/// <summary>
/// Serializable so slots can be set up in the inspector.
/// </summary>
[Serializable]
public class WorkerPlaceInBuilding
{
	public CUniversalObject uni_object;
	public Button button;
	public Image button_image;
	public Image button_marker;
	public CWorker worker;
}

public class YankeeBuilding : MonoBehaviour
{
	public Sprite resource;
	public float work_timer = 4f;
	public float inc_ratio = 1.5f;
	public float free_object_timer = 10f;
	public CUniversalObject helper_object;
	public CUniversalObject free_object;
	public List<GameObject> work_animations;
	public List<WorkerPlaceInBuilding> workplaces;
	bool animation_active = false;

	private float current_timer = 0f;
	private float current_free_object_timer = 0f;
	private CUniversalObject uni_object;
	private Queue<int> products;
    private Slider timing_slider;

	private bool coroutine_worked = false;
	private int max_enable_workers = 0;

	private UpgradeBuilding upgrader;

	private void Start()
	{
		uni_object = gameObject.GetComponent<CUniversalObject>();
		upgrader = gameObject.GetComponent<UpgradeBuilding>();

		if(!uni_object || !upgrader)
		{
			Destroy(this);
			return;
		}

		products = new Queue<int>();

        timing_slider = CommonIncludes.getChildGameObject(gameObject, "queue_timing").GetComponent<Slider>();
        timing_slider.gameObject.SetActive(false);
	}

	public void resetAllWorkers()
	{
		foreach (var w in workplaces)
		{
			if(w.worker)
			{
				w.worker.setVisible(true);
				w.uni_object.finishWorking(w.worker);
				w.worker = null;
				w.button_image.color = CommonIncludes.ConvertColor(160, 160, 160, 180);
				if(w.button.GetComponent<ButtonBubble>())
					w.button.GetComponent<ButtonBubble>().Title = "add_worker";
			}
		}

		StopAllCoroutines();
		timing_slider.gameObject.SetActive(false);
		coroutine_worked = false;
		animation_active = false;
		enableAnimations(false);
	}

	private void enableAnimations(bool b)
	{
		foreach(var anim_object in work_animations)
		{
			if(anim_object.GetComponent<Animator>())
			{
				if(b)
					anim_object.GetComponent<Animator>().Play("active", -1);
				else
					anim_object.GetComponent<Animator>().Play("stop", -1);
			}
			else if(anim_object.GetComponent<ParticleSystem>())
			{
				if(b)
					anim_object.GetComponent<ParticleSystem>().Play();
				else
					anim_object.GetComponent<ParticleSystem>().Stop();
			}
		}
	}

	private void updateUpgrade()
	{
		// Level -1, the unbuilt site, opens no slots; level 0 opens one, and so on. Buttons past
		// the count are hidden.
		max_enable_workers = upgrader.Upgrade + 1;
		for(int i = 0; i < workplaces.Count; i++)
		{
			workplaces[i].button.gameObject.SetActive(i < max_enable_workers);
		}
	}

	public void buttonPress(Button _button)
	{
		var place = workplaces.Find((WorkerPlaceInBuilding p) => { return p.button == _button; });
		if(place == null) return;

		if(place.worker == null)
		{
			// A slot whose object already shows a pending marker ignores further presses.
			// Otherwise the press acts as a click on the slot's object, and the button marker is
			// shown if that click set one.
			if(place.uni_object.getVMarkerState() > 0)
				return;

			place.uni_object.OnMouseUp();
			if(place.uni_object.getVMarkerState() > 0)
				place.button_marker.enabled = true;
		}
		else
		{
			place.worker.setVisible(true);
			place.uni_object.finishWorking(place.worker);
			place.worker = null;

			// Uses the worker fields from the last Update poll. When no slot has a worker left,
			// production, the timer bar and the animations all stop.
			if(workplaces.Find( (WorkerPlaceInBuilding w) => { return w.worker != null; }) == null)
			{
				StopAllCoroutines();
				timing_slider.gameObject.SetActive(false);
				coroutine_worked = false;
				animation_active = false;
				enableAnimations(false);
			}
			place.button_image.color = CommonIncludes.ConvertColor(160, 160, 160, 180);
	    	if(place.button.GetComponent<ButtonBubble>())
				place.button.GetComponent<ButtonBubble>().Title = "add_worker";
		}
		CLevelController.Instance.block_object_click = true;
	}

	public void buttonRightClick(Button _button)
	{
		var place = workplaces.Find((WorkerPlaceInBuilding p) => { return p.button == _button; });
		if(place == null) return;

		place.uni_object.rightClick();
	}

	private void Update()
	{
		// After a level change this frame only updates the buttons; worker polling resumes next
		// frame.
		if(max_enable_workers != upgrader.Upgrade + 1)
		{
			updateUpgrade();
			return;
		}


		bool do_coroutine = false;
		foreach(var place in workplaces)
		{
			if(place.button_marker.enabled && place.uni_object.getVMarkerState() == 0)
				place.button_marker.enabled = false;

			// The slot's worker is read again from its object each frame, so the object is the
			// source of truth. A newly arrived worker is hidden and its button shown as occupied.
			place.worker = place.uni_object.getFirstWorker();
			if(place.worker)
			{
				do_coroutine = true;
				if(place.worker.isVisible())
				{
					place.worker.setVisible(false);
					place.button_marker.enabled = false;
					place.button_image.color = CommonIncludes.ConvertColor(255, 255, 255, 255);
					if(place.button.GetComponent<ButtonBubble>())
						place.button.GetComponent<ButtonBubble>().Title = "stop_working";
				}
			}
		}

		if(do_coroutine)
		{
			// Redirects idle workers who are heading back with a bag holding this resource, have
			// no target and are not scared, to helper_object.
			foreach(var w in CUnitController.Instance.getWorkers())
			{
				if(w.getCurrentStateInfo().IsName("GoBackWithBag") &&
				   w.is_bag &&
				   w.getTarget() == null &&
				   !w.isWorkerScary() &&
				   w.bagContainsKey(resource) )
				{
					w.addTarget(helper_object, CWaypoins.Instance.getPoint(helper_object.getPlacePos()).position);
				}
			}

			// Starts only one processing coroutine at a time, guarded by coroutine_worked.
			if(products.Count > 0 && !coroutine_worked)
				StartCoroutine(workUpdate());

			if(!animation_active)
			{
				animation_active = true;
				StartCoroutine(showFreeObject());
				enableAnimations(true);
			}
		}
	}

	public void addProductToQueue()
	{
		var w = helper_object.getFirstWorker();
		if(w)
		{
			int count = w.getBagProductCount(resource);
			// Empty bags add nothing to the queue, but the bag is reset either way.
			if(count > 0) products.Enqueue(count);
			w.resetBag();
		}
	}

	private IEnumerator workUpdate()
	{
		coroutine_worked = true;
		timing_slider.gameObject.SetActive(true);
		while(products.Count > 0)
		{
			while(current_timer < work_timer)
			{
				current_timer += Time.deltaTime;

				timing_slider.value = Mathf.Lerp(0, 1f, (current_timer / work_timer));
				yield return new WaitForEndOfFrame();
			}

			var _product = products.Dequeue();
			// current_timer is a field and is only reset here, so if processing is stopped
			// mid-item, the progress carries over when it restarts.
			current_timer = 0f;

			// bonus
			ResourceList income_res = new ResourceList();
			int worker_count = workplaces.FindAll(w => w.worker != null).Count;
			// Each worker beyond the first adds 0.5 to the ratio. With 2 workers and inc_ratio 1.5
			// the ratio is 2.0, so a product of 10 yields 20 (the result is truncated).
			float _ratio = inc_ratio + ((worker_count - 1) * 0.5f );
			int income_count = ( (int) (_product * _ratio) );

			income_res.Add( resource, income_count );
			CLevelController.Instance.AddResource(income_res, transform.position, string.Empty);
		}

		timing_slider.gameObject.SetActive(false);
		coroutine_worked = false;
	}

	private IEnumerator showFreeObject()
	{
		current_free_object_timer = 0f;
		while(true)
		{
			current_free_object_timer += Time.deltaTime;
			// Every free_object_timer seconds grants 20 of the resource, until the next
			// StopAllCoroutines.
			if(current_free_object_timer > free_object_timer)
			{
				current_free_object_timer = 0;
				CLevelController.Instance.AddResource(new ResourceList(resource, 20), transform.position, "+");
			}

			yield return new WaitForEndOfFrame();
		}
	}
}
}
