// Stands in for the Java side of the Android app that hosts the Unity player: the classes that
// the scripts reach through AndroidJavaObject and AndroidJavaClass.
using System;

namespace de.welvalia.smoothiesice.model
{
	public class Constants
	{
		/// <summary>Set by the host's "screen" command.</summary>
		public static float statusBarHeight;

		public static float getStatusBarHeight() => statusBarHeight;
	}
}

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static Activity currentActivity = new Activity();
	}

	public class Activity
	{
		public void presentSmoothieAfterDrink(Activity activity, int smoothieID) => Console.WriteLine("presentSmoothieAfterDrink " + smoothieID);
	}
}
