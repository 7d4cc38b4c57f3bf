// Stand-in for Unity's immediate-mode GUI and gizmos (Unity engine): GUI, GUILayout, GUIUtility and
// Gizmos. Nothing is drawn: a window gives back its rect, a button is never pressed, a toggle keeps
// its value, and a scroll view its position.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		/// <summary>
		/// The window function is never called in this stub, unlike Unity, which calls it to lay
		/// out the window's contents.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }

		public static void DragWindow() { }

		public static void Box(Rect position, string text) { }

		public static bool Button(Rect position, string text) { return false; }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return screenRect; }

		public static void Label(string text, params GUILayoutOption[] options) { }

		public static bool Button(string text, params GUILayoutOption[] options) { return false; }

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }

		public static void Space(float pixels) { }

		public static void FlexibleSpace() { }

		public static void BeginHorizontal(params GUILayoutOption[] options) { }

		public static void EndHorizontal() { }

		public static void BeginVertical(params GUILayoutOption[] options) { }

		public static void EndVertical() { }

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }

		public static void EndScrollView() { }
	}

	public class GUIUtility
	{
		/// <summary>
		/// Held only in memory here, unlike Unity, where this reads and writes the system
		/// clipboard.
		/// </summary>
		public static string systemCopyBuffer { get; set; } = string.Empty;
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawWireCube(Vector3 center, Vector3 size) { }

		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
	}
}
