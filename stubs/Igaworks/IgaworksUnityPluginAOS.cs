// Stands in for the IGAWorks Adbrix analytics plug-in for Android (IgaworksUnityPluginAOS).
// Nothing is sent: each call logs one line.
public static class IgaworksUnityPluginAOS
{
	public static void InitPlugin()
	{
		Log("InitPlugin");
	}

	private static void Log(string line)
	{
		UnityEngine.Debug.Log("Adbrix: " + line);
	}

	public static class Common
	{
		public static void startApplication()
		{
			Log("startApplication");
		}

		public static void startSession()
		{
			Log("startSession");
		}

		public static void endSession()
		{
			Log("endSession");
		}
	}

	public static class Adbrix
	{
		public static void firstTimeExperience(string name)
		{
			Log("firstTimeExperience " + name);
		}

		public static void retention(string name)
		{
			Log("retention " + name);
		}

		public static void retention(string name, string param)
		{
			Log("retention " + name + " " + param);
		}

		public static void buy(string name)
		{
			Log("buy " + name);
		}
	}
}
