/*
 * Binds the generic ConvexFace to HullVertex3 vertices, adding no members of its own.
 */
using MIConvexHull;

public class Face3 : ConvexFace<HullVertex3, Face3> { }
