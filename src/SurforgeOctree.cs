/*
 * Root node of an octree. Subdivide creates eight ScriptableObject children only once, each at
 * level 1, centered at the root center plus a table offset times half the half-size. LocateLeaf
 * and FindNode shift the code right by three bits per depth, so depth 2 shifts by 6, mask the
 * result to a child index and hand the same code and depth to that child.
 */
using UnityEngine;
using System;

public class SurforgeOctree : SurforgeOctreeNode {			
    public SurforgeOctree()
    { }

    public void ResetHalfSize(int size)
    {
        this.halfSize = size;
    }

    public override void Subdivide()
    {
        if(!hasChildren)
        {
            children = new SurforgeOctreeNode[8];
            for(int i = 0; i < 8; ++i)
            {
                var child = (SurforgeOctreeNode)ScriptableObject.CreateInstance(typeof(SurforgeOctreeNode));
                    children[i] = child;

                    child.level = 1;
                    
                    children[i].center = center + boundsOffsetTable[i] * (this.halfSize * 0.5f) ;
                    // The integer cast truncates, so a half-size of 5 gives children with
                    // half-size 2.
                    children[i].halfSize = (int)(this.halfSize * 0.5f);

            }
            hasChildren = true;
        }
    }

    public override SurforgeOctreeNode LocateLeaf(UInt64 code, int depth)
    {	
        UInt64 shifted = code >> (depth * 3); 
        UInt64 childIndex = shifted & mask;

        return children[(int)childIndex].LocateLeaf(code, depth);
    }

    public override SurforgeOctreeNode FindNode(UInt64 code, int depth)
    {	
        UInt64 shifted = code >> (depth * 3); 
        UInt64 childIndex = shifted & mask;

        return children[(int)childIndex].FindNode(code, depth);
    }
}
