/*
 * Plain data holder for one block's active flag, type, rotation, link type and glue exclusion.
 */
using UnityEngine;


public class BlockSnapshot {
        public bool IsActive = false;
        public byte BlockType = 0;
        public byte Rotation = 0;
        public string LinkType;
        public bool NeverGlueTo = false;
}
