using UnityEngine;

namespace game
{
    // the circle under the object the mouse is over
    public class HitCircle : MonoBehaviour
    {
        public SpriteRenderer circle;

        // the circle at template: green when need can be paid and the place reached, red when not, plain without a need
        public void showCircle(GameObject template, ResourceList need, int place_pos = -1)
        {
            if (template == null)
            {
                hideCircle();
                return;
            }
            circle.transform.position = template.transform.position;
            if (need == null)
                circle.color = Color.white;
            else if (CLevelController.Instance.EnoughResources(need) && (place_pos < 0 || CWaypoins.Instance.getPath(CUnitController.Instance.place_pos, place_pos) != null))
                circle.color = CommonIncludes.ConvertColor(0, 255, 0, 255);
            else
                circle.color = Color.red;
            circle.enabled = true;
        }

        public void hideCircle()
        {
            circle.enabled = false;
        }
    }
}
