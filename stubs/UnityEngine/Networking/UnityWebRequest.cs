// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): a request that never reaches a
// network; sending it finishes at once with an error.
namespace UnityEngine.Networking
{
	public class UnityWebRequest : System.IDisposable
	{
		public UnityWebRequest(string url) { this.url = url; }

		public string url { get; set; }

		public void Dispose() { }
	}
}
