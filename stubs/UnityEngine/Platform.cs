// Stand-in for Unity's device facts (Unity engine): Screen (a fixed 1920x1080 landscape display),
// SystemInfo, SystemLanguage, SleepTimeout, Profiler and the Android bridge (AndroidJavaObject,
// AndroidJavaClass, AndroidJavaProxy), which reaches no Java: calls do nothing and return defaults.
using System;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Japanese = 22,
		Spanish = 34
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
		public static float dpi { get { return 440f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceModel { get { return "Stand-in"; } }
	}

	public static class Profiler
	{
		/// <summary>
		/// All four report the same managed GC total, so heap, used, allocated and reserved sizes
		/// are equal here, unlike Unity, where each measures its own pool.
		/// </summary>
		public static uint GetMonoHeapSize() { return (uint)GC.GetTotalMemory(false); }
		public static uint GetMonoUsedSize() { return (uint)GC.GetTotalMemory(false); }
		public static uint GetTotalAllocatedMemory() { return (uint)GC.GetTotalMemory(false); }
		public static uint GetTotalReservedMemory() { return (uint)GC.GetTotalMemory(false); }
	}

	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class AndroidJavaProxy
	{
		public readonly string javaInterface;

		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
	}
}
