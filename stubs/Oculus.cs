// Stand-in for the Oculus SDK's OVRInput and OVRGrabbable: the host presses a controller button
// for one frame; OVRGrabbable is a plain component.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum Button { None, Any, PrimaryIndexTrigger, SecondaryIndexTrigger }
    public enum Controller { None, Active }

    static readonly HashSet<Button> pending = new HashSet<Button>(), now = new HashSet<Button>();

    /// <summary>The host presses a button: the next frame sees it go down.</summary>
    public static void Press(Button button) => pending.Add(button);

    public static bool GetDown(Button button) => button == Button.Any ? now.Count > 0 : now.Contains(button);
    public static bool GetDown(Button button, Controller controller) => GetDown(button);

    internal static void BeginFrame() { now.UnionWith(pending); pending.Clear(); }
    internal static void EndFrame() => now.Clear();
}

public class OVRGrabbable : MonoBehaviour { }
