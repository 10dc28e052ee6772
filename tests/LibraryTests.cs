/*
 * Checks the image filters, the byte-order stream, the seeded random generator, the set, the
 * octree, breadth-first search and the tweener against fixed expected values, on the engine that
 * EngineTest simulates. Tween timing moves only through Frames, which steps Host at 60 frames a
 * second, so 30 frames are half a second of tween time. Pixel values go through Near because
 * filter results are floating-point sums.
 */
using System;
using Shared.utils;
using UnityEngine;
using VelnoLia.SimpleTween;
using Xunit;

public class LibraryTests : EngineTest
{
	/// <summary>
	/// Passes px straight to SetPixels, so colours go in SetPixels order; in the 3 by 3 normal-map
	/// case below, index 3 is the pixel at (0,1).
	/// </summary>
	static Texture2D Tex(int w, int h, params Color[] px)
	{
		Texture2D t = new Texture2D(w, h);
		t.SetPixels(px);
		return t;
	}

	/// <summary>
	/// Passes when actual is within tol of expected on either side; the default 1e-4 absorbs
	/// rounding in the filter arithmetic.
	/// </summary>
	static void Near(float expected, float actual, float tol = 1e-4f) { Assert.InRange(actual, expected - tol, expected + tol); }
	static void Frames(int n) { for (int i = 0; i < n; i++) Host.Step(1f / 60f); }

	[Fact]
	public void PointFiltersMapEachPixel()
	{
		Texture2D src = Tex(2, 1, new Color(1f, 0f, 0f, 0.5f), new Color(0.5f, 0.5f, 0.5f, 1f));
		// Pixel 0 is pure red with alpha 0.5, so its grey is red's 0.299 luma weight on every
		// channel and the alpha carries through.
		Color g = ImageFilters.toGrayscale(src).GetPixel(0, 0);
		Near(0.299f, g.r); Near(0.299f, g.b); Near(0.5f, g.a);
		// With a 0.3 cut, red's grey of 0.299 falls just below it and turns black, while the 0.5
		// grey turns white; both come out opaque although pixel 0 had alpha 0.5.
		Texture2D th = ImageFilters.toThreshold(src, 0.3f);
		Assert.Equal(Color.black, th.GetPixel(0, 0));
		Assert.Equal(Color.white, th.GetPixel(1, 0));
		Color film = ImageFilters.toOldFilm(src).GetPixel(1, 0);
		Near(0.691f, film.r); Near(0.446f, film.g); Near(0.279f, film.b);
		// convolution weight 0.5, grayscale weight 1 (full colour), threshold 2 (colour scale)
		Color sk = ImageFilters.toSketch(src, 0.5f, 1f, 2f).GetPixel(0, 0);
		// Red reaches 1.25, above 1, so sketch results are not clamped to the colour range, while
		// alpha 0.5 still passes through.
		Near(1.25f, sk.r); Near(0.25f, sk.g); Near(0.5f, sk.a);
	}

	[Fact]
	public void ConvolutionReadsKernelRowsAsYClampsEdgesAndRepeatsPasses()
	{
		Texture2D src = Tex(3, 1, new Color(0f, 0f, 0f, 1f), new Color(0.3f, 0f, 0f, 1f), new Color(0.9f, 0f, 0f, 1f));
		// kernel[1][2]: vertical offset 0, horizontal +1, so each pixel takes its right neighbour
		float[][] right = { new float[3], new float[] { 0f, 0f, 1f }, new float[3] };
		// Pixel 0 takes 0.3 from its right neighbour; the last pixel has none, reads itself again
		// and keeps 0.9; alpha stays 1.
		Texture2D once = ImageFilters.toConvolution(src, right, 1);
		Near(0.3f, once.GetPixel(0, 0).r); Near(0.9f, once.GetPixel(2, 0).r); Near(1f, once.GetPixel(0, 0).a);
		// Passes chain: after the first the row is 0.3, 0.9, 0.9, so a second pass moves 0.9 into
		// pixel 0.
		Near(0.9f, ImageFilters.toConvolution(src, right, 2).GetPixel(0, 0).r);
		// Zero passes give transparent black, not a copy of the source, and the source is left
		// unmodified.
		Assert.Equal(new Color(0f, 0f, 0f, 0f), ImageFilters.toConvolution(src, right, 0).GetPixel(1, 0));
		Near(0f, src.GetPixel(0, 0).r);
	}

	[Fact]
	public void NormalMapEncodesNeighbourSlopesAndLeavesBorder()
	{
		Color k = new Color(0f, 0f, 0f, 1f);
		// Only the centre's left neighbour is white, so the centre gets full red, neutral 0.5
		// green and blue 1, while the edge pixel (0,1) stays transparent black.
		Texture2D n = ImageFilters.toNormalMap(Tex(3, 3, k, k, k, Color.white, k, k, k, k, k));
		Color c = n.GetPixel(1, 1);
		Near(1f, c.r); Near(0.5f, c.g); Near(1f, c.b);
		Assert.Equal(new Color(0f, 0f, 0f, 0f), n.GetPixel(0, 1));
	}

	[Fact]
	public void KernelsAndNormalize()
	{
		// At sigma 1 the computed 5 by 5 kernel must match the stored GaussianKernel5 table entry
		// by entry.
		float[][] g5 = ImageFilters.get2DGaussianMatrix(1f, 5);
		for (int x = 0; x < 5; x++)
			for (int y = 0; y < 5; y++)
				Near(ImageFilters.GaussianKernel5[x][y], g5[x][y], 1e-5f);
		// Passing false skips normalising, so the centre keeps its raw weight of 0.39894.
		Near(0.39894f, ImageFilters.get2DGaussianMatrix(1f, 3, false)[1][1]);
		// A corner of the normalised 3 by 3 is 1/9 and a diagonal entry of the raw 2 by 2 is 1, so
		// this kernel is not zero off the diagonal.
		Near(1f / 9f, ImageFilters.getIdentityMatrix(3)[2][0], 1e-6f);
		Assert.Equal(1f, ImageFilters.getIdentityMatrix(2, false)[1][1]);

		float[][] k = { new float[] { 1f, 3f } };
		// normalize divides in place and returns the same array: 1 and 3 sum to 4, giving 0.25 and
		// 0.75.
		Assert.Same(k, k.normalize());
		Assert.Equal(new[] { 0.25f, 0.75f }, k[0]);
		// A kernel summing to zero is left as it is instead of being divided by zero.
		float[][] zeroSum = { new float[] { -1f, 1f } };
		zeroSum.normalize();
		Assert.Equal(new[] { -1f, 1f }, zeroSum[0]);
		float[][] mean = ImageFilters.getIdentityMatrix(3);
		float before = mean[1][1];
		mean.normalize();
		Assert.Equal(before, mean[1][1]);
	}

	[Fact]
	public void UnreadableTextureComesBackAsGiven()
	{
		Texture2D src = new Texture2D(2, 2);
		src.isReadable = false;
		// A texture whose pixels cannot be read comes back as the very same object, unfiltered.
		Assert.Same(src, ImageFilters.toGrayscale(src));
	}

	[Fact]
	public void EndianStreamRoundTripsInBothByteOrders()
	{
		foreach (bool big in new[] { true, false })
		{
			EndianBinaryStream s = new EndianBinaryStream(2);
			s.SetBigEndian(big);
			s.WriteInt32(1);
			s.WriteString("ab");
			s.WriteInt16(-2); s.WriteInt64(-5L); s.WriteFloat(1.5f); s.WriteDouble(-2.25);
			s.WriteBool(true); s.WriteByte(200); s.WriteString(null); s.WriteString("héllo");
			// The first eight bytes hold the Int32 and "ab"; the two expected arrays differ only
			// in how the multi-byte values are laid out.
			byte[] head = big ? new byte[] { 0, 0, 0, 1, 0, 2, 0x61, 0x62 } : new byte[] { 1, 0, 0, 0, 2, 0, 0x61, 0x62 };
			Assert.Equal(head, s.ToArray()[..8]);

			// The reading stream must be set to the same byte order as the writer.
			EndianBinaryStream r = new EndianBinaryStream(s.ToArray());
			r.SetBigEndian(big);
			Assert.Equal(1, r.ReadInt32()); Assert.Equal("ab", r.ReadString());
			Assert.Equal(-2, r.ReadInt16()); Assert.Equal(-5L, r.ReadInt64());
			Assert.Equal(1.5f, r.ReadFloat()); Assert.Equal(-2.25, r.ReadDouble());
			Assert.True(r.ReadBool()); Assert.Equal(200, r.ReadByte());
			// A null string reads back as null, not empty, and non-ASCII text survives; Remaining
			// of 0 shows every written byte was consumed.
			Assert.Null(r.ReadString()); Assert.Equal("héllo", r.ReadString());
			Assert.Equal(0, r.Remaining());
		}
	}

	[Fact]
	public void LcgRandomRepeatsPerSeed()
	{
		LcgRandom a = new LcgRandom(42), b = new LcgRandom(42);
		// Seed 42 always yields -1170105035 first; b takes one draw too so both stay in step.
		Assert.Equal(-1170105035, a.NextInt());
		b.NextInt();
		for (int i = 0; i < 20; i++)
		{
			Assert.Equal(a.NextInt(7), b.NextInt(7));
			Assert.Equal(a.NextDouble(), b.NextDouble());
		}
		// SetSeed restarts the sequence, and a different seed gives a different first value.
		a.SetSeed(42);
		Assert.Equal(-1170105035, a.NextInt());
		Assert.NotEqual(-1170105035, new LcgRandom(43).NextInt());
		// a power-of-two bound takes the top bits (of -1170105035 here); a bound of 0 or less is refused
		Assert.Equal(5, new LcgRandom(42).NextInt(8));
		Assert.Throws<ArgumentException>(() => a.NextInt(0));
		Assert.Throws<ArgumentException>(() => a.NextInt(-4));
	}

	[Fact]
	public void HashSetAddContainsCountClear()
	{
		Shared.utils.HashSet<string> set = new Shared.utils.HashSet<string>();
		// Add returns true only for a new item; a repeat returns false and leaves Count alone.
		Assert.True(set.Add("a"));
		Assert.False(set.Add("a"));
		set.Add("b");
		Assert.True(set.Contains("b"));
		Assert.False(set.Contains("c"));
		Assert.Equal(2, set.Count);
		set.Clear();
		Assert.Equal(0, set.Count);
		Assert.False(set.Contains("a"));
		Assert.Throws<ArgumentNullException>(() => set.Add(null));
	}

	[Fact]
	public void OctreeSubdivideHalvesAroundCentre()
	{
		SurforgeOctree root = ScriptableObject.CreateInstance<SurforgeOctree>();
		root.center = new Vector3(10f, 0f, 0f);
		root.halfSize = 512;
		root.Subdivide();
		SurforgeOctreeNode[] first = root.children;
		// Children sit 256, half the half-size, from the centre: index 1 moves only x up and index
		// 6 moves y and z up, so bit 0 picks +x, bit 1 +y and bit 2 +z.
		Assert.Equal(new Vector3(266f, -256f, -256f), first[1].center);
		Assert.Equal(new Vector3(-246f, 256f, 256f), first[6].center);
		Assert.Equal(256, first[6].halfSize);
		Assert.Equal(1, first[6].level);
		// Subdividing again keeps the existing children array.
		root.Subdivide();
		Assert.Same(first, root.children);

		SurforgeOctree small = ScriptableObject.CreateInstance<SurforgeOctree>();
		small.ResetHalfSize(8);
		small.Subdivide();
		Assert.Equal(4, small.children[0].halfSize);
	}

	[Fact]
	public void OctreeLocateLeafFollowsCodeGroupsAndFindNodeStopsAtExisting()
	{
		SurforgeOctree root = ScriptableObject.CreateInstance<SurforgeOctree>();
		root.halfSize = 512;
		root.Subdivide();
		// The code is read three bits per level, top group first: 3 picks child 3 (+x, +y) at
		// (256,256,-256), then 5 picks its child 5 (+x, +z) 128 further, giving (384,128,-128) at
		// level 2. Only nodes on that path are built.
		SurforgeOctreeNode leaf = root.LocateLeaf((3UL << 3) | 5UL, 1);
		Assert.Same(root.children[3].children[5], leaf);
		Assert.Equal(new Vector3(384f, 128f, -128f), leaf.center);
		Assert.Equal(2, leaf.level);
		Assert.False(root.children[0].hasChildren);
		Assert.Same(leaf, root.FindNode((3UL << 3) | 5UL, 1));
		// FindNode follows the same path but stops at the deepest existing node, so code 5, whose
		// top group is 0, ends at childless child 0.
		Assert.Same(root.children[0], root.FindNode(5UL, 1));
	}

	[Fact]
	public void BreadthFirstSearchGivesShortestDistancesAndParents()
	{
		SurforgeAdjacencyList<int> g = new SurforgeAdjacencyList<int>();
		for (int i = 0; i < 5; i++) g.AddVertex(i);
		g.AddEdge(0, 1); g.AddEdge(1, 2); g.AddEdge(2, 3); g.AddEdge(0, 3);
		SurforgeBreadthFirstSearch bfs = new SurforgeBreadthFirstSearch();
		bfs.FindPaths(g, 0);
		// Vertex 3 is reached straight from 0 at distance 1, not through 1 and 2; the edgeless
		// vertex 4 and the source's parent are -1.
		Assert.Equal(new[] { 0, 1, 2, 1, -1 }, bfs.distances);
		Assert.Equal(new[] { -1, 0, 1, 0, -1 }, bfs.parents);
	}

	[Fact]
	public void DelayedEasedTweenReachesTargetAndCallsBackOnce()
	{
		float v = 0f; int done = 0;
		SimpleTweener.PropertyTween(() => v, x => v = x, 10f, 1f).Delay(0.5f).Ease(Easing.EaseIn).OnCompleted(() => done++);
		// 29 frames are just under the 0.5 s delay, so v has not moved.
		Frames(29);
		Assert.Equal(0f, v);
		Frames(31);
		// At 60 frames the 1 s tween is halfway; 2.5 is a quarter of the target, as a squared
		// ease-in gives, with 0.4 allowed for frame timing.
		Near(2.5f, v, 0.4f);
		// 100 frames pass the 1.5 s end, so v lands exactly on 10 and the callback has run once;
		// later frames do not repeat it.
		Frames(40);
		Assert.Equal(10f, v);
		Assert.Equal(1, done);
		Frames(30);
		Assert.Equal(1, done);
	}

	[Fact]
	public void CancelStopsTweenWithoutCallback()
	{
		float v = 0f; int done = 0;
		Tween t = SimpleTweener.PropertyTween(() => v, x => v = x, 10f, 1f).OnCompleted(() => done++);
		Frames(30);
		// Cancelling midway freezes v where it was and skips OnCompleted.
		SimpleTweener.Cancel(t);
		float at = v;
		Frames(60);
		Assert.Equal(at, v);
		Assert.Equal(0, done);
	}

	[Fact]
	public void RealTimeTweenRunsWhileTimeIsStopped()
	{
		Time.timeScale = 0f;
		Vector3 real = Vector3.zero, scaled = Vector3.zero;
		SimpleTweener.PropertyTween(() => real, x => real = x, Vector3.one, 1f).UseRealTime(true);
		SimpleTweener.PropertyTween(() => scaled, x => scaled = x, Vector3.one, 1f);
		// With time scale 0 only the real-time tween advances; 70 frames exceed its 1 s duration.
		Frames(70);
		Assert.Equal(Vector3.one, real);
		Assert.Equal(Vector3.zero, scaled);
	}

	[Fact]
	public void AddFiresOnceAfterDelay()
	{
		int fired = 0;
		SimpleTweener.Add(() => fired++, 0.5f);
		// 27 frames (0.45 s) are too soon for the 0.5 s delay; 33 frames (0.55 s) are past it.
		Frames(27);
		Assert.Equal(0, fired);
		Frames(6);
		Assert.Equal(1, fired);
		Frames(60);
		Assert.Equal(1, fired);
	}
}
