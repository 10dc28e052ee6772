/*
 * Declares a Min property attribute that only stores a float lower bound, and a serializable group
 * of predication settings whose inspector fields carry Min and Range limits.
 */
using UnityEngine;

namespace Smaa
{
	public sealed class MinAttribute : PropertyAttribute
	{
		public readonly float min;
		public MinAttribute(float min)
		{
			this.min = min;
		}
    }

    [System.Serializable]
    public class PredicationPreset
    {
		[Min(0.0001f)] public float Threshold = 0.01f;

        [Range(1f, 5f)] public float Scale = 2f;

        [Range(0f, 1f)] public float Strength = 0.4f;
    }
} // END of Smaa NAMESPACE
