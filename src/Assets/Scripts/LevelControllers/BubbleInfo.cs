using UnityEngine;

namespace game
{
    // what a bubble shows: a title key with its postfix, the need and the income
    public class BubbleInfo
    {
        public string title;
        public Vector3 position;
        public ResourceList need;
        public ResourceList incom;
        public string postfix;

        // the need is not marked when it cannot be paid
        public bool always_available;

        public BubbleInfo(string title, Vector3 position, ResourceList need, ResourceList incom, string postfix)
        {
            this.title = title;
            this.position = position;
            this.need = need;
            this.incom = incom;
            this.postfix = postfix;
        }
    }
}
