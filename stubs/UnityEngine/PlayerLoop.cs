// Stand-in for the Unity player's frame loop (Unity engine). The host and the tests drive it:
// each Frame() advances Time by a fixed step, calls Start, Update and LateUpdate on the active
// behaviours, advances coroutines, then carries out pending destroys and scene loads. Exceptions
// thrown by scripts are logged and the loop goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			Time.Advance();
			foreach (MonoBehaviour mb in ActiveBehaviours().OrderBy(ExecutionOrder))
			{
				if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
				mb.m_Started = true;
				object r = Invoke(mb, "Start", null);
				if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r);
			}
			// Frame sends only Update and LateUpdate; it never sends FixedUpdate, which Unity
			// calls on its fixed physics step.
			CallAll("Update");
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.Waiting is WaitForEndOfFrame) continue;
				Tick(c);
			}
			CallAll("LateUpdate");
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.Waiting is WaitForEndOfFrame) { c.Waiting = null; Step(c); }
			}
			foreach (KeyValuePair<Object, float> d in s_PendingDestroy.ToArray())
			{
				if (d.Value > Time.time) continue;
				s_PendingDestroy.Remove(d);
				d.Key.DestroyNow();
			}
			SceneManager.LoadPending();
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		/// <summary>Destroys every object and sets time and the scene back to the start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_Live.ToArray())
			{
				if (go.transform.parent == null) go.DestroyNow();
			}
			GameObject.s_Live.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			Time.ResetClock();
			SceneManager.ResetScenes();
		}

		private static IEnumerable<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.s_Live.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed && mb.enabled) list.Add(mb);
				}
			}
			return list;
		}

		private static int ExecutionOrder(MonoBehaviour mb)
		{
			// Only the DefaultExecutionOrder attribute sets the order here; Unity also applies the
			// project's Script Execution Order settings.
			DefaultExecutionOrder a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(mb.GetType(), typeof(DefaultExecutionOrder));
			return a == null ? 0 : a.order;
		}

		private static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours().OrderBy(ExecutionOrder))
			{
				if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) Invoke(mb, message, null);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !c.gameObject.activeInHierarchy) return;
			Wake(mb);
		}

		private static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Invoke(mb, "Awake", null);
			}
			if (mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable", null);
		}

		internal static void Awaken(GameObject root)
		{
			if (root.activeInHierarchy) ActivationChanged(root, true);
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				if (active)
				{
					Wake(mb);
				}
				else
				{
					mb.StopAllCoroutines();
					if (mb.m_Awoken && mb.enabled) Invoke(mb, "OnDisable", null);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
		{
			if (enabled) Wake(mb);
			else if (mb.m_Awoken) Invoke(mb, "OnDisable", null);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		/// <summary>Calls a message method by name, as Unity does; a missing method is no error.</summary>
		internal static object Invoke(MonoBehaviour mb, string methodName, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), methodName);
			if (m == null) return null;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				return m.Invoke(mb, ps.Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException, mb);
				return null;
			}
		}

		private static MethodInfo FindMethod(Type type, string methodName)
		{
			string key = type.FullName + "::" + methodName;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == methodName && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters);
				if (found != null) break;
			}
			s_Methods[key] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			if (owner != null && !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.Finished = true;
				return c;
			}
			if (owner != null) owner.m_Coroutines.Add(c);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		private static void Tick(Coroutine c)
		{
			if (c.Finished) { s_Coroutines.Remove(c); return; }
			if (c.Owner != null && (c.Owner.m_Destroyed || !c.Owner.gameObject.activeInHierarchy)) { c.Stop(); s_Coroutines.Remove(c); return; }
			object w = c.Waiting;
			if (c.StepFrame == Time.frameCount) return;
			if (w is WaitForSeconds && Time.time < c.WaitUntilTime) return;
			if (w is Coroutine && !((Coroutine)w).Finished) return;
			if (w is AsyncOperation && !((AsyncOperation)w).isDone) return;
			c.Waiting = null;
			Step(c);
		}

		private static void Step(Coroutine c)
		{
			c.StepFrame = Time.frameCount;
			while (!c.Finished)
			{
				IEnumerator top = c.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, c.Owner);
					Finish(c);
					return;
				}
				if (!moved)
				{
					c.Stack.Pop();
					if (c.Stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction && !((CustomYieldInstruction)y).keepWaiting))
				{
					c.Stack.Push((IEnumerator)y);
					continue;
				}
				if (y is CustomYieldInstruction) continue;
				if (y is WaitForSeconds) c.WaitUntilTime = Time.time + ((WaitForSeconds)y).m_Seconds;
				if (y is Coroutine && ((Coroutine)y).Finished) continue;
				if (y is AsyncOperation && ((AsyncOperation)y).isDone) continue;
				c.Waiting = y;
				return;
			}
		}

		private static void Finish(Coroutine c)
		{
			c.Stop();
			s_Coroutines.Remove(c);
		}
	}
}
