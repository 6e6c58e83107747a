// Stand-in for the SteamVR plug-in (Valve.VR and the SteamVR_* classes), a device: no headset is
// here. A controller has no tracking and a tracked camera no camera until the host gives it one,
// and the host sets the buttons that are down in a frame.
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
    public enum EVRButtonId { k_EButton_Axis0 = 32 }
    public enum ETrackingUniverseOrigin { TrackingUniverseSeated = 0, TrackingUniverseStanding = 1 }

    public struct VRTextureBounds_t
    {
        public float uMin, vMin, uMax, vMax;
    }
}

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex { None = -1, Hmd = 0 }

    public EIndex index = EIndex.None;
    public Transform origin;

    public void SetDeviceIndex(int index) { this.index = (EIndex)index; }
}

public class SteamVR_TrackedController : MonoBehaviour { }

public class SteamVR_Render : MonoBehaviour
{
    public Valve.VR.ETrackingUniverseOrigin trackingSpace = Valve.VR.ETrackingUniverseOrigin.TrackingUniverseSeated;
}

public static class SteamVR_Controller
{
    public static class ButtonMask
    {
        public const ulong Touchpad = 1ul << 32;
        public const ulong Trigger = 1ul << 33;
    }

    /// <summary>One device index. The host sets the masks of what is pressed or touched in a frame, and of what is held (press).</summary>
    public class Device
    {
        public ulong press, pressDown, touchDown, touchUp;
        public bool hasTracking;
        public Vector3 velocity, angularVelocity;
        public ushort lastPulse;

        public bool GetPress(ulong mask) { return (press & mask) != 0; }
        public bool GetPressDown(ulong mask) { return (pressDown & mask) != 0; }
        public bool GetTouchDown(ulong mask) { return (touchDown & mask) != 0; }
        public bool GetTouchUp(ulong mask) { return (touchUp & mask) != 0; }
        public void TriggerHapticPulse(ushort durationMicroSec, Valve.VR.EVRButtonId buttonId) { lastPulse = durationMicroSec; }
    }

    static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();

    public static Device Input(int deviceIndex)
    {
        if (!devices.TryGetValue(deviceIndex, out var d)) devices[deviceIndex] = d = new Device();
        return d;
    }

    internal static void EndFrame()
    {
        foreach (var d in devices.Values) d.pressDown = d.touchDown = d.touchUp = 0;
    }
}

public static class SteamVR_Utils
{
    public struct RigidTransform
    {
        public Vector3 pos;
        public Quaternion rot;
    }
}

public static class SteamVR_TrackedCamera
{
    /// <summary>A camera stream. hasCamera, texture, frameBounds, hasTracking and transform come from the host.</summary>
    public class VideoStreamTexture
    {
        public int acquired;
        public bool hasCamera, hasTracking;
        public Texture2D texture;
        public Valve.VR.VRTextureBounds_t frameBounds;
        public SteamVR_Utils.RigidTransform transform;

        public void Acquire() { acquired++; }
        public void Release() { acquired--; }
    }

    static readonly Dictionary<(bool, int), VideoStreamTexture> sources = new Dictionary<(bool, int), VideoStreamTexture>();

    public static VideoStreamTexture Source(bool undistorted, int deviceIndex = 0)
    {
        if (!sources.TryGetValue((undistorted, deviceIndex), out var s)) sources[(undistorted, deviceIndex)] = s = new VideoStreamTexture();
        return s;
    }
}
