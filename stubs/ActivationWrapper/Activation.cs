// Stand-in for the maker's licence activation library (ActivationWrapper.Activation).
// It holds no licence logic and always refuses: every call returns ACTIVATION_RESULT_FAILED
// and leaves both states unregistered, so the program's licence check stays in force.
namespace ActivationWrapper
{
	public static class Activation
	{
		public const int ACTIVATION_RESULT_OK = 0;
		public const int ACTIVATION_RESULT_FAILED = 1;
		public const int ACTIVATION_REGSTAT_REGISTERED = 1;
		public const int ACTIVATION_APPSTAT_REGISTERED = 1;
		private const int UNREGISTERED = 0;

		public static int Start(byte[] serial, byte[] caption, ref int reg_status, ref int app_status)
		{
			return Refuse(ref reg_status, ref app_status);
		}
		public static int Regist(byte[] serial, byte[] caption, ref int reg_status, ref int app_status)
		{
			return Refuse(ref reg_status, ref app_status);
		}
		public static int Verify(byte[] serial, byte[] caption, ref int reg_status, ref int app_status)
		{
			return Refuse(ref reg_status, ref app_status);
		}
		public static int Finish(byte[] serial, byte[] caption, ref int reg_status, ref int app_status)
		{
			return Refuse(ref reg_status, ref app_status);
		}

		private static int Refuse(ref int reg_status, ref int app_status)
		{
			reg_status = UNREGISTERED;
			app_status = UNREGISTERED;
			return ACTIVATION_RESULT_FAILED;
		}
	}
}
