// Stand-in for Unity's time, input, application, XR device and analytics services
// (UnityEngine.Time, Input, KeyCode, Application, RuntimePlatform, UnityEngine.XR.XRDevice,
// UnityEngine.Analytics): the host presses the trigger and holds keys; analytics events are printed.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => Engine.DeltaTime;
    }

    public enum KeyCode { None, UpArrow, DownArrow }

    public static class Input
    {
        static bool clickPending, clickNow;
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        /// <summary>The host pulls the trigger: the next frame sees the button go down.</summary>
        public static void Click() => clickPending = true;
        public static void Hold(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }

        public static bool GetMouseButtonDown(int button) => button == 0 && clickNow;
        public static bool GetKey(KeyCode key) => held.Contains(key);

        internal static void BeginFrame() { clickNow = clickPending; clickPending = false; OVRInput.BeginFrame(); }
        internal static void EndFrame() { clickNow = false; OVRInput.EndFrame(); }
        internal static void Reset() { clickPending = clickNow = false; held.Clear(); OVRInput.EndFrame(); }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int loadedLevel { get; internal set; }
        // Ends the scene at the end of this frame and builds level n again.
        public static void LoadLevel(int index) => Engine.RequestLevel(index);
    }
}

namespace UnityEngine.XR
{
    public static class XRDevice
    {
        /// <summary>"" (no headset) unless the host sets it.</summary>
        public static string model = "";
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Engine.Print($"analytics {customEventName} {Describe(eventData)}");

        internal static string Describe(IDictionary<string, object> data) =>
            data == null ? "{}" : "{" + string.Join(", ", data.Select(p => $"{p.Key}: {p.Value}")) + "}";
    }

    public static class AnalyticsEvent
    {
        public static void CutsceneStart(string name, IDictionary<string, object> eventData) =>
            Engine.Print($"analytics cutscene_start {{cutscene_name: {name}}} {Analytics.Describe(eventData)}");
    }
}
