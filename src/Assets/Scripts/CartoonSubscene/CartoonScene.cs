/*
 * Steps through the subscenes list one call at a time, changing the comic picture, its speech
 * bubbles and the controller's text slots. Each showNextSubscene call stops the coroutines already
 * running and starts new ones timed by controller.hide_timer. It then advances current_subscene,
 * and returns false once every subscene has been shown. The first call fades the picture in
 * through reshow instead of swapping the sprite. controller must be set before the first call,
 * because each step reads its hide_timer and texts.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace game {
public class CartoonScene : MonoBehaviour {

	public string profile_property;

	public CartoonController controller	{ get; set; }

	public Image comics_image;

	public List<CartoonSubscene> subscenes;
	/// <summary>
	/// Index of the next subscene to show. It only increases, so once it reaches subscenes.Count
	/// every later call returns false.
	/// </summary>
	private int current_subscene = 0;


	//Показывает следующую подкартинку и возвращает false, если подкартинки закончились
	public bool showNextSubscene()
	{
		if(current_subscene >= subscenes.Count) return false;

		// Stops the delayed sprite swaps and bubble toggles of an earlier step, so they cannot
		// land after this step's own ones.
		StopAllCoroutines();

		// The lambdas below capture this copy of the index. current_subscene is incremented before
		// they run, so reading it inside them would point one entry ahead.
		var i = current_subscene;

		// Index 0 skips this block. An entry with no img keeps the current picture and the
		// previous entry's bubbles.
		if(i>0 && subscenes [i].img != null)
		{
			subscenes[current_subscene-1].bubbles.ForEach((b) => b.SetActive(false));

			// The fade and sprite swap happen only when the picture changes. With the same sprite,
			// the bubbles are still switched back on at 2*hide_timer.
			if (subscenes [i].img != comics_image.sprite)
			{
				StartCoroutine (CommonIncludes.universalPingPongLerp (1, 0, controller.hide_timer, true, (float v) => comics_image.color = new Color(v,v,v)));
				StartCoroutine (CommonIncludes.doAfterSeconds (controller.hide_timer, () => comics_image.sprite = subscenes[i].img));
			}

			StartCoroutine (CommonIncludes.doAfterSeconds(2*controller.hide_timer, ()=>
				subscenes[i].bubbles.ForEach((b) => b.SetActive(true))));
		}

		StartCoroutine (CommonIncludes.doAfterSeconds (controller.hide_timer, () => {
			// Fills each controller text slot n with the nth localized string of the subscene, or
			// clears and hides the slot. With 3 slots and 2 strings, slot 2 ends up empty and
			// inactive.
			for(int n = 0; n < controller.texts.Count; n++)
			{
				if(n < subscenes[i].strings.Count)
				{
					controller.texts[n].text = TextReplaceController.getTextByKey(subscenes[i].strings[n]);
					controller.texts[n].gameObject.SetActive(true);
				}
				else
				{
					controller.texts[n].text = string.Empty;
					controller.texts[n].gameObject.SetActive(false);
				}
			}
		}));

		// On the first step the picture is faded in from black rather than swapped.
		if(current_subscene == 0) reshow(0);

		current_subscene++;
		return true;
	}

	public void hide()
	{

	}

	private void reshow(int subnum)
	{
		subscenes[subnum].bubbles.ForEach((b) => b.SetActive(false));

		StartCoroutine (CommonIncludes.universalTimeLerp (0, 1, controller.hide_timer, (float v) => comics_image.color = new Color(v,v,v)));
		StartCoroutine (CommonIncludes.doAfterSeconds (controller.hide_timer,
					() =>
				subscenes[subnum].bubbles.ForEach((b) => b.SetActive(true))));
	}

}
}
