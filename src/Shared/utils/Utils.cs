using System;
using System.Text;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.GZip;

namespace Shared.utils
{
	/// <summary>
	/// Integer counter whose updates are atomic through Interlocked.CompareExchange; arithmetic
	/// wraps on overflow rather than throwing.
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
		/// Retry loop: the swap only succeeds if no other thread changed the value between the read
		/// and the compare, otherwise it reads again.
		/// </summary>
		public int Exchange(int newValue) {
			while (true) {
				int _temp_result_ = Read();

				if (CompareAndSet(_temp_result_, newValue))
					return _temp_result_;
			}
		}

		public bool CompareAndSet(int expected, int update) {
			return Interlocked.CompareExchange(ref value, update, expected) == expected;
		}

		/// <summary>
		/// The Get-and methods return the value before the change, the -and-Get methods return the
		/// value after it.
		/// </summary>
		public int GetAndIncrement() {
			while (true) {
				int _temp_result_ = Read();
				int _temp_result_next_ = _temp_result_ + 1;

				if (CompareAndSet(_temp_result_, _temp_result_next_))
					return _temp_result_;
			}
		}

		public int GetAndDecrement() {
			while (true) {
				int _temp_result_ = Read();
				int _temp_result_next_ = _temp_result_ - 1;

				if (CompareAndSet(_temp_result_, _temp_result_next_))
					return _temp_result_;
			}
		}

		public int GetAndAdd(int delta) {
			while (true) {
				int _temp_result_ = Read();
				int _temp_result_next_ = _temp_result_ + delta;

				if (CompareAndSet(_temp_result_, _temp_result_next_))
					return _temp_result_;
			}
		}

		public int IncrementAndGet() {
			while (true) {
				int _temp_result_ = Read();
				int _temp_result_next_ = _temp_result_ + 1;

				if (CompareAndSet(_temp_result_, _temp_result_next_))
					return _temp_result_next_;
			}
		}

		public int DecrementAndGet() {
			while (true) {
				int _temp_result_ = Read();
				int _temp_result_next_ = _temp_result_ - 1;

				if (CompareAndSet(_temp_result_, _temp_result_next_))
					return _temp_result_next_;
			}
		}

		public int AddAndGet(int delta) {
			while (true) {
				int _temp_result_ = Read();
				int _temp_result_next_ = _temp_result_ + delta;

				if (CompareAndSet(_temp_result_, _temp_result_next_))
					return _temp_result_next_;
			}
		}

		public override string ToString() {
			return Convert.ToString(Read());
		}
	}

	/// <summary>
	/// Growable byte buffer with one length for writes and a separate read position; writes always
	/// append at length and never move position.
	/// </summary>
	public class EndianBinaryStream {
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
		/// Wraps the given array without copying, so the whole array counts as written and reading
		/// starts at 0.
		/// </summary>
		public EndianBinaryStream(byte[] btyes) {
			buffer = btyes;
			length = buffer.Length;
		}

		public bool IsBigEndian() {
			return bigEndian;
		}

		public void SetBigEndian(bool value) {
			bigEndian = value;
		}

		/// <summary>
		/// Keeps the allocated array; only the counters go back to zero.
		/// </summary>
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
		/// Does not advance length, so every caller must add the count itself after the copy.
		/// </summary>
		private void CopyToBuffer(Array source, int sourceIndex, int count) {
			int _length_ = length + count;

			if (_length_ > buffer.Length)
			{
				// Grows to twice the needed size, for example 128 bytes full plus a 4-byte write
				// gives a new 264-byte array.
				byte[] _new_bytes_ = new byte[_length_ * 2];
				buffer.CopyTo(_new_bytes_, 0);
				buffer = _new_bytes_;
			}

			Array.Copy(source, sourceIndex, buffer, length, count);
		}

		/// <summary>
		/// Reverses the BitConverter bytes when big-endian is chosen, so on a little-endian host
		/// WriteInt32(1) stores 00 00 00 01.
		/// </summary>
		private void ApplyByteOrder(byte[] bytes) {
			if (bigEndian) {
				Array.Reverse(bytes);
			}
		}

		public void WriteFloat(float value) {
			byte[] _tmp_bytes_ = BitConverter.GetBytes(value);
			ApplyByteOrder(_tmp_bytes_);
			CopyToBuffer(_tmp_bytes_, 0, _tmp_bytes_.Length);
			length += 4;
		}

		public void WriteDouble(double value) {
			byte[] _tmp_bytes_ = BitConverter.GetBytes(value);
			ApplyByteOrder(_tmp_bytes_);
			CopyToBuffer(_tmp_bytes_, 0, _tmp_bytes_.Length);
			length += 8;
		}

		public void WriteBool(bool value) {
			if (value) {
				WriteSByte((sbyte)1);
			}
			else {
				WriteSByte((sbyte)0);
			}
		}

		public void WriteByte(byte value) {
			byte[] _tmp_bytes_= new byte[1]{ value };
			CopyToBuffer(_tmp_bytes_, 0, _tmp_bytes_.Length);
			length++;
		}

		public void WriteSByte(sbyte value) {
			byte[] _tmp_bytes_ = new byte[1] { (byte)value };
			CopyToBuffer(_tmp_bytes_, 0, _tmp_bytes_.Length);
			length++;
		}

		public void WriteInt16(short value) {
			byte[] _tmp_bytes_ = BitConverter.GetBytes(value);
			ApplyByteOrder(_tmp_bytes_);
			CopyToBuffer(_tmp_bytes_, 0, _tmp_bytes_.Length);
			length += 2;
		}

		public void WriteInt32(int value) {
			byte[] _tmp_bytes_ = BitConverter.GetBytes(value);
			ApplyByteOrder(_tmp_bytes_);
			CopyToBuffer(_tmp_bytes_, 0, _tmp_bytes_.Length);
			length += 4;
		}

		public void WriteInt64(long value) {
			byte[] _tmp_bytes_ = BitConverter.GetBytes(value);
			ApplyByteOrder(_tmp_bytes_);
			CopyToBuffer(_tmp_bytes_, 0, _tmp_bytes_.Length);
			length += 8;
		}

		public void WriteBytes(byte[] bytes) {
			CopyToBuffer(bytes, 0, bytes.Length);
			length += bytes.Length;
		}

		public void WriteSBytes(sbyte[] bytes) {
			byte[] _tmp_bytes_ = Array.ConvertAll(bytes, a=>(byte)a);
			CopyToBuffer(_tmp_bytes_, 0, _tmp_bytes_.Length);
			length += _tmp_bytes_.Length;
		}

		public void WriteBytes(byte[] bytes, int offset, int count) {
			CopyToBuffer(bytes, offset, count);
			length += count;
		}

		/// <summary>
		/// Moves only the read position, and Extend moves only the length; neither checks bounds or
		/// touches the bytes.
		/// </summary>
		public void Skip(int count) {
			position += count;
		}

		public void Extend(int count) {
			length += count;
		}

		/// <summary>
		/// Writes an Int16 byte-count prefix before the UTF-8 bytes, with -1 marking null, so "ab"
		/// becomes 00 02 61 62 in big-endian.
		/// </summary>
		public void WriteString(string value) {
			if (value != null) {
				byte[] _tmp_bytes_ = Encoding.UTF8.GetBytes(value);
				WriteInt16((short)_tmp_bytes_.Length);
				WriteBytes(_tmp_bytes_);
			}
			else {
				WriteInt16(-1);
			}
		}

		/// <summary>
		/// Returns the backing array, which can be longer than length; use ToArray for exactly the
		/// written bytes.
		/// </summary>
		public byte[] GetBuffer() {
			return buffer;
		}

		public byte[] ToArray() {
			byte[] _tmp_bytes_ = new byte[length];
			Array.Copy(buffer, _tmp_bytes_, length);
			return _tmp_bytes_;
		}

		public byte ReadByte() {
			byte _tmp_ = this.buffer[this.position];
			this.position++;
			return _tmp_;
		}

		public bool ReadBool() {
			byte b = ReadByte();

			// Only a byte of exactly 1 reads as true.
			if (b == 1) return true;

			return false;
		}

		public byte[] ReadBytes(int count) {
			byte[] _tmp_ = new byte[count];
			Array.Copy(this.buffer, this.position, _tmp_, 0, count);
			this.position += count;
			return _tmp_;
		}

		public sbyte[] ReadSBytes(int count) {
			byte[] _tmp_ = new byte[count];
			Array.Copy(this.buffer, this.position, _tmp_, 0, count);
			this.position += count;
			return Array.ConvertAll(_tmp_, a=>(sbyte)a);
		}

		public short ReadInt16() {
			byte[] _tmp_bytes_ = new byte[2];
			Array.Copy(this.buffer, this.position, _tmp_bytes_, 0, 2);
			ApplyByteOrder(_tmp_bytes_);
			this.position += 2;
			return BitConverter.ToInt16(_tmp_bytes_, 0);
		}

		public int ReadInt32() {
			byte[] _tmp_bytes_ = new byte[4];
			Array.Copy(this.buffer, this.position, _tmp_bytes_, 0, 4);
			ApplyByteOrder(_tmp_bytes_);
			this.position += 4;
			return BitConverter.ToInt32(_tmp_bytes_, 0);
		}

		public long ReadInt64() {
			byte[] _tmp_bytes_ = new byte[8];
			Array.Copy(this.buffer, this.position, _tmp_bytes_, 0, 8);
			ApplyByteOrder(_tmp_bytes_);
			this.position += 8;
			return BitConverter.ToInt64(_tmp_bytes_, 0);
		}

		public float ReadFloat() {
			byte[] _tmp_bytes_ = new byte[4];
			Array.Copy(this.buffer, this.position, _tmp_bytes_, 0, 4);
			ApplyByteOrder(_tmp_bytes_);
			this.position += 4;
			return BitConverter.ToSingle(_tmp_bytes_, 0);
		}

		public double ReadDouble() {
			byte[] _tmp_bytes_ = new byte[8];
			Array.Copy(this.buffer, this.position, _tmp_bytes_, 0, 8);
			ApplyByteOrder(_tmp_bytes_);
			this.position += 8;
			return BitConverter.ToDouble(_tmp_bytes_, 0);
		}

		public string ReadString() {
			short len = ReadInt16();
			// A prefix of -1 gives back null, matching how WriteString stores null.
			if (len == -1) return null;
			byte[] _tmp_bytes_ = new byte[len];
			Array.Copy(this.buffer, this.position, _tmp_bytes_, 0, len);
			this.position += len;
			return Encoding.UTF8.GetString(_tmp_bytes_);
		}
	}

	internal class GZipCompressor {
		public static byte[] Compress(byte[] data) {
			MemoryStream _output_stream_ = new MemoryStream();
			GZipOutputStream _gzip_output_stream_ = new GZipOutputStream(_output_stream_);
			_gzip_output_stream_.Write(data, 0, data.Length);
			// Close writes the gzip trailer, so it must come before ToArray; ToArray still works
			// after the MemoryStream is closed.
			_gzip_output_stream_.Close();
			byte[] _tmp_bytes_ = _output_stream_.ToArray();
			return _tmp_bytes_;
		}

		public static byte[] Compress(byte[] data, int offset, int count) {
			MemoryStream _output_stream_ = new MemoryStream();
			GZipOutputStream _gzip_output_stream_ = new GZipOutputStream(_output_stream_);
			_gzip_output_stream_.Write(data, offset, count);
			_gzip_output_stream_.Close();
			byte[] _tmp_bytes_ = _output_stream_.ToArray();
			return _tmp_bytes_;
		}

		public static byte[] Decompress(byte[] data) {
			GZipInputStream _gzip_input_stream_ = new GZipInputStream(new MemoryStream(data));
			MemoryStream _output_stream_ = new MemoryStream();
			int _num_ = 0;
			byte[] _buffer_ = new byte[4096];

			// Read returns 0 only at the end of the stream, so the loop copies all output in
			// 4096-byte chunks.
			while ((_num_=_gzip_input_stream_.Read(_buffer_, 0, _buffer_.Length)) != 0) {
				_output_stream_.Write(_buffer_, 0, _num_);
			}
			byte[] _tmp_bytes_ = _output_stream_.ToArray();
			return _tmp_bytes_;
		}

		public static byte[] Decompress(byte[] data, int offset, int count) {
			GZipInputStream _gzip_input_stream_ = new GZipInputStream(new MemoryStream(data, offset, count));
			MemoryStream _output_stream_ = new MemoryStream();
			int _num_ = 0;
			byte[] _buffer_ = new byte[4096];

			while ((_num_=_gzip_input_stream_.Read(_buffer_, 0, _buffer_.Length)) != 0) {
				_output_stream_.Write(_buffer_, 0, _num_);
			}
			byte[] _tmp_bytes_ = _output_stream_.ToArray();
			return _tmp_bytes_;
		}
	}

	/// <summary>
	/// Linear congruential generator on a 48-bit state, so the same seed always gives the same
	/// sequence.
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
			long _tmp_ = seedUniquifier;
			return _tmp_ * 181783497276652981L;
		}

		private static long InitialScramble(long value) {
			// XOR with the multiplier and masking to 48 bits, so the stored state always lies in 0
			// to 2^48 - 1.
			return (value ^ Multiplier) & Mask;
		}

		public void SetSeed (long value) {
			this.seed = InitialScramble(value);
			// Clearing this flag means no cached value from the previous seed is reused.
			this.haveNextNextGaussian = false;
		}

		protected int Next(int bits) {
			long _tmp_ = seed;
			long _seed_ = _tmp_ * Multiplier + Addend &
				Mask;
			this.seed = _seed_;
			// Returns the top bits of the 48-bit state, for example Next(1) gives bit 47 as 0 or
			// 1.
			return (int)((uint)(_seed_ >> (48 - bits)));
		}

		public void NextBytes (byte[] bytes) {
			int i = 0;
			int len = bytes.Length;

			while(i < len) {
				int _rnd_ = NextInt();
				int _max_ = Math.Min (len - i, 4);

				// Fills up to four bytes from one value, lowest byte first, then shifts right by 8
				// for the next byte.
				for (int j = _max_; j-- > 0; _rnd_ >>= 8) {
					bytes[i++] = (byte)(_rnd_);
				}
			}
		}

		public int NextInt() {
			return Next (IntBits);
		}

		public int NextInt (int bound) {
			if (bound <= 0)
				throw new ArgumentException ("bound must be positive");
			if ((bound & -bound) == bound) {
				return (int)((bound * (long)Next (IntBits - 1)) >> 31);
			}
			int _bits_, _val_;
			do {
				_bits_ = Next (IntBits - 1);
				_val_ = _bits_ % bound;
			} while (_bits_ - _val_ + (bound - 1) < 0);
			return _val_;
		}

		public bool NextBoolean() {
			return Next(1) != 0;
		}

		public float NextFloat() {
			// Uses 24 random bits, so the result is a multiple of 1/16777216 in the range 0
			// inclusive to 1 exclusive.
			return Next (24) / ((float)(1 << 24));
		}

		public double NextDouble () {
			// Joins 26 and 27 bits into a 53-bit number over 2^53, giving a value in the range 0
			// inclusive to 1 exclusive.
			return (((long)Next (26) << 27) + Next (27)) / (double)(1L << 53);
		}

		private static long seedUniquifier = 8682522807148012L;
	}

	/// <summary>
	/// Set built on a Dictionary whose keys are the members; a null key throws as it does in
	/// Dictionary.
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
		/// Returns true only when the key was not already present.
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
		/// Returns the live key collection, so it changes when the set changes.
		/// </summary>
		public Dictionary<TKey, object>.KeyCollection Values() {
			return dictionary.Keys;
		}
	}
}
