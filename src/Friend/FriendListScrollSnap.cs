/*
 * Wraps VerticalScrollSnap's initialisation in a coroutine and adds paging that shifts the
 * normalized position by seven times perPage, clamped to 0..1.
 */
using System.Collections;

namespace Friend
{
    public class FriendListScrollSnap : VerticalScrollSnap<FriendListItem>
    {
        public IEnumerator Initialize()
        {
            base.Initialize();
            yield break;
        }

        public void PageUp()
        {
            // Example: at 0.5 with perPage 0.1 the value is 1.2, which is clamped to 1.
            var value = this.verticalNormalizedPosition + this.perPage * 7f;
            value = value > 1f ? 1f : value;

            this.verticalNormalizedPosition = value;
        }

        public void PageDown()
        {
            var value = this.verticalNormalizedPosition - this.perPage * 7f;
            value = value < 0f ? 0f : value;

            this.verticalNormalizedPosition = value;
        }
    }
}
