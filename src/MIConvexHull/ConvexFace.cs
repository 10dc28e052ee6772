namespace MIConvexHull
{
    /// <summary>
    /// A class describing a convex hull face or facet.
    /// </summary>
    public abstract class ConvexFace<TVertex, TFace>
        where TVertex : IHullVertex
        where TFace : ConvexFace<TVertex, TFace>
    {
        /// <summary>
        /// Gets or sets the adjacent faces. 
        /// </summary>
        public TFace[] Adjacency { get; set; }

        /// <summary>
        /// Gets or sets the vertices composing the face.
        /// </summary>
        public TVertex[] Vertices { get; set; }

        /// <summary>
        /// The normal of the convex face (facet).
        /// </summary>
        public double[] Normal { get; set; }
    }
}
