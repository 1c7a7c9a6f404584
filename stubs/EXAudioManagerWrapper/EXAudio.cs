// Stand-in for the maker's MP3 library (EXAudioManagerWrapper.EXAudio): opens MP3 data held in memory,
// reports its format and play time, decodes it (frame by frame through NLayer's MpegFrameDecoder) into a
// 1 kHz min/max envelope, and encrypts or decrypts an MP3 file in place. The maker's cipher is unknown,
// so encryption is a reversible stand-in: a 4-byte marker followed by the file's bytes XORed with a
// fixed key stream.
//
// The frames of an MP3 are the MPEG audio frames chained from the first one, which must start the data
// (after an ID3v2 tag, if any): each next header sits right after the previous frame, has the first
// frame's MPEG version, layer and sampling rate, and the whole frame fits in the data. An Xing/Info
// frame counts like any other. Play time = frames x samples per frame x 1000 / sampling rate, truncated.
using System;
using System.Collections.Generic;
using System.IO;
using NLayer;

namespace EXAudioManagerWrapper
{
	public static class EXAudio
	{
		private static readonly byte[] encrypt_marker = { (byte)'S', (byte)'N', (byte)'D', (byte)'X' };
		private const uint KEY_SEED = 0x2F6B4A1Du;

		private static readonly int[,] bit_rates = {
			{ 0, 32, 64, 96, 128, 160, 192, 224, 256, 288, 320, 352, 384, 416, 448 },	// MPEG-1 Layer I
			{ 0, 32, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 384 },	// MPEG-1 Layer II
			{ 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 },	// MPEG-1 Layer III
			{ 0, 32, 48, 56, 64, 80, 96, 112, 128, 144, 160, 176, 192, 224, 256 },	// MPEG-2/2.5 Layer I
			{ 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 },	// MPEG-2/2.5 Layer II, III
		};
		private static readonly int[] sampling_rates = { 44100, 48000, 32000 };

		private static Dictionary<uint, Mp3> opened = new Dictionary<uint, Mp3>();
		private static uint next_handle = 1;

		private class Mp3
		{
			public List<Frame> frames = new List<Frame>();
			public uint channels;
			public uint sampling_rate;
			public uint bit_rate;
			public uint play_time;
		}

		/// <summary>
		/// Returns a handle for the first length bytes of data, or 0 when they do not start (after an
		/// ID3v2 tag, if any) with an MPEG audio frame.
		/// </summary>
		public static uint OpenMp3(byte[] data, uint length)
		{
			byte[] copy = new byte[length];
			Array.Copy(data, copy, length);

			int pos = SkipId3v2(copy);
			Frame first = Frame.Read(copy, pos);
			if (first == null) {
				return 0;
			}

			Mp3 mp3 = new Mp3();
			long bytes = 0;
			for (Frame frame = first; frame != null && frame.Version == first.Version && frame.Layer == first.Layer && frame.SampleRate == first.SampleRate; frame = Frame.Read(copy, pos)) {
				mp3.frames.Add(frame);
				bytes += frame.FrameLength;
				pos += frame.FrameLength;
			}

			long samples = (long)mp3.frames.Count * first.SampleCount;
			mp3.channels = first.ChannelMode == MpegChannelMode.Mono ? 1u : 2u;
			mp3.sampling_rate = (uint)first.SampleRate;
			mp3.play_time = (uint)(samples * 1000 / first.SampleRate);
			mp3.bit_rate = (uint)Math.Round(bytes * 8.0 * first.SampleRate / samples / 1000.0);

			uint handle = next_handle++;
			opened.Add(handle, mp3);
			return handle;
		}

		public static void CloseMp3(uint handle)
		{
			opened.Remove(handle);
		}

		public static uint GetMp3Channels(uint handle)
		{
			return opened[handle].channels;
		}

		public static uint GetMp3SamplingRate(uint handle)
		{
			return opened[handle].sampling_rate;
		}

		/// <summary>Average bit rate over all frames in kbit/s, rounded (the constant rate for CBR).</summary>
		public static uint GetMp3BitRate(uint handle)
		{
			return opened[handle].bit_rate;
		}

		/// <summary>Frames x samples per frame x 1000 / sampling rate, truncated to whole ms.</summary>
		public static uint GetMp3PlayTime(uint handle)
		{
			return opened[handle].play_time;
		}

		/// <summary>Two bytes (min, max) for each millisecond of the play time.</summary>
		public static uint Get1KHzMp3DecodeLength(uint handle)
		{
			return opened[handle].play_time * 2;
		}

		/// <summary>
		/// Fills buf with, for each millisecond, the min and then the max of the decoded samples of all
		/// channels in it, scaled to -127..127. Sample n of each channel falls in millisecond
		/// n x 1000 / sampling rate.
		/// </summary>
		public static void Decode1KHzMp3(uint handle, sbyte[] buf, uint len)
		{
			Mp3 mp3 = opened[handle];
			Array.Clear(buf, 0, (int)len);

			MpegFrameDecoder decoder = new MpegFrameDecoder();
			float[] samples = new float[1152 * 2];
			long sample = 0;	// samples per channel decoded so far
			long ms = -1;
			float min = 0;
			float max = 0;
			foreach (Frame frame in mp3.frames) {
				frame.Reset();
				int count = decoder.DecodeFrame(frame, samples, 0);
				int channels = frame.ChannelMode == MpegChannelMode.Mono ? 1 : 2;
				for (int i = 0; i < count; i += channels) {
					long at = sample++ * 1000 / mp3.sampling_rate;
					if (at != ms) {
						Store(buf, len, ms, min, max);
						ms = at;
						min = samples[i];
						max = samples[i];
					}
					for (int c = 0; c < channels; c++) {
						min = Math.Min(min, samples[i + c]);
						max = Math.Max(max, samples[i + c]);
					}
				}
			}
			Store(buf, len, ms, min, max);
		}

		/// <summary>Replaces the file by the marker and its XORed bytes. Returns 0 on success.</summary>
		public static int EncryptMp3(string path)
		{
			try {
				byte[] data = File.ReadAllBytes(path);
				byte[] result = new byte[encrypt_marker.Length + data.Length];
				Array.Copy(encrypt_marker, result, encrypt_marker.Length);
				Array.Copy(data, 0, result, encrypt_marker.Length, data.Length);
				XorKeyStream(result, encrypt_marker.Length);
				File.WriteAllBytes(path, result);
				return 0;
			} catch (Exception) {
				return 1;
			}
		}

		/// <summary>
		/// Gives the file back its original bytes. Returns 0 on success, 2 when it does not start with
		/// the marker, 1 when it cannot be read or written.
		/// </summary>
		public static int DecryptMp3(string path)
		{
			try {
				byte[] data = File.ReadAllBytes(path);
				if (data.Length < encrypt_marker.Length) {
					return 2;
				}
				for (int i = 0; i < encrypt_marker.Length; i++) {
					if (data[i] != encrypt_marker[i]) {
						return 2;
					}
				}
				XorKeyStream(data, encrypt_marker.Length);
				byte[] result = new byte[data.Length - encrypt_marker.Length];
				Array.Copy(data, encrypt_marker.Length, result, 0, result.Length);
				File.WriteAllBytes(path, result);
				return 0;
			} catch (Exception) {
				return 1;
			}
		}

		private static void XorKeyStream(byte[] data, int start)
		{
			uint state = KEY_SEED;
			for (int i = start; i < data.Length; i++) {
				state ^= state << 13;
				state ^= state >> 17;
				state ^= state << 5;
				data[i] ^= (byte)(state >> 24);
			}
		}

		private static void Store(sbyte[] buf, uint len, long ms, float min, float max)
		{
			if (ms < 0 || ms * 2 + 1 >= len) {
				return;
			}
			buf[ms * 2] = ToSByte(min);
			buf[ms * 2 + 1] = ToSByte(max);
		}

		private static sbyte ToSByte(float v)
		{
			int i = (int)Math.Round(v * 127.0f);
			return (sbyte)Math.Max(-127, Math.Min(127, i));
		}

		private static int SkipId3v2(byte[] data)
		{
			if (data.Length < 10 || data[0] != 'I' || data[1] != 'D' || data[2] != '3') {
				return 0;
			}
			int size = (data[6] & 0x7F) << 21 | (data[7] & 0x7F) << 14 | (data[8] & 0x7F) << 7 | (data[9] & 0x7F);
			return 10 + size + ((data[5] & 0x10) != 0 ? 10 : 0);
		}

		/// <summary>One MPEG audio frame inside the data, as NLayer's decoder reads it.</summary>
		private class Frame : IMpegFrame
		{
			private byte[] data;
			private int offset;
			private int read_bit;	// bit position from the frame's start

			public MpegVersion Version { get; private set; }
			public MpegLayer Layer { get; private set; }
			public int BitRate { get; private set; }	// bit/s
			public int BitRateIndex { get; private set; }
			public int SampleRate { get; private set; }
			public int SampleRateIndex { get; private set; }
			public MpegChannelMode ChannelMode { get; private set; }
			public int ChannelModeExtension { get; private set; }
			public bool HasCrc { get; private set; }
			public bool IsCopyrighted { get; private set; }
			public bool IsCorrupted { get { return false; } }
			public int FrameLength { get; private set; }	// bytes, header included
			public int SampleCount { get; private set; }	// samples per channel

			/// <summary>Reads the frame at pos; null when there is no header there or the frame does not fit.</summary>
			public static Frame Read(byte[] data, int pos)
			{
				if (pos + 4 > data.Length || data[pos] != 0xFF || (data[pos + 1] & 0xE0) != 0xE0) {
					return null;
				}
				int version_bits = (data[pos + 1] >> 3) & 3;
				int layer_bits = (data[pos + 1] >> 1) & 3;
				int rate_index = data[pos + 2] >> 4;
				int sampling_index = (data[pos + 2] >> 2) & 3;
				int padding = (data[pos + 2] >> 1) & 1;
				if (version_bits == 1 || layer_bits == 0 || rate_index == 0 || rate_index == 15 || sampling_index == 3) {
					return null;
				}

				Frame frame = new Frame();
				frame.data = data;
				frame.offset = pos;
				frame.Version = version_bits == 3 ? MpegVersion.Version1 : version_bits == 2 ? MpegVersion.Version2 : MpegVersion.Version25;
				frame.Layer = (MpegLayer)(4 - layer_bits);
				int layer = 4 - layer_bits;
				int table = frame.Version == MpegVersion.Version1 ? layer - 1 : (layer == 1 ? 3 : 4);
				frame.BitRateIndex = rate_index;
				frame.BitRate = bit_rates[table, rate_index] * 1000;
				frame.SampleRateIndex = sampling_index;
				frame.SampleRate = sampling_rates[sampling_index] / (frame.Version == MpegVersion.Version1 ? 1 : frame.Version == MpegVersion.Version2 ? 2 : 4);
				frame.ChannelMode = (MpegChannelMode)(data[pos + 3] >> 6);
				frame.ChannelModeExtension = (data[pos + 3] >> 4) & 3;
				frame.HasCrc = (data[pos + 1] & 1) == 0;
				frame.IsCopyrighted = (data[pos + 3] & 8) != 0;
				if (layer == 1) {
					frame.SampleCount = 384;
					frame.FrameLength = (12 * frame.BitRate / frame.SampleRate + padding) * 4;
				} else if (layer == 3 && frame.Version != MpegVersion.Version1) {
					frame.SampleCount = 576;
					frame.FrameLength = 72 * frame.BitRate / frame.SampleRate + padding;
				} else {
					frame.SampleCount = 1152;
					frame.FrameLength = 144 * frame.BitRate / frame.SampleRate + padding;
				}
				if (pos + frame.FrameLength > data.Length) {
					return null;
				}
				return frame;
			}

			/// <summary>Starts the bit reading again right after the header and the CRC, if any.</summary>
			public void Reset()
			{
				read_bit = (HasCrc ? 6 : 4) * 8;
			}

			public int ReadBits(int bit_count)
			{
				int value = 0;
				for (int i = 0; i < bit_count; i++, read_bit++) {
					int bit = read_bit < FrameLength * 8 ? (data[offset + read_bit / 8] >> (7 - read_bit % 8)) & 1 : 0;
					value = value << 1 | bit;
				}
				return value;
			}
		}
	}
}
