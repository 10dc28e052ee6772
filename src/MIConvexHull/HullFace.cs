/*
 * Holds one hull face's working data: vertex and adjacent-face indices and a plane normal, each
 * sized to the dimension by the constructor, plus a plane offset, visit and visibility marks, a
 * beyond list and previous/next links that chain faces together.
 */
namespace MIConvexHull
{
    internal sealed class HullFace
    {
        public int faceIndex;
        public int[] vertexIndices;
        public InternalFaceBeyondList beyondFaces;
        public int visitMark;
        public int[] adjacentIndices;
        public double[] planeNormal;
        public bool isVisible;
        public double planeOffset;
        public int lastVisitId;
        public HullFace previousFace;
        public HullFace nextFace;
        public bool isMarked;


        public HullFace(int dimension, int index, InternalFaceBeyondList beyondList)
        {
            this.faceIndex = index;
            this.vertexIndices = new int[dimension];
            this.beyondFaces = beyondList;
            this.planeNormal = new double[dimension];
            this.adjacentIndices = new int[dimension];
        }
    }
}
