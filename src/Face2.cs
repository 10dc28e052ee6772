/*
 * Binds the generic ConvexFace to HullVertex2 vertices, adding no members of its own.
 */
using MIConvexHull;

public class Face2 : ConvexFace<HullVertex2, Face2> { }
