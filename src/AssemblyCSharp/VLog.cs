using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// Writes debug text to Android logcat under the tag "SybeRo". It needs the Android Java
	/// bridge to run.
	/// </summary>
	public class VLog
	{
		public VLog ()
		{
		}

		public static void d(params object[] LogMessage)
		{
			string str = string.Empty;
			foreach (object obj in LogMessage) {
				// Each argument is followed by "=>", so d("a", 1) logs "a=>1=>".
				str += obj;
				str += "=>";
			}

			using (AndroidJavaClass logCatClass = new AndroidJavaClass("android.util.Log")) {
				logCatClass.CallStatic<int>("d", new object[]{"SybeRo", str});
			}
		}
	}
}
