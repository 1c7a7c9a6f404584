// Stand-in for the maker's 3D renderer and model/motion reader (MXViewManagerWrapper.MXView).
// It reads a plain text stand-in for the model (.ccr converted to .mxo) and motion (.mxo) files,
// keeps the player state that the program sets, draws that state as lines of text into the
// window handle it is given, and writes the export container.
//
// Stand-in model/motion file: UTF-8 text (a BOM is allowed). The first line is exactly MXSTUB.
// Every other line is words separated by spaces or tabs; blank lines, lines whose first word
// starts with # and lines with an unknown first word are skipped. Names are one word each.
//   height <n>                          character height (default 0)
//   body <name> [<order weight>]        a body part; order weight defaults to 1, 0 marks the
//   hair <name> [<order weight>]          part that is selected at first
//   face <name> [<order weight>]
//   accessory <name> [show]             an accessory, shown at first when "show" is given
//   label <name> <top frame> <end frame>   an animation, frames at 30 fps, end not played
//   facekey <face name> <frame>         a face change at an absolute frame
//   posekey <frame>                     a pose key at an absolute frame
//   position <x> <y> <z>                root position (default 0 0 0)
//   rotation <x> <y> <z>                root rotation (default 0 0 0)
//   scaling <x> <y> <z>                 root scaling (default 1 1 1)
//   bones <standard|other>              bone structure (default standard)
//   texture_pixels <n>                  total texture pixels (default 0)
// A line of a known kind with missing or bad numbers makes the whole file unreadable.
// Parts of all kinds share one numbering, used by the Cabinet*Index and SetPlayControlChangeParts*
// calls: bodies first, then hairs, faces and accessories, each in file order.
// A file's labels, face keys and pose keys make up its score; a score with face or pose keys is a
// meta score. CabinetMergeScore gives a model the motion's score to play, replacing any earlier
// one; the label, face key and pose key queries answer from the file's own score.
// Names come back as Shift_JIS bytes without a trailing NUL.
//
// Part textures: Cabinet*Texture writes the part's name (Shift_JIS) into the texture table and
// returns its byte count, and writes the part's kind (body, hair, face, accessory) with a NUL
// into the part config. SetPlayControlChangePartsOn shows what those two buffers hold.
//
// Preview data given to PlayerLoadPreview/PlayerLoadCabinet, as the program writes it: info holds
// four ints (screen image count, picture count, collision image count, bone count), then one
// 44-byte record per image (screen images, pictures, collision images): palette offset/length,
// pixels offset/length, name offset/length into data (Shift_JIS, NUL ended), width, height, bpp,
// inside fit, front. SetPictureControl picture numbers count the pictures only.
//
// Export container written by NovelExportMxp: the ASCII line
// "MXSTUB-MXP <info length> <data length>\n", then the info bytes, then the data bytes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace MXViewManagerWrapper
{
	public static class MXView
	{
		private const int FRAMES_PER_SECOND = 30;
		private const int KIND_BODY = 0;
		private const int KIND_HAIR = 1;
		private const int KIND_FACE = 2;
		private const int KIND_ACCESSORY = 3;
		private const int PREVIEW_HEADER_SIZE = 16;
		private const int PREVIEW_RECORD_SIZE = 44;
		private static readonly string[] kind_names = { "body", "hair", "face", "accessory" };
		// Indexed by screen mode: 0 is 384x512, 1 is 320x480. Any other mode uses the load size.
		private static readonly Size[] screen_mode_sizes = { new Size(384, 512), new Size(320, 480) };

		private static Dictionary<int, Cabinet> cabinets = new Dictionary<int, Cabinet>();
		private static int next_handle = 1;
		private static Player player;

		private class Part
		{
			public string name;
			public int order_weight = 1;
			public bool is_show;
		}

		private class Label
		{
			public string name;
			public int top;
			public int end;
		}

		private class FaceKey
		{
			public string name;
			public int frame;
		}

		private class Score
		{
			public List<Label> labels = new List<Label>();
			public List<FaceKey> face_keys = new List<FaceKey>();
			public List<int> pose_keys = new List<int>();
		}

		private class Cabinet
		{
			public int height;
			public List<Part>[] parts = { new List<Part>(), new List<Part>(), new List<Part>(), new List<Part>() };
			public Score own_score = new Score();
			public Score merged_score;
			public float[] position = { 0, 0, 0 };
			public float[] rotation = { 0, 0, 0 };
			public float[] scaling = { 1, 1, 1 };
			public bool is_standard_bone = true;
			public int texture_pixels;

			public Score GetScore()
			{
				return (merged_score != null) ? merged_score : own_score;
			}
		}

		private class TrackState
		{
			public float rot_x;
			public float rot_y;
			public float pos_y;
			public float pos_z;
		}

		private class PictureLayer
		{
			public int picture;
			public int alpha;
			public bool is_shown;
		}

		private class PictureInfo
		{
			public string name;
			public int width;
			public int height;
		}

		private class Player
		{
			public Size load_size;
			public int screen_mode = -1;
			public Cabinet cabinet;
			public bool is_merge;
			public List<PictureInfo> pictures = new List<PictureInfo>();
			public bool is_loop;
			public int frame_top;
			public int frame_end;
			public Stopwatch clock = new Stopwatch();
			public int motion_blend;
			public SortedDictionary<int, string> shown_parts = new SortedDictionary<int, string>();
			public SortedDictionary<int, TrackState> tracks = new SortedDictionary<int, TrackState>();
			public SortedDictionary<int, PictureLayer> layers = new SortedDictionary<int, PictureLayer>();
			public int[] collision_tracks = new int[0];
			public int collision_size;
		}

		//
		// Cabinet (model/motion file)
		//

		/// <summary>
		/// Reads the first size bytes of data as a stand-in model/motion file. Returns a small
		/// non-zero handle, or IntPtr.Zero when the data is not such a file.
		/// </summary>
		public static IntPtr LoadCabinetFromMemory(byte[] data, int size)
		{
			Cabinet cabinet = Parse(data, size);
			if (cabinet == null)
			{
				return IntPtr.Zero;
			}
			int handle = next_handle++;
			cabinets[handle] = cabinet;
			return new IntPtr(handle);
		}

		public static void ReleaseCabinet(IntPtr handle)
		{
			cabinets.Remove(handle.ToInt32());
		}

		/// <summary>
		/// Gives the model the motion's score (labels, face keys, pose keys), replacing a score
		/// merged earlier. Returns 0, or 1 when a handle is unknown or the bone structures differ.
		/// </summary>
		public static int CabinetMergeScore(IntPtr model, IntPtr motion)
		{
			Cabinet model_cabinet = GetCabinet(model);
			Cabinet motion_cabinet = GetCabinet(motion);
			if (model_cabinet == null || motion_cabinet == null)
			{
				return 1;
			}
			if (model_cabinet.is_standard_bone != motion_cabinet.is_standard_bone)
			{
				return 1;
			}
			model_cabinet.merged_score = motion_cabinet.GetScore();
			return 0;
		}

		// The flag is not used by this stand-in; every caller passes false.
		public static int CabinetGetLabelTotal(IntPtr handle, bool flag)
		{
			Cabinet cabinet = GetCabinet(handle);
			return (cabinet == null) ? 0 : cabinet.own_score.labels.Count;
		}

		public static byte[] CabinetGetLabelString(IntPtr handle, int index, bool flag)
		{
			Label label = GetLabel(handle, index);
			return (label == null) ? new byte[0] : ShiftJis().GetBytes(label.name);
		}

		public static int CabinetGetLabelFrameTop(IntPtr handle, int index, bool flag)
		{
			Label label = GetLabel(handle, index);
			return (label == null) ? 0 : label.top;
		}

		public static int CabinetGetLabelFrameEnd(IntPtr handle, int index, bool flag)
		{
			Label label = GetLabel(handle, index);
			return (label == null) ? 0 : label.end;
		}

		public static bool CabinetIsMetaScore(IntPtr handle)
		{
			Cabinet cabinet = GetCabinet(handle);
			if (cabinet == null)
			{
				return false;
			}
			Score score = cabinet.own_score;
			return score.face_keys.Count > 0 || score.pose_keys.Count > 0;
		}

		public static int CabinetGetFaceKeyTotal(IntPtr handle)
		{
			Cabinet cabinet = GetCabinet(handle);
			return (cabinet == null) ? 0 : cabinet.own_score.face_keys.Count;
		}

		public static byte[] CabinetGetFaceKeyName(IntPtr handle, int index)
		{
			FaceKey key = GetFaceKey(handle, index);
			return (key == null) ? new byte[0] : ShiftJis().GetBytes(key.name);
		}

		public static int CabinetGetFaceKeyTop(IntPtr handle, int index)
		{
			FaceKey key = GetFaceKey(handle, index);
			return (key == null) ? 0 : key.frame;
		}

		public static int CabinetGetPoseKeyTotal(IntPtr handle)
		{
			Cabinet cabinet = GetCabinet(handle);
			return (cabinet == null) ? 0 : cabinet.own_score.pose_keys.Count;
		}

		public static int CabinetGetPoseKeyTop(IntPtr handle, int index)
		{
			Cabinet cabinet = GetCabinet(handle);
			if (cabinet == null || index < 0 || index >= cabinet.own_score.pose_keys.Count)
			{
				return 0;
			}
			return cabinet.own_score.pose_keys[index];
		}

		/// <summary>
		/// The face with the given name, or -1 when the model has none.
		/// </summary>
		public static int CabinetGetFaceNumberFromName(IntPtr handle, string name)
		{
			Cabinet cabinet = GetCabinet(handle);
			if (cabinet == null)
			{
				return -1;
			}
			return cabinet.parts[KIND_FACE].FindIndex(part => part.name == name);
		}

		public static bool CabinetIsStandardBone(IntPtr handle)
		{
			Cabinet cabinet = GetCabinet(handle);
			return cabinet != null && cabinet.is_standard_bone;
		}

		/// <summary>
		/// The track of a standard bone: the bone number itself, or -1 when the model has no
		/// standard bones.
		/// </summary>
		public static int CabinetStandardBoneToTrack(IntPtr handle, int bone)
		{
			return CabinetIsStandardBone(handle) ? bone : -1;
		}

		public static int CabinetGetTotalTexturePixels(IntPtr handle)
		{
			Cabinet cabinet = GetCabinet(handle);
			return (cabinet == null) ? 0 : cabinet.texture_pixels;
		}

		public static int CabinetGetCharacterHeight(IntPtr handle)
		{
			Cabinet cabinet = GetCabinet(handle);
			return (cabinet == null) ? 0 : cabinet.height;
		}

		// axis: 0 x, 1 y, 2 z.
		public static float CabinetGetRootPosition(IntPtr handle, int axis)
		{
			Cabinet cabinet = GetCabinet(handle);
			return (cabinet == null) ? 0 : GetAxis(cabinet.position, axis);
		}

		public static float CabinetGetRootRotation(IntPtr handle, int axis)
		{
			Cabinet cabinet = GetCabinet(handle);
			return (cabinet == null) ? 0 : GetAxis(cabinet.rotation, axis);
		}

		public static float CabinetGetRootScaling(IntPtr handle, int axis)
		{
			Cabinet cabinet = GetCabinet(handle);
			return (cabinet == null) ? 1 : GetAxis(cabinet.scaling, axis);
		}

		public static int CabinetGetBodyCount(IntPtr handle)
		{
			return GetPartCount(handle, KIND_BODY);
		}

		public static int CabinetGetHairCount(IntPtr handle)
		{
			return GetPartCount(handle, KIND_HAIR);
		}

		public static int CabinetGetFaceCount(IntPtr handle)
		{
			return GetPartCount(handle, KIND_FACE);
		}

		public static int CabinetGetAccessoryCount(IntPtr handle)
		{
			return GetPartCount(handle, KIND_ACCESSORY);
		}

		public static byte[] CabinetGetBodyAliasName(IntPtr handle, int index)
		{
			return GetPartName(handle, KIND_BODY, index);
		}

		public static byte[] CabinetGetHairAliasName(IntPtr handle, int index)
		{
			return GetPartName(handle, KIND_HAIR, index);
		}

		public static byte[] CabinetGetFaceAliasName(IntPtr handle, int index)
		{
			return GetPartName(handle, KIND_FACE, index);
		}

		public static byte[] CabinetGetAccessoryAliasName(IntPtr handle, int index)
		{
			return GetPartName(handle, KIND_ACCESSORY, index);
		}

		public static int CabinetGetBodyOrderWeight(IntPtr handle, int index)
		{
			return GetPartOrderWeight(handle, KIND_BODY, index);
		}

		public static int CabinetGetHairOrderWeight(IntPtr handle, int index)
		{
			return GetPartOrderWeight(handle, KIND_HAIR, index);
		}

		public static int CabinetGetFaceOrderWeight(IntPtr handle, int index)
		{
			return GetPartOrderWeight(handle, KIND_FACE, index);
		}

		public static bool CabinetGetAccessoryIsShow(IntPtr handle, int index)
		{
			Part part = GetPart(handle, KIND_ACCESSORY, index);
			return part != null && part.is_show;
		}

		public static int CabinetGetBodyIndex(IntPtr handle, int index)
		{
			return GetPartIndex(handle, KIND_BODY, index);
		}

		public static int CabinetGetHairIndex(IntPtr handle, int index)
		{
			return GetPartIndex(handle, KIND_HAIR, index);
		}

		public static int CabinetGetFaceIndex(IntPtr handle, int index)
		{
			return GetPartIndex(handle, KIND_FACE, index);
		}

		public static int CabinetGetAccessoryIndex(IntPtr handle, int index)
		{
			return GetPartIndex(handle, KIND_ACCESSORY, index);
		}

		public static int CabinetGetBodyTexture(IntPtr handle, int index, byte[] texture_table, int texture_table_size, byte[] part_config, int part_config_size)
		{
			return GetPartTexture(handle, KIND_BODY, index, texture_table, texture_table_size, part_config, part_config_size);
		}

		public static int CabinetGetHairTexture(IntPtr handle, int index, byte[] texture_table, int texture_table_size, byte[] part_config, int part_config_size)
		{
			return GetPartTexture(handle, KIND_HAIR, index, texture_table, texture_table_size, part_config, part_config_size);
		}

		public static int CabinetGetFaceTexture(IntPtr handle, int index, byte[] texture_table, int texture_table_size, byte[] part_config, int part_config_size)
		{
			return GetPartTexture(handle, KIND_FACE, index, texture_table, texture_table_size, part_config, part_config_size);
		}

		public static int CabinetGetAccessoryTexture(IntPtr handle, int index, byte[] texture_table, int texture_table_size, byte[] part_config, int part_config_size)
		{
			return GetPartTexture(handle, KIND_ACCESSORY, index, texture_table, texture_table_size, part_config, part_config_size);
		}

		// The stand-in files carry no thumbnails: the size is 0 and nothing is written.
		public static int CabinetGetBodyThumbnailSize(IntPtr handle, int index)
		{
			return 0;
		}

		public static int CabinetGetHairThumbnailSize(IntPtr handle, int index)
		{
			return 0;
		}

		public static int CabinetGetFaceThumbnailSize(IntPtr handle, int index)
		{
			return 0;
		}

		public static int CabinetGetAccessoryThumbnailSize(IntPtr handle, int index)
		{
			return 0;
		}

		public static int CabinetGetBodyThumbnail(IntPtr handle, int index, byte[] buffer, int size)
		{
			return 0;
		}

		public static int CabinetGetHairThumbnail(IntPtr handle, int index, byte[] buffer, int size)
		{
			return 0;
		}

		public static int CabinetGetFaceThumbnail(IntPtr handle, int index, byte[] buffer, int size)
		{
			return 0;
		}

		public static int CabinetGetAccessoryThumbnail(IntPtr handle, int index, byte[] buffer, int size)
		{
			return 0;
		}

		//
		// Player
		//

		// One player at a time, holding one character: the character arguments below are not used.
		// The owner window is not needed either, as DrawHwnd is given the window to draw into.
		public static void CreatePlayer(IntPtr owner)
		{
			player = new Player();
		}

		public static void ReleasePlayer()
		{
			player = null;
		}

		public static void PlayerLoadCabinet(IntPtr handle, byte[] info, byte[] data, int screen_w, int screen_h, bool is_merge)
		{
			if (player == null)
			{
				return;
			}
			player.cabinet = GetCabinet(handle);
			player.is_merge = is_merge;
			player.pictures = ReadPictures(info, data);
			player.load_size = new Size(screen_w, screen_h);
		}

		public static void PlayerLoadPreview(byte[] info, byte[] data, int screen_w, int screen_h)
		{
			if (player == null)
			{
				return;
			}
			player.cabinet = null;
			player.is_merge = false;
			player.pictures = ReadPictures(info, data);
			player.load_size = new Size(screen_w, screen_h);
		}

		/// <summary>
		/// Plays frames top_frame up to (not including) end_frame in a loop at 30 fps. Setting the
		/// range that already loops leaves the clock running.
		/// </summary>
		public static void SetPlayControlModeLoop(int character, int top_frame, int end_frame)
		{
			if (player == null)
			{
				return;
			}
			if (player.is_loop && player.frame_top == top_frame && player.frame_end == end_frame)
			{
				return;
			}
			player.is_loop = true;
			player.frame_top = top_frame;
			player.frame_end = end_frame;
			player.clock.Restart();
		}

		/// <summary>
		/// Stops the clock and holds top_frame.
		/// </summary>
		public static void SetPlayControlModeSkip(int character, int top_frame, int end_frame)
		{
			if (player == null)
			{
				return;
			}
			player.is_loop = false;
			player.frame_top = top_frame;
			player.frame_end = end_frame;
			player.clock.Reset();
		}

		public static void SetPlayControlMotionBlend(int frames)
		{
			if (player != null)
			{
				player.motion_blend = frames;
			}
		}

		public static int PlayerGetCurrentFrame(int character)
		{
			if (player == null)
			{
				return 0;
			}
			int length = player.frame_end - player.frame_top;
			if (!player.is_loop || length <= 0)
			{
				return player.frame_top;
			}
			long frames = player.clock.ElapsedMilliseconds * FRAMES_PER_SECOND / 1000;
			return player.frame_top + (int)(frames % length);
		}

		/// <summary>
		/// Shows the part with the given number (see Cabinet*Index). The texture table and part
		/// config are the buffers filled by Cabinet*Texture; a negative table size shows nothing.
		/// The refresh flag is not needed here, as every draw shows the whole state.
		/// </summary>
		public static void SetPlayControlChangePartsOn(int character, int index, byte[] texture_table, int texture_table_size, byte[] part_config, bool refresh)
		{
			if (player == null || index < 0 || texture_table == null || texture_table_size < 0 || texture_table_size > texture_table.Length)
			{
				return;
			}
			string name = ShiftJis().GetString(texture_table, 0, texture_table_size);
			player.shown_parts[index] = ReadCString(part_config, 0, (part_config == null) ? 0 : part_config.Length) + " " + name;
		}

		public static void SetPlayControlChangePartsOff(int character, int index, bool refresh)
		{
			if (player != null)
			{
				player.shown_parts.Remove(index);
			}
		}

		// The key argument is not used by this stand-in; every caller passes 0.
		public static void PlayerSetRotX(int character, int track, int key, float value)
		{
			if (player != null)
			{
				GetTrack(track).rot_x = value;
			}
		}

		public static void PlayerSetRotY(int character, int track, int key, float value)
		{
			if (player != null)
			{
				GetTrack(track).rot_y = value;
			}
		}

		public static void PlayerSetPosY(int character, int track, int key, float value)
		{
			if (player != null)
			{
				GetTrack(track).pos_y = value;
			}
		}

		public static void PlayerSetPosZ(int character, int track, int key, float value)
		{
			if (player != null)
			{
				GetTrack(track).pos_z = value;
			}
		}

		/// <summary>
		/// Shows collision spheres of the given size on the first count tracks; count 0 hides
		/// them.
		/// </summary>
		public static void PlayerShowCabinetCollision(int character, int[] tracks, int count, int size)
		{
			if (player == null)
			{
				return;
			}
			if (tracks == null || count < 0)
			{
				count = 0;
			}
			count = Math.Min(count, (tracks == null) ? 0 : tracks.Length);
			player.collision_tracks = new int[count];
			Array.Copy(tracks, player.collision_tracks, count);
			player.collision_size = size;
		}

		// mode: 0 is 384x512, 1 is 320x480, -1 (or any other) the size given when loading.
		public static void SetScreenMode(int mode)
		{
			if (player != null)
			{
				player.screen_mode = mode;
			}
		}

		public static void SetPictureControl(int layer, int picture, int alpha, bool is_shown)
		{
			if (player == null)
			{
				return;
			}
			PictureLayer state = new PictureLayer();
			state.picture = picture;
			state.alpha = alpha;
			state.is_shown = is_shown;
			player.layers[layer] = state;
		}

		/// <summary>
		/// Draws the player state as text into the control of hwnd: the part of the screen at
		/// (src_x, src_y) goes to (dst_x, dst_y) in the control, width x height. Nothing is drawn
		/// when is_draw is false.
		/// </summary>
		public static void DrawHwnd(bool is_draw, IntPtr hwnd, int src_x, int src_y, int dst_x, int dst_y, int width, int height)
		{
			if (is_draw && player != null)
			{
				Draw(hwnd, src_x, src_y, dst_x, dst_y, width, height, BuildLines(true));
			}
		}

		/// <summary>
		/// Like DrawHwnd, for a player without a character (PlayerLoadPreview).
		/// </summary>
		public static void DrawHwndPreview(bool is_draw, IntPtr hwnd, int src_x, int src_y, int dst_x, int dst_y, int width, int height)
		{
			if (is_draw && player != null)
			{
				Draw(hwnd, src_x, src_y, dst_x, dst_y, width, height, BuildLines(false));
			}
		}

		//
		// Export
		//

		/// <summary>
		/// Writes the export container (see the top of this file). Returns 0, or 1 when the file
		/// cannot be written.
		/// </summary>
		public static int NovelExportMxp(string path, byte[] info, byte[] data)
		{
			try
			{
				using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
				{
					byte[] header = Encoding.ASCII.GetBytes("MXSTUB-MXP " + info.Length + " " + data.Length + "\n");
					stream.Write(header, 0, header.Length);
					stream.Write(info, 0, info.Length);
					stream.Write(data, 0, data.Length);
				}
			}
			catch (IOException)
			{
				return 1;
			}
			catch (UnauthorizedAccessException)
			{
				return 1;
			}
			catch (ArgumentException)
			{
				return 1;
			}
			catch (NotSupportedException)
			{
				return 1;
			}
			return 0;
		}

		//
		// Private
		//

		private static Encoding ShiftJis()
		{
			return Encoding.GetEncoding("shift_jis");
		}

		private static Cabinet Parse(byte[] data, int size)
		{
			if (data == null || size < 0 || size > data.Length)
			{
				return null;
			}
			string text = Encoding.UTF8.GetString(data, 0, size).TrimStart('\uFEFF');
			string[] lines = text.Split('\n');
			if (lines[0].TrimEnd('\r') != "MXSTUB")
			{
				return null;
			}
			Cabinet cabinet = new Cabinet();
			for (int i = 1; i < lines.Length; i++)
			{
				string[] words = lines[i].Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#"))
				{
					continue;
				}
				if (!ParseLine(cabinet, words))
				{
					return null;
				}
			}
			return cabinet;
		}

		private static bool ParseLine(Cabinet cabinet, string[] words)
		{
			int kind = Array.IndexOf(kind_names, words[0]);
			if (kind >= 0)
			{
				if (words.Length < 2 || words.Length > 3)
				{
					return false;
				}
				Part part = new Part();
				part.name = words[1];
				if (words.Length == 3)
				{
					if (kind == KIND_ACCESSORY)
					{
						if (words[2] != "show")
						{
							return false;
						}
						part.is_show = true;
					}
					else if (!ParseInt(words[2], out part.order_weight))
					{
						return false;
					}
				}
				cabinet.parts[kind].Add(part);
				return true;
			}
			switch (words[0])
			{
				case "height":
					return words.Length == 2 && ParseInt(words[1], out cabinet.height);
				case "label":
				{
					Label label = new Label();
					if (words.Length != 4 || !ParseInt(words[2], out label.top) || !ParseInt(words[3], out label.end))
					{
						return false;
					}
					label.name = words[1];
					cabinet.own_score.labels.Add(label);
					return true;
				}
				case "facekey":
				{
					FaceKey key = new FaceKey();
					if (words.Length != 3 || !ParseInt(words[2], out key.frame))
					{
						return false;
					}
					key.name = words[1];
					cabinet.own_score.face_keys.Add(key);
					return true;
				}
				case "posekey":
				{
					int frame;
					if (words.Length != 2 || !ParseInt(words[1], out frame))
					{
						return false;
					}
					cabinet.own_score.pose_keys.Add(frame);
					return true;
				}
				case "position":
					return ParseVector(words, cabinet.position);
				case "rotation":
					return ParseVector(words, cabinet.rotation);
				case "scaling":
					return ParseVector(words, cabinet.scaling);
				case "bones":
					cabinet.is_standard_bone = (words.Length == 2 && words[1] == "standard");
					return words.Length == 2;
				case "texture_pixels":
					return words.Length == 2 && ParseInt(words[1], out cabinet.texture_pixels);
			}
			return true;
		}

		private static bool ParseInt(string word, out int value)
		{
			return int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		private static bool ParseVector(string[] words, float[] vector)
		{
			if (words.Length != 4)
			{
				return false;
			}
			for (int i = 0; i < 3; i++)
			{
				if (!float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out vector[i]))
				{
					return false;
				}
			}
			return true;
		}

		private static Cabinet GetCabinet(IntPtr handle)
		{
			Cabinet cabinet;
			cabinets.TryGetValue(handle.ToInt32(), out cabinet);
			return cabinet;
		}

		private static Label GetLabel(IntPtr handle, int index)
		{
			Cabinet cabinet = GetCabinet(handle);
			if (cabinet == null || index < 0 || index >= cabinet.own_score.labels.Count)
			{
				return null;
			}
			return cabinet.own_score.labels[index];
		}

		private static FaceKey GetFaceKey(IntPtr handle, int index)
		{
			Cabinet cabinet = GetCabinet(handle);
			if (cabinet == null || index < 0 || index >= cabinet.own_score.face_keys.Count)
			{
				return null;
			}
			return cabinet.own_score.face_keys[index];
		}

		private static float GetAxis(float[] vector, int axis)
		{
			return (axis >= 0 && axis < vector.Length) ? vector[axis] : 0;
		}

		private static Part GetPart(IntPtr handle, int kind, int index)
		{
			Cabinet cabinet = GetCabinet(handle);
			if (cabinet == null || index < 0 || index >= cabinet.parts[kind].Count)
			{
				return null;
			}
			return cabinet.parts[kind][index];
		}

		private static int GetPartCount(IntPtr handle, int kind)
		{
			Cabinet cabinet = GetCabinet(handle);
			return (cabinet == null) ? 0 : cabinet.parts[kind].Count;
		}

		private static byte[] GetPartName(IntPtr handle, int kind, int index)
		{
			Part part = GetPart(handle, kind, index);
			return (part == null) ? new byte[0] : ShiftJis().GetBytes(part.name);
		}

		// -1 for a part that does not exist.
		private static int GetPartOrderWeight(IntPtr handle, int kind, int index)
		{
			Part part = GetPart(handle, kind, index);
			return (part == null) ? -1 : part.order_weight;
		}

		// The part's number among all parts: bodies, then hairs, faces and accessories. -1 for a
		// part that does not exist.
		private static int GetPartIndex(IntPtr handle, int kind, int index)
		{
			if (GetPart(handle, kind, index) == null)
			{
				return -1;
			}
			Cabinet cabinet = GetCabinet(handle);
			int number = index;
			for (int i = 0; i < kind; i++)
			{
				number += cabinet.parts[i].Count;
			}
			return number;
		}

		// Returns the texture table size, or -1 for a part that does not exist or buffers too small.
		private static int GetPartTexture(IntPtr handle, int kind, int index, byte[] texture_table, int texture_table_size, byte[] part_config, int part_config_size)
		{
			Part part = GetPart(handle, kind, index);
			if (part == null || texture_table == null || part_config == null)
			{
				return -1;
			}
			byte[] name = ShiftJis().GetBytes(part.name);
			byte[] config = Encoding.ASCII.GetBytes(kind_names[kind] + "\0");
			if (name.Length > Math.Min(texture_table_size, texture_table.Length) || config.Length > Math.Min(part_config_size, part_config.Length))
			{
				return -1;
			}
			Array.Copy(name, texture_table, name.Length);
			Array.Copy(config, part_config, config.Length);
			return name.Length;
		}

		// Shift_JIS text from offset up to the first NUL or length bytes.
		private static string ReadCString(byte[] data, int offset, int length)
		{
			int end = offset;
			while (end < offset + length && data[end] != 0)
			{
				end++;
			}
			return ShiftJis().GetString(data, offset, end - offset);
		}

		private static List<PictureInfo> ReadPictures(byte[] info, byte[] data)
		{
			List<PictureInfo> pictures = new List<PictureInfo>();
			if (info == null || data == null || info.Length < PREVIEW_HEADER_SIZE)
			{
				return pictures;
			}
			int screen_count = BitConverter.ToInt32(info, 0);
			int picture_count = BitConverter.ToInt32(info, 4);
			for (int i = 0; i < picture_count && screen_count >= 0; i++)
			{
				int record = PREVIEW_HEADER_SIZE + (screen_count + i) * PREVIEW_RECORD_SIZE;
				if (record + PREVIEW_RECORD_SIZE > info.Length)
				{
					break;
				}
				int name_offset = BitConverter.ToInt32(info, record + 16);
				int name_length = BitConverter.ToInt32(info, record + 20);
				PictureInfo picture = new PictureInfo();
				picture.name = "";
				if (name_offset >= 0 && name_length >= 0 && name_offset + name_length <= data.Length)
				{
					picture.name = ReadCString(data, name_offset, name_length);
				}
				picture.width = BitConverter.ToInt32(info, record + 24);
				picture.height = BitConverter.ToInt32(info, record + 28);
				pictures.Add(picture);
			}
			return pictures;
		}

		private static TrackState GetTrack(int track)
		{
			TrackState state;
			if (!player.tracks.TryGetValue(track, out state))
			{
				state = new TrackState();
				player.tracks[track] = state;
			}
			return state;
		}

		private static Size GetScreenSize()
		{
			if (player.screen_mode >= 0 && player.screen_mode < screen_mode_sizes.Length)
			{
				return screen_mode_sizes[player.screen_mode];
			}
			return player.load_size;
		}

		private static List<string> BuildLines(bool with_character)
		{
			List<string> lines = new List<string>();
			Size screen = GetScreenSize();
			lines.Add(string.Format("screen {0}x{1} (mode {2})", screen.Width, screen.Height, player.screen_mode));

			if (!with_character || player.cabinet == null)
			{
				lines.Add("character: none");
			}
			else
			{
				int frame = PlayerGetCurrentFrame(0);
				string mode = player.is_loop ? "loop" : "skip";
				lines.Add(string.Format("frame {0} ({1} {2}-{3}) label {4}", frame, mode, player.frame_top, player.frame_end, FindLabelName(frame)));
				lines.Add("motion blend " + player.motion_blend);
				if (player.shown_parts.Count == 0)
				{
					lines.Add("parts: none");
				}
				foreach (KeyValuePair<int, string> part in player.shown_parts)
				{
					lines.Add(string.Format("part {0}: {1}", part.Key, part.Value));
				}
			}

			foreach (KeyValuePair<int, TrackState> track in player.tracks)
			{
				TrackState state = track.Value;
				lines.Add(string.Format(CultureInfo.InvariantCulture, "track {0}: rot x {1:0.##} y {2:0.##}, pos y {3:0.##} z {4:0.##}", track.Key, state.rot_x, state.rot_y, state.pos_y, state.pos_z));
			}

			foreach (KeyValuePair<int, PictureLayer> layer in player.layers)
			{
				PictureLayer state = layer.Value;
				if (!state.is_shown)
				{
					lines.Add(string.Format("layer {0}: hidden", layer.Key));
					continue;
				}
				string picture = "";
				if (state.picture >= 0 && state.picture < player.pictures.Count)
				{
					PictureInfo info = player.pictures[state.picture];
					picture = string.Format(" {0} {1}x{2}", info.name, info.width, info.height);
				}
				lines.Add(string.Format("layer {0}: picture {1}{2} alpha {3}", layer.Key, state.picture, picture, state.alpha));
			}

			if (player.collision_tracks.Length == 0)
			{
				lines.Add("collision: none");
			}
			else
			{
				lines.Add(string.Format("collision: tracks {0} size {1}", string.Join(",", player.collision_tracks), player.collision_size));
			}
			return lines;
		}

		// The label of the loaded score that holds the frame, or "-" when there is none or no
		// motion is merged.
		private static string FindLabelName(int frame)
		{
			if (!player.is_merge)
			{
				return "-";
			}
			foreach (Label label in player.cabinet.GetScore().labels)
			{
				if (frame == label.top || (frame > label.top && frame < label.end))
				{
					return label.name;
				}
			}
			return "-";
		}

		private static void Draw(IntPtr hwnd, int src_x, int src_y, int dst_x, int dst_y, int width, int height, List<string> lines)
		{
			Control control = Control.FromHandle(hwnd);
			if (control == null)
			{
				return;
			}
			Size screen = GetScreenSize();
			using (Graphics graphics = control.CreateGraphics())
			{
				graphics.Clear(control.BackColor);
				graphics.SetClip(new Rectangle(dst_x, dst_y, width, height));
				graphics.Clear(Color.White);
				graphics.DrawRectangle(Pens.Gray, dst_x - src_x, dst_y - src_y, screen.Width - 1, screen.Height - 1);
				float y = dst_y + 4;
				int text_width = Math.Max(1, width - 8);
				foreach (string line in lines)
				{
					RectangleF area = new RectangleF(dst_x + 4, y, text_width, height);
					graphics.DrawString(line, control.Font, Brushes.Black, area);
					y += graphics.MeasureString(line, control.Font, text_width).Height;
				}
			}
		}
	}
}
