/*
 * Shows a single bubble over a world position, with a translated title, the need and the income.
 * ShowBubble either shows it at once or schedules it. Both ShowBubble and hideBubble first stop
 * any pending delayed show, so only the latest call takes effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    // the level's text bubble over objects
    public class CBubble : MonoBehaviour
    {
        public GameObject bubble;
        public Text title_text;
        public Text need_text;
        public Text income_text;

        // shows the bubble after delay; not_enough_click: a click on an object whose need is not met
        public void ShowBubble(BubbleInfo info, float delay, bool not_enough_click = false)
        {
            StopAllCoroutines();
            if (delay > 0)
                StartCoroutine(CommonIncludes.doAfterSeconds(delay, () => show(info, not_enough_click)));
            else
                show(info, not_enough_click);
        }

        public void hideBubble()
        {
            StopAllCoroutines();
            bubble.SetActive(false);
        }

        private void show(BubbleInfo info, bool not_enough_click)
        {
            bubble.transform.position = info.position;
            title_text.text = TextReplaceController.getTextByKey(info.title) + info.postfix;
            showList(need_text, info.need);
            showList(income_text, info.incom);
            // The need turns red only when a need exists and always_available is false, and either
            // the click was flagged or the level's resources fall short.
            bool marked = info.need != null && !info.always_available && (not_enough_click || !CLevelController.Instance.EnoughResources(info.need));
            need_text.color = marked ? Color.red : Color.white;
            bubble.SetActive(true);
        }

        // "food 10, wood 5"; hidden when empty
        private static void showList(Text text, ResourceList list)
        {
            var items = new List<string>();
            // Zero entries are skipped, and items are named by their sprite's name. For example,
            // food 10 and wood 0 gives "food 10"; a null list or an all-zero list hides the text.
            if (list != null)
                foreach (var pair in list)
                    if (pair.Value != 0)
                        items.Add(pair.Key.name + " " + pair.Value);
            text.text = string.Join(", ", items);
            text.gameObject.SetActive(items.Count > 0);
        }
    }
}
