namespace MIConvexHull
{
    /// <summary>
    /// A node of a NodeList, linked both ways.
    /// </summary>
    internal class ListNode
    {
        public ListNode Next;
        public ListNode Previous;
    }

    /// <summary>
    /// The faces that lie beyond a hull face, kept as a NodeList.
    /// </summary>
    internal sealed class InternalFaceBeyondList
    {
    }
}
