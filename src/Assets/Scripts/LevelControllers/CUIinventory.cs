using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    // the level's item panel: the non-base items it shows, each with its count
    public class CUIinventory : MonoBehaviour
    {
        // the items this level shows; others (objective sprites) stay hidden
        public List<Sprite> items;
        // one for each item, shown while it has some
        public List<Text> count_texts;

        private ResourceList counts = new ResourceList();
        private static CUIinventory instance;

        void Awake()
        {
            instance = this;
        }

        public static bool isShown(Sprite item)
        {
            return instance && instance.items.Contains(item);
        }

        // adds count to that item and shows it
        public static void ChangeInventoryObject(Sprite item, int count)
        {
            if (!isShown(item))
                return;
            instance.counts.AddResource(item, count);
            Text text = instance.count_texts[instance.items.IndexOf(item)];
            text.text = instance.counts[item].ToString();
            text.gameObject.SetActive(instance.counts[item] > 0);
        }
    }
}
