/*
 * Each frame writes the Mono used size and heap size in whole megabytes, plus used as a percentage
 * of the heap, to the Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle.Dbg
{
	public class MonoMemoryViewer : MonoBehaviour
	{
		private static readonly string TextTitle = "Mono:";
		private Text m_Text;

		private void Awake()
		{
			m_Text = GetComponent<Text>();
		}

		private void Update()
		{
			uint mb       = 1024 * 1024;    // 1mb
			uint useSize = Profiler.GetMonoUsedSize();
			uint heapSize = Profiler.GetMonoHeapSize();
			// Integer division truncates, so 1.9 MB shows as 1, while the percentage is computed
			// in double.
			string memory = string.Format( "{0}/{1} mb({2:f1}%)\n", (useSize / mb), (heapSize / mb), (100.0 * useSize / heapSize) );
			m_Text.text = TextTitle + memory;
		}
	}
}
