// Stand-in for the Tapjoy SDK (TapjoyUnity): Connect connects at once and says so; it never fails.
using System;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;

		public static bool IsConnected { get; private set; }

		public static void Connect()
		{
			IsConnected = true;
			if (OnConnectSuccess != null) OnConnectSuccess();
		}
	}
}
