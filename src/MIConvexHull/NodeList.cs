/*
 * Keeps ListNode items in a doubly linked list with head and tail references; PushBack appends at
 * the tail and Remove unlinks any node in constant time, clearing its links.
 */
using System.Runtime.CompilerServices;

namespace MIConvexHull
{
    internal sealed class NodeList
    {
        ListNode first;
        ListNode last;

        public NodeList() { }

        public ListNode First { get { return this.first; } }

        /// <summary>
        /// Expects a detached item: its Next is not reset here, while a node taken out by Remove
        /// already has null links.
        /// </summary>
        public void PushBack(ListNode item)
        {
            if (this.last != null) this.last.Next = item;
            item.Previous = this.last;
            this.last = item;
            if (this.first == null) this.first = item;
        }

        public void Remove(ListNode item)
        {
            // A node with no Previous is treated as the head, so the item must belong to this
            // list.
            if (item.Previous != null)
                item.Previous.Next = item.Next;
            else
                this.first = item.Next;

            if (item.Next != null)
                item.Next.Previous = item.Previous;
            else
                this.last = item.Previous;

            item.Next = null;
            item.Previous = null;
        }
    }
}
