// Stand-in for UnityEngine.Input, Touch and KeyCode (Unity engine): a device with no touches, keys or
// mouse presses; the mouse rests at the origin.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Alpha3 = 51,
		B = 98,
		E = 101,
		I = 105,
		R = 114,
		W = 119,
		F3 = 284,
		LeftShift = 304
	}

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;

		public static bool simulateMouseWithTouches { get; set; } = true;

		public static int touchCount { get { return 0; } }

		public static Touch[] touches { get { return new Touch[0]; } }

		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool anyKey { get { return false; } }

		public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }

		public static bool GetKey(KeyCode key) { return false; }

		public static bool GetKeyDown(KeyCode key) { return false; }

		public static bool GetMouseButton(int button) { return false; }

		public static bool GetMouseButtonDown(int button) { return false; }

		public static bool GetMouseButtonUp(int button) { return false; }
	}
}
