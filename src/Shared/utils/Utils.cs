/*
 * Shared low-level helpers: an integer updated through compare-and-swap loops, a growable byte
 * buffer that writes and reads primitives and length-prefixed UTF-8 strings in a chosen byte
 * order, GZip compression of byte arrays, a 48-bit linear congruential random generator, and a set
 * built on a Dictionary. The types do not call one another, and each is used on its own. The byte
 * buffer keeps its write end (length) and read cursor (position) apart, so bytes written can be
 * read back from the start of the same instance.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.GZip;

namespace Shared.utils
{
	/// <summary>
	/// Each read-modify-write operation retries an Interlocked compare-and-swap until no other
	/// thread changed the value between the read and the swap.
	/// </summary>
	internal class AtomicInt {
		private int value;

		public AtomicInt(int initialValue) {
			value = initialValue;
		}
		public AtomicInt() : this(0) {
		}

		public int Read() {
			return value;
		}

		public void Set(int newValue) {
			value = newValue;
		}

		/// <summary>
		/// Stores newValue and returns the value it replaced. Every GetAnd/AndGet method below uses
		/// the same retry loop, differing only in the next value and in whether the old or the new
		/// value is returned.
		/// </summary>
		public int Exchange(int newValue) {
			while (true) {
				int current = Read();

				if (CompareAndSet(current, newValue))
					return current;
			}
		}

		/// <summary>
		/// Returns true only if value still equalled expected and was replaced by update; on false
		/// nothing is written.
		/// </summary>
		public bool CompareAndSet(int expected, int update) {
			return Interlocked.CompareExchange(ref value, update, expected) == expected;
		}

		public int GetAndIncrement() {
			while (true) {
				int current = Read();
				int next = current + 1;

				if (CompareAndSet(current, next))
					return current;
			}
		}

		public int GetAndDecrement() {
			while (true) {
				int current = Read();
				int next = current - 1;

				if (CompareAndSet(current, next))
					return current;
			}
		}

		public int GetAndAdd(int delta) {
			while (true) {
				int current = Read();
				int next = current + delta;

				if (CompareAndSet(current, next))
					return current;
			}
		}

		public int IncrementAndGet() {
			while (true) {
				int current = Read();
				int next = current + 1;

				if (CompareAndSet(current, next))
					return next;
			}
		}

		public int DecrementAndGet() {
			while (true) {
				int current = Read();
				int next = current - 1;

				if (CompareAndSet(current, next))
					return next;
			}
		}

		public int AddAndGet(int delta) {
			while (true) {
				int current = Read();
				int next = current + delta;

				if (CompareAndSet(current, next))
					return next;
			}
		}

		public override string ToString() {
			return Convert.ToString(Read());
		}
	}

	/// <summary>
	/// Writes append at length while reads consume from position, and the two advance
	/// independently.
	/// </summary>
	public class EndianBinaryStream {
		/// <summary>
		/// As an instance field it is set before the parameterless constructor's body runs, which
		/// gives that constructor a 128-byte initial buffer.
		/// </summary>
		public int DefaultCapacity = 128;
		private byte[] buffer;
		private int length;
		private int position = 0;
		private int mark;
		private bool bigEndian = true;

		public EndianBinaryStream(int length) {
			buffer = new byte[length];
		}

		public EndianBinaryStream() {
			buffer = new byte[DefaultCapacity];
		}

		/// <summary>
		/// Uses the given array itself as already-written content of full length; later writes
		/// append after it and replace the array once it must grow.
		/// </summary>
		public EndianBinaryStream(byte[] bytes) {
			buffer = bytes;
			length = buffer.Length;
		}

		public bool IsBigEndian() {
			return bigEndian;
		}

		public void SetBigEndian(bool value) {
			bigEndian = value;
		}

		public void Clear() {
			position = 0;
			length = 0;
			mark = 0;
		}

		public void Mark() {
			mark = position;
		}

		public void ResetToMark() {
			position = mark;
		}

		public int Remaining() {
			return length - position;
		}

		public int GetPosition() {
			return position;
		}

		public int GetLength() {
			return length;
		}

		/// <summary>
		/// Grows capacity to twice the needed size first, so writing 4 bytes at length 128 into a
		/// 128-byte buffer gives a 264-byte buffer. It leaves length unchanged, so every caller
		/// adds count afterwards.
		/// </summary>
		private void CopyToBuffer(Array source, int sourceIndex, int count) {
			int newLength = length + count;

			if (newLength > buffer.Length)
			{
				byte[] newBuffer = new byte[newLength * 2];
				buffer.CopyTo(newBuffer, 0);
				buffer = newBuffer;
			}

			Array.Copy(source, sourceIndex, buffer, length, count);
		}

		/// <summary>
		/// BitConverter gives the host's byte order. With bigEndian set, the bytes are reversed,
		/// and reads apply the same reversal so values round-trip.
		/// </summary>
		private void ApplyByteOrder(byte[] bytes) {
			if (bigEndian) {
				Array.Reverse(bytes);
			}
		}

		public void WriteFloat(float value) {
			byte[] bytes = BitConverter.GetBytes(value);
			ApplyByteOrder(bytes);
			CopyToBuffer(bytes, 0, bytes.Length);
			length += 4;
		}

		public void WriteDouble(double value) {
			byte[] bytes = BitConverter.GetBytes(value);
			ApplyByteOrder(bytes);
			CopyToBuffer(bytes, 0, bytes.Length);
			length += 8;
		}

		/// <summary>
		/// Stored as a single byte of 1 or 0; ReadBool treats only 1 as true.
		/// </summary>
		public void WriteBool(bool value) {
			if (value) {
				WriteSByte(1);
			}
			else {
				WriteSByte(0);
			}
		}

		public void WriteByte(byte value) {
			byte[] bytes = new byte[1]{ value };
			CopyToBuffer(bytes, 0, bytes.Length);
			length++;
		}

		public void WriteSByte(sbyte value) {
			byte[] bytes = new byte[1] { (byte)value };
			CopyToBuffer(bytes, 0, bytes.Length);
			length++;
		}

		public void WriteInt16(short value) {
			byte[] bytes = BitConverter.GetBytes(value);
			ApplyByteOrder(bytes);
			CopyToBuffer(bytes, 0, bytes.Length);
			length += 2;
		}

		public void WriteInt32(int value) {
			byte[] bytes = BitConverter.GetBytes(value);
			ApplyByteOrder(bytes);
			CopyToBuffer(bytes, 0, bytes.Length);
			length += 4;
		}

		public void WriteInt64(long value) {
			byte[] bytes = BitConverter.GetBytes(value);
			ApplyByteOrder(bytes);
			CopyToBuffer(bytes, 0, bytes.Length);
			length += 8;
		}

		public void WriteBytes(byte[] bytes) {
			CopyToBuffer(bytes, 0, bytes.Length);
			length += bytes.Length;
		}

		public void WriteSBytes(sbyte[] bytes) {
			byte[] unsignedBytes = Array.ConvertAll(bytes, a=>(byte)a);
			CopyToBuffer(unsignedBytes, 0, unsignedBytes.Length);
			length += unsignedBytes.Length;
		}

		public void WriteBytes(byte[] bytes, int offset, int count) {
			CopyToBuffer(bytes, offset, count);
			length += count;
		}

		/// <summary>
		/// Moves only the read cursor; a negative count moves it back.
		/// </summary>
		public void Skip(int count) {
			position += count;
		}

		/// <summary>
		/// Counts count more bytes as written without copying anything, so those bytes are whatever
		/// the backing array already holds there.
		/// </summary>
		public void Extend(int count) {
			length += count;
		}

		/// <summary>
		/// Writes a signed 16-bit byte count and then the UTF-8 bytes, or just -1 for null; for
		/// example "hé" becomes 3 followed by three bytes.
		/// </summary>
		public void WriteString(string value) {
			if (value != null) {
				byte[] bytes = Encoding.UTF8.GetBytes(value);
				WriteInt16((short)bytes.Length);
				WriteBytes(bytes);
			}
			else {
				WriteInt16(-1);
			}
		}

		/// <summary>
		/// Returns the backing array itself, including unused capacity past length; ToArray copies
		/// only the written bytes.
		/// </summary>
		public byte[] GetBuffer() {
			return buffer;
		}

		public byte[] ToArray() {
			byte[] bytes = new byte[length];
			Array.Copy(buffer, bytes, length);
			return bytes;
		}

		/// <summary>
		/// Reads do not compare position with length; only the array bounds stop a read past the
		/// written data.
		/// </summary>
		public byte ReadByte() {
			byte value = this.buffer[this.position];
			this.position++;
			return value;
		}

		public bool ReadBool() {
			byte b = ReadByte();

			if (b == 1) return true;

			return false;
		}

		public byte[] ReadBytes(int count) {
			byte[] bytes = new byte[count];
			Array.Copy(this.buffer, this.position, bytes, 0, count);
			this.position += count;
			return bytes;
		}

		public sbyte[] ReadSBytes(int count) {
			byte[] bytes = new byte[count];
			Array.Copy(this.buffer, this.position, bytes, 0, count);
			this.position += count;
			return Array.ConvertAll(bytes, a=>(sbyte)a);
		}

		public short ReadInt16() {
			byte[] bytes = new byte[2];
			Array.Copy(this.buffer, this.position, bytes, 0, 2);
			ApplyByteOrder(bytes);
			this.position += 2;
			return BitConverter.ToInt16(bytes, 0);
		}

		public int ReadInt32() {
			byte[] bytes = new byte[4];
			Array.Copy(this.buffer, this.position, bytes, 0, 4);
			ApplyByteOrder(bytes);
			this.position += 4;
			return BitConverter.ToInt32(bytes, 0);
		}

		public long ReadInt64() {
			byte[] bytes = new byte[8];
			Array.Copy(this.buffer, this.position, bytes, 0, 8);
			ApplyByteOrder(bytes);
			this.position += 8;
			return BitConverter.ToInt64(bytes, 0);
		}

		public float ReadFloat() {
			byte[] bytes = new byte[4];
			Array.Copy(this.buffer, this.position, bytes, 0, 4);
			ApplyByteOrder(bytes);
			this.position += 4;
			return BitConverter.ToSingle(bytes, 0);
		}

		public double ReadDouble() {
			byte[] bytes = new byte[8];
			Array.Copy(this.buffer, this.position, bytes, 0, 8);
			ApplyByteOrder(bytes);
			this.position += 8;
			return BitConverter.ToDouble(bytes, 0);
		}

		/// <summary>
		/// Reverses WriteString: a length of -1 gives null and a length of zero gives an empty
		/// string.
		/// </summary>
		public string ReadString() {
			short len = ReadInt16();
			if (len == -1) return null;
			byte[] bytes = new byte[len];
			Array.Copy(this.buffer, this.position, bytes, 0, len);
			this.position += len;
			return Encoding.UTF8.GetString(bytes);
		}
	}

	/// <summary>
	/// Whole-array GZip helpers built on SharpZipLib streams.
	/// </summary>
	internal class GZipCompressor {
		public static byte[] Compress(byte[] data) {
			MemoryStream output = new MemoryStream();
			GZipOutputStream gzip = new GZipOutputStream(output);
			gzip.Write(data, 0, data.Length);
			// Closing writes the remaining compressed data and trailer, so it must come before
			// output.ToArray.
			gzip.Close();
			return output.ToArray();
		}

		public static byte[] Compress(byte[] data, int offset, int count) {
			MemoryStream output = new MemoryStream();
			GZipOutputStream gzip = new GZipOutputStream(output);
			gzip.Write(data, offset, count);
			gzip.Close();
			return output.ToArray();
		}

		public static byte[] Decompress(byte[] data) {
			GZipInputStream gzip = new GZipInputStream(new MemoryStream(data));
			MemoryStream output = new MemoryStream();
			int read = 0;
			byte[] buffer = new byte[4096];

			// Copies in 4096-byte chunks until Read returns 0 at the end of the decompressed data.
			while ((read=gzip.Read(buffer, 0, buffer.Length)) != 0) {
				output.Write(buffer, 0, read);
			}
			return output.ToArray();
		}

		public static byte[] Decompress(byte[] data, int offset, int count) {
			GZipInputStream gzip = new GZipInputStream(new MemoryStream(data, offset, count));
			MemoryStream output = new MemoryStream();
			int read = 0;
			byte[] buffer = new byte[4096];

			while ((read=gzip.Read(buffer, 0, buffer.Length)) != 0) {
				output.Write(buffer, 0, read);
			}
			return output.ToArray();
		}
	}

	/// <summary>
	/// Each call advances a 48-bit state and returns its top bits, so the same seed always gives
	/// the same sequence.
	/// </summary>
	public class LcgRandom {
		private long seed;

		private const long Multiplier = 0x00000005DEECE66DL;
		private const long Addend = 0xBL;
		private const long Mask = 0x0000FFFFFFFFFFFFL;
		private const int IntBits = 32;
		private const int BitsPerByte = 8;

		private double nextNextGaussian;
		private bool haveNextNextGaussian;

		public LcgRandom(long seed) {
			this.seed = InitialScramble(seed);
		}

		private static long NextSeedUniquifier() {
			return seedUniquifier * 181783497276652981L;
		}

		/// <summary>
		/// The seed is masked to 48 bits, so seeds that differ only above bit 47 give the same
		/// sequence.
		/// </summary>
		private static long InitialScramble(long value) {
			return (value ^ Multiplier) & Mask;
		}

		public void SetSeed (long value) {
			this.seed = InitialScramble(value);
			this.haveNextNextGaussian = false;
		}

		/// <summary>
		/// Computes (seed * Multiplier + Addend) &amp; Mask, because + binds tighter than &amp;,
		/// and returns the top bits of the new state. With bits = 32 the cast can give a negative
		/// int.
		/// </summary>
		protected int Next(int bits) {
			long nextSeed = seed * Multiplier + Addend &
				Mask;
			this.seed = nextSeed;
			return (int)(nextSeed >> (48 - bits));
		}

		/// <summary>
		/// Uses one NextInt for every four bytes, lowest byte first; a 6-byte array takes two ints,
		/// and the second supplies only 2 bytes.
		/// </summary>
		public void NextBytes (byte[] bytes) {
			int i = 0;
			int len = bytes.Length;

			while(i < len) {
				int random = NextInt();
				int count = Math.Min (len - i, 4);

				for (int j = count; j-- > 0; random >>= BitsPerByte) {
					bytes[i++] = (byte)random;
				}
			}
		}

		public int NextInt() {
			return Next (IntBits);
		}

		public int NextInt (int bound) {
			if (bound <= 0)
				throw new ArgumentException ("bound must be positive");
			// For a power of two, bound times 31 random bits shifted right by 31 keeps the top
			// bits; with bound 8 the result is bits 30 to 28 of the sample.
			if ((bound & -bound) == bound) {
				return (int)((bound * (long)Next (IntBits - 1)) >> 31);
			}
			// Otherwise takes the remainder and rejects samples from the incomplete last block of
			// bound values. For those samples, bits - value + bound - 1 passes int.MaxValue and
			// wraps negative.
			int bits, value;
			do {
				bits = Next (IntBits - 1);
				value = bits % bound;
			} while (bits - value + (bound - 1) < 0);
			return value;
		}

		public bool NextBoolean() {
			return Next(1) != 0;
		}

		public float NextFloat() {
			// 24 random bits divided by 2^24 give a float in [0, 1).
			return Next (24) / ((float)(1 << 24));
		}

		public double NextDouble () {
			// 26 high bits and 27 low bits join into 53 bits, divided by 2^53 to give a double in
			// [0, 1).
			return (((long)Next (26) << 27) + Next (27)) / (double)(1L << 53);
		}

		private static long seedUniquifier = 8682522807148012L;
	}

	/// <summary>
	/// Stores members as Dictionary keys, each mapped to the single shared FillObject.
	/// </summary>
	public class HashSet<TKey> {
		private System.Collections.Generic.Dictionary<TKey, object> dictionary;
		private static object FillObject = new object();

		public HashSet() {
			dictionary = new System.Collections.Generic.Dictionary<TKey, object>();
		}

		public HashSet(int capacity) {
			dictionary = new System.Collections.Generic.Dictionary<TKey, object>(capacity);
		}

		public int Count => dictionary.Count;

		public bool Contains(TKey t) {
			try {
				// A missing key throws KeyNotFoundException, which is turned into false.
				return dictionary[t] == FillObject;
			}
			catch (KeyNotFoundException) {
				return false;
			}
		}

		/// <summary>
		/// Returns false and leaves the set unchanged when the key is already present.
		/// </summary>
		public bool Add(TKey t) {
			if (Contains(t) == false) {
				dictionary[t] = FillObject;
				return true;
			}
			return false;
		}

		public void Clear() {
			dictionary.Clear();
		}

		/// <summary>
		/// Returns the dictionary's live key view rather than a copy.
		/// </summary>
		public Dictionary<TKey, object>.KeyCollection Values() {
			return dictionary.Keys;
		}
	}
}
