// Stand-in for the maker's model/package converter (MXCCWrapper.MXCC). ConvertCcrToMxo copies a
// stand-in model file (plain text whose first line is MXSTUB) to the destination and writes nothing for
// any other file. ConvertMxpToMxr writes a container: one text line naming the target format and the
// configuration flags, followed by the source file's bytes unchanged.
using System;
using System.IO;
using System.Text;

namespace MXCCWrapper
{
	public static class MXCC
	{
		public const int OPTION_CCR_EXPORT_METACAST = 0x0001;
		public const int OPTION_CCR_CREATE_BONETRACK = 0x0002;
		public const int OPTION_CCR_CREATE_GHOSTTRACK = 0x0004;
		public const int OPTION_CCR_JPEGTOBMP = 0x0008;

		public const int OPTION_MXP_FORMAT_PC_RUNTIME = 0x0001;
		public const int OPTION_MXP_FORMAT_IPHONE_BPP32 = 0x0002;
		public const int OPTION_MXP_FORMAT_ANDROID_BPP32 = 0x0004;
		public const int OPTION_MXP_CONFIG_DRM = 0x0100;
		public const int OPTION_MXP_CONFIG_PELNOTEC = 0x0200;

		private const int RESULT_OK = 0;
		private const int RESULT_FAILED = 1;

		private const string MODEL_FIRST_LINE = "MXSTUB";
		private const string CONTAINER_FIRST_WORD = "MXRSTUB";

		/// <summary>Copies src to dst when src is a stand-in model; dst is left unwritten otherwise.</summary>
		public static int ConvertCcrToMxo(string src, string dst, int options)
		{
			try {
				string first_line;
				using (StreamReader reader = new StreamReader(src)) {
					first_line = reader.ReadLine();
				}
				if (first_line == null || first_line.Trim() != MODEL_FIRST_LINE) {
					return RESULT_FAILED;
				}
				File.Copy(src, dst, true);
				return RESULT_OK;
			} catch (Exception) {
				return RESULT_FAILED;
			}
		}

		/// <summary>
		/// Writes dst as "MXRSTUB format=FORMAT config=CONFIG\n" followed by src's bytes, where FORMAT is
		/// pc-runtime, iphone-bpp32 or android-bpp32 and CONFIG is drm, maker, both joined by '+',
		/// or none. Fails with no file written when the options name no format or more than one.
		/// </summary>
		public static int ConvertMxpToMxr(string src, string dst, int options)
		{
			string format;
			switch (options & (OPTION_MXP_FORMAT_PC_RUNTIME | OPTION_MXP_FORMAT_IPHONE_BPP32 | OPTION_MXP_FORMAT_ANDROID_BPP32)) {
				case OPTION_MXP_FORMAT_PC_RUNTIME:
					format = "pc-runtime";
					break;
				case OPTION_MXP_FORMAT_IPHONE_BPP32:
					format = "iphone-bpp32";
					break;
				case OPTION_MXP_FORMAT_ANDROID_BPP32:
					format = "android-bpp32";
					break;
				default:
					return RESULT_FAILED;
			}
			string config = "";
			if ((options & OPTION_MXP_CONFIG_DRM) != 0) {
				config = "drm";
			}
			if ((options & OPTION_MXP_CONFIG_PELNOTEC) != 0) {
				config += (config.Length > 0 ? "+" : "") + "maker";
			}
			if (config.Length == 0) {
				config = "none";
			}

			try {
				byte[] body = File.ReadAllBytes(src);
				byte[] head = Encoding.ASCII.GetBytes(CONTAINER_FIRST_WORD + " format=" + format + " config=" + config + "\n");
				using (FileStream stream = new FileStream(dst, FileMode.Create, FileAccess.Write)) {
					stream.Write(head, 0, head.Length);
					stream.Write(body, 0, body.Length);
				}
				return RESULT_OK;
			} catch (Exception) {
				return RESULT_FAILED;
			}
		}
	}
}
