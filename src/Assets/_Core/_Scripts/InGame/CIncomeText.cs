/*
 * Shows a floating income label for a gained resource: the coroutine sets the text to the prefix
 * plus the count, shows the sprite on the child "icon" image or hides that image, and places the
 * object at pos. It then grows the label from zero scale, lifts it one unit upward over about a
 * second and destroys it. Queued calls share the static LastTime so their labels start at least
 * half a second apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	//скрипт для отображения иконок полученных ресурсов над тем юнитом который получил ресурсы
	public class CIncomeText : MonoBehaviour {
        static float LastTime = 0;
        //метод показывающий процесс изменение иконки. после завершения анимации объект будет удалён
        public IEnumerator show(int count, Sprite resSprite, Vector2 pos, bool isQueue, string prefix_text = "")
        {
            if(isQueue)
            {
                // LastTime is shared by every label. Example: at time T with LastTime = T+0.3,
                // this label waits 0.3 s and LastTime becomes T+0.8, so the next queued label
                // called at T waits until T+0.8.
                float waitTime = LastTime - Time.time;
                if (waitTime > 0) 
                {
                    LastTime += 0.5f;
                    yield return new WaitForSeconds(waitTime);
                }
                else
                    LastTime = Time.time + 0.5f;
            }
			gameObject.SetActive (true);
			gameObject.GetComponent<Text> ().text = prefix_text + count;

            if (resSprite != null)
            {
                CommonIncludes.getChildGameObject(gameObject, "icon").GetComponent<Image>().sprite = resSprite;

            }
            else
                CommonIncludes.getChildGameObject(gameObject, "icon").GetComponent<Image>().enabled = false;
            Vector3 startPos = pos;
            transform.localPosition = Vector3.zero;
            // pos carries only x and y, so the object's current world z is kept.
            startPos.z = transform.position.z;
            transform.position = startPos;

            // The scale rises by 3 × deltaTime per frame, so the growth lasts about a third of a
            // second at any frame rate.
            for(float _scale = 0; _scale <= 1f; _scale+= 3 * Time.deltaTime)
            {
                transform.localScale = new Vector3(_scale, _scale, 1);
                yield return null;
            }
            Vector3 endPosition = startPos + new Vector3(0, 1);

            // t advances by deltaTime, so the rise lasts about one second.
            for (float t = 0f; t <= 1f; t += Time.deltaTime)
            {
                transform.position = Vector3.Lerp(startPos, endPosition, t); 
                yield return null;
            }
            Destroy(gameObject);
        }
	}
}
