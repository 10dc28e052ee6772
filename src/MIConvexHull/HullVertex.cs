namespace MIConvexHull
{
    /// <summary>
    /// A vertex of a convex hull, given by its coordinates.
    /// </summary>
    public interface IHullVertex
    {
        double[] Position { get; }
    }

    public class HullVertex2 : IHullVertex
    {
        public double[] Position { get; set; }

        public HullVertex2(double x, double y)
        {
            Position = new[] { x, y };
        }
    }

    public class HullVertex3 : IHullVertex
    {
        public double[] Position { get; set; }

        public HullVertex3(double x, double y, double z)
        {
            Position = new[] { x, y, z };
        }
    }
}
