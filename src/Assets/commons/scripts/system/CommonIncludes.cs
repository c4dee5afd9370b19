using System;
using System.Collections;
using UnityEngine;

namespace game
{
    // helpers shared by the game's scripts
    public static class CommonIncludes
    {
        // "no position": CLevelController checks float.IsNaN(pos.x)
        public static readonly Vector3 NanVector3 = new Vector3(float.NaN, float.NaN, float.NaN);

        // first descendant with that name at any depth (depth first, inactive ones too), else null
        public static GameObject getChildGameObject(this GameObject parent, string name)
        {
            if (parent == null)
                return null;
            return findChild(parent.transform, name);
        }

        private static GameObject findChild(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.gameObject.name == name)
                    return child.gameObject;
                GameObject found = findChild(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        // color from 0-255 components
        public static Color ConvertColor(int r, int g, int b, int a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        // coroutine: calls action after t seconds
        public static IEnumerator doAfterSeconds(float t, Action action)
        {
            yield return new WaitForSeconds(t);
            action();
        }

        // coroutine: calls action each frame with a value going from "from" to "to" in time seconds, last with "to"
        public static IEnumerator universalTimeLerp(float from, float to, float time, Action<float> action)
        {
            float elapsed = 0f;
            while (elapsed < time)
            {
                action(Mathf.Lerp(from, to, elapsed / time));
                yield return null;
                elapsed += Time.deltaTime;
            }
            action(to);
        }

        // coroutine: as universalTimeLerp from "from" to "to", then (when back) from "to" to "from" again, last with "from"
        public static IEnumerator universalPingPongLerp(float from, float to, float time, bool back, Action<float> action)
        {
            yield return universalTimeLerp(from, to, time, action);
            if (back)
                yield return universalTimeLerp(to, from, time, action);
        }

        // shows or hides every renderer below obj (its own too, inactive ones too)
        public static void setAllChildVisible(GameObject obj, bool b)
        {
            foreach (Renderer r in obj.GetComponentsInChildren<Renderer>(true))
                r.enabled = b;
        }
    }
}
