// Stand-in for UnityEngine.Assertions.Assert (Unity engine): a failed check is logged as an assert, as
// in a development build.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsTrue(bool condition) { IsTrue(condition, null); }

		public static void IsTrue(bool condition, string message) { if (!condition) Debug.LogError("Assertion failed. " + message); }
	}
}
