// Stand-in for the Unity engine: Time, Input, Touch, KeyCode, Application, RuntimePlatform, Screen, Debug.
using System;

namespace UnityEngine {

public static class Time {
	public static float timeScale = 1;
	public static float deltaTime => Host.step * timeScale;
	public static float time { get; internal set; }
	public static float realtimeSinceStartup { get; internal set; }
}

public struct Touch { public Vector2 position; }

public enum KeyCode {
	None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32
}

// on desktop platforms a touch is the mouse; elsewhere it is a touch (and, as in Unity, also mouse button 0)
public static class Input {
	static bool desktop => Application.platform is RuntimePlatform.OSXEditor or RuntimePlatform.OSXPlayer or RuntimePlatform.OSXWebPlayer
		or RuntimePlatform.WindowsEditor or RuntimePlatform.WindowsPlayer or RuntimePlatform.WindowsWebPlayer;
	internal static Vector3 mouse;
	/// <summary>
	/// Only button 0 can read as held here; Unity also reports buttons 1 and 2.
	/// </summary>
	public static bool GetMouseButton(int button) => button == 0 && Host.finger;
	public static Vector3 mousePosition { get { if (Host.finger) mouse = Host.touch.position; return mouse; } }
	public static int touchCount => Host.finger && !desktop ? 1 : 0;
	public static Touch[] touches => touchCount > 0 ? new[] { Host.touch } : new Touch[0];
	public static bool GetKeyDown(KeyCode k) => Host.keys_now.Contains(k);
}

public enum RuntimePlatform {
	OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7,
	IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
}

public static class Application {
	public static RuntimePlatform platform => Host.platform;
	public static void Quit() { Host.quit = true; }
	/// <summary>
	/// The URL is only recorded, not opened as Unity would open it.
	/// </summary>
	public static void OpenURL(string url) { Host.last_url = url; }
}

public struct Resolution { public int width, height; }
public static class Screen {
	public static int width { get; internal set; } = 800;
	public static int height { get; internal set; } = 480;
	public static Resolution currentResolution => new Resolution { width = width, height = height };
}

public static class Debug {
	public static void Log(object message) { Console.WriteLine(message); }
}
}
