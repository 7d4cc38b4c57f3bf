// Stand-in for UnityEngine.Input (Unity engine): a device with no touches, keys or mouse presses.
namespace UnityEngine
{
	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
	}
}
