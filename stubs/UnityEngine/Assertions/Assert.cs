// Stand-in for UnityEngine.Assertions (Unity engine): scripts import the namespace but call none of
// Assert's checks, so the class stands empty.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
