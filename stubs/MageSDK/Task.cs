// Stand-in for the Dortario task helpers (Dortario.Utils.Task/TimerTask): a coroutine run on the
// SDK's hidden driver behaviour, with a Finished event that tells whether Stop ended it.
using System.Collections;
using UnityEngine;

namespace Dortario.Utils
{
	public class Task
	{
		public delegate void FinishedHandler(bool manual);

		public event FinishedHandler Finished;

		private readonly IEnumerator m_Routine;
		private bool m_Stopped;
		private SdkDriver m_Driver;
		private Coroutine m_Coroutine;

		public bool Running { get; private set; }

		public Task(IEnumerator routine, bool autoStart = true)
		{
			m_Routine = routine;
			if (autoStart) Start();
		}

		public void Start()
		{
			if (Running) return;
			Running = true;
			m_Stopped = false;
			m_Driver = SdkDriver.Get();
			m_Coroutine = m_Driver.StartCoroutine(Wrap());
		}

		/// <summary>Ends the task at once; Finished is raised with manual = true.</summary>
		public void Stop()
		{
			if (!Running) return;
			m_Stopped = true;
			Running = false;
			if (m_Driver != null && m_Coroutine != null) m_Driver.StopCoroutine(m_Coroutine);
			FinishedHandler handler = Finished;
			if (handler != null) handler(true);
		}

		private IEnumerator Wrap()
		{
			// One frame first, so a Finished handler added after the constructor is always raised.
			yield return null;
			while (!m_Stopped)
			{
				if (!m_Routine.MoveNext()) break;
				yield return m_Routine.Current;
			}
			if (m_Stopped) yield break;
			Running = false;
			FinishedHandler handler = Finished;
			if (handler != null) handler(false);
		}
	}

	public class TimerTask : Task
	{
		public TimerTask(float seconds, bool autoStart = true) : base(Wait(seconds), autoStart) { }

		private static IEnumerator Wait(float seconds)
		{
			yield return new WaitForSeconds(seconds);
		}
	}

	/// <summary>The hidden behaviour that runs the SDK's coroutines and its network queue each frame.</summary>
	internal class SdkDriver : MonoBehaviour
	{
		private static SdkDriver s_Driver;

		internal event System.Action Tick;

		/// <summary>The live driver; a new one after PlayerLoop.Reset destroyed the old.</summary>
		internal static SdkDriver Get()
		{
			if (s_Driver == null)
			{
				GameObject go = new GameObject("[MageSDK]");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				s_Driver = go.AddComponent<SdkDriver>();
			}
			return s_Driver;
		}

		internal static bool IsCurrent(SdkDriver driver) { return driver != null && driver == s_Driver; }

		void Update()
		{
			System.Action tick = Tick;
			if (tick != null) tick();
		}
	}
}
