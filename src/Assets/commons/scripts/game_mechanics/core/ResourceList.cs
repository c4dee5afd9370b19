using System;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    // resources (and other items) by sprite with their counts
    [System.Serializable]
    public class ResourceList : Dictionary<Sprite, int>
    {
        // the level's base resources: food, wood, gold, mana (set by CLevelController)
        public static Sprite[] BaseResources;

        public ResourceList()
        {
        }

        public ResourceList(Sprite sprite, int count)
        {
            AddResource(sprite, count);
        }

        // 0 for a missing key
        public new int this[Sprite key]
        {
            get
            {
                int value;
                if (key == null || !TryGetValue(key, out value))
                    return 0;
                return value;
            }
            set { base[key] = value; }
        }

        public void AddResource(Sprite sprite, int count)
        {
            if (sprite == null)
                return;
            this[sprite] = this[sprite] + count;
        }

        public void AddResourceList(ResourceList list)
        {
            if (list == null)
                return;
            foreach (var pair in list)
                AddResource(pair.Key, pair.Value);
        }

        public void RemResourceList(ResourceList list)
        {
            if (list == null)
                return;
            foreach (var pair in list)
                AddResource(pair.Key, -pair.Value);
        }

        public ResourceList Copy()
        {
            var copy = new ResourceList();
            copy.AddResourceList(this);
            return copy;
        }

        // sum of all counts
        public int summaryValues()
        {
            int sum = 0;
            foreach (var pair in this)
                sum += pair.Value;
            return sum;
        }

        // count by the sprite's name, 0 when there is none
        public int getValue(string name)
        {
            foreach (var pair in this)
                if (pair.Key != null && pair.Key.name == name)
                    return pair.Value;
            return 0;
        }

        // adds counts by base index (food, wood, gold, mana); zeros are skipped
        public void AddBaseResource(int[] counts)
        {
            if (counts == null || BaseResources == null)
                return;
            for (int i = 0; i < counts.Length && i < BaseResources.Length; i++)
                if (counts[i] != 0)
                    AddResource(BaseResources[i], counts[i]);
        }

        // every need of right is met by left
        public static bool operator >=(ResourceList left, ResourceList right)
        {
            if ((object)right == null)
                return true;
            foreach (var pair in right)
            {
                int have = (object)left == null ? 0 : left[pair.Key];
                if (have < pair.Value)
                    return false;
            }
            return true;
        }

        // every need of left is met by right
        public static bool operator <=(ResourceList left, ResourceList right)
        {
            return right >= left;
        }

        public static bool isBase(Sprite sprite)
        {
            return getBaseIndex(sprite) >= 0;
        }

        // index in BaseResources, -1 when it is not a base resource
        public static int getBaseIndex(Sprite sprite)
        {
            if (sprite == null || BaseResources == null)
                return -1;
            return Array.IndexOf(BaseResources, sprite);
        }

        // shown to the player: a base resource or an item of the level's inventory (objective sprites are not)
        public static bool isNeedShow(Sprite sprite)
        {
            if (sprite == null)
                return false;
            return isBase(sprite) || CUIinventory.isShown(sprite);
        }
    }
}
