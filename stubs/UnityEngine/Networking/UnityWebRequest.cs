// Stand-in for UnityEngine.Networking (Unity engine): scripts import the namespace but use nothing of
// it, so UnityWebRequest stands empty.
namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
	}
}
