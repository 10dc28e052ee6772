using UnityEngine;
using System;

/// <summary>
/// Octree node: a cube at center with halfSize, split into eight children on demand. Each level
/// of a location code is a 3-bit group naming one child.
/// </summary>
public class SurforgeOctreeNode : ScriptableObject {
    public Vector3 center;
    public int halfSize;
    public int level;
    public SurforgeOctreeNode[] children;
    public bool hasChildren;

    /// <summary>
    /// Child i lies toward these signs: bit 0 is x, bit 1 is y, bit 2 is z.
    /// </summary>
    public static readonly Vector3[] boundsOffsetTable = {
        new Vector3(-1, -1, -1), new Vector3(1, -1, -1), new Vector3(-1, 1, -1), new Vector3(1, 1, -1),
        new Vector3(-1, -1, 1), new Vector3(1, -1, 1), new Vector3(-1, 1, 1), new Vector3(1, 1, 1)
    };

    protected const UInt64 mask = 7;

    public virtual void Subdivide()
    {
        if(!hasChildren)
        {
            children = new SurforgeOctreeNode[8];
            for(int i = 0; i < 8; ++i)
            {
                var child = (SurforgeOctreeNode)ScriptableObject.CreateInstance(typeof(SurforgeOctreeNode));
                child.level = level + 1;
                child.center = center + boundsOffsetTable[i] * (halfSize * 0.5f);
                child.halfSize = (int)(halfSize * 0.5f);
                children[i] = child;
            }
            hasChildren = true;
        }
    }

    /// <summary>
    /// Walks down to the leaf that code names, subdividing on the way; level L reads the 3-bit
    /// group at depth - L, and the walk ends below level depth.
    /// </summary>
    public virtual SurforgeOctreeNode LocateLeaf(UInt64 code, int depth)
    {
        if(level > depth)
            return this;

        Subdivide();
        UInt64 childIndex = (code >> ((depth - level) * 3)) & mask;
        return children[(int)childIndex].LocateLeaf(code, depth);
    }

    /// <summary>
    /// Like LocateLeaf, but stops at the deepest existing node instead of subdividing.
    /// </summary>
    public virtual SurforgeOctreeNode FindNode(UInt64 code, int depth)
    {
        if(level > depth || !hasChildren)
            return this;

        UInt64 childIndex = (code >> ((depth - level) * 3)) & mask;
        return children[(int)childIndex].FindNode(code, depth);
    }
}
