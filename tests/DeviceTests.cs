using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.XR;
using Valve.VR;
using Xunit;
using C = SteamVR_Controller;

public class DeviceTests
{
    /// <summary>
    /// Finds non-public instance fields only, so a public or static name makes GetField return null
    /// and GetValue throw.
    /// </summary>
    static object F(object o, string n) => o.GetType().GetField(n, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    [Fact]
    public void ControllersAnswerTheirDevices()
    {
        Play.Session(GridGenerationScript.GameMode.REFLEX);
        var l = Play.Get<ControllerManagerHTC>("Controller (left)");
        var r = Play.Get<ControllerManagerHTC>("Controller (right)");
        // The left controller starts on device 1 and the right on device 2; indices 1 and 2 are
        // swapped later.
        C.Device d1 = C.Input(1), d2 = C.Input(2);
        d1.press = d1.pressDown = C.ButtonMask.Trigger;
        Play.Frames(1);
        // First frame of the press: the left reports both down and held, and the right sees
        // nothing of device 1.
        var down = (l.GetKeyDown(), l.GetKey(), r.GetKey());
        Play.Frames(1);
        // pressDown is still set on the second frame, but key-down is reported only in the first
        // one.
        Assert.Equal(((true, true, false), false, true), (down, l.GetKeyDown(), l.GetKey()));
        l.StopTriggerButton();
        d1.pressDown = C.ButtonMask.Trigger;
        Play.Frames(1);
        // While stopped, a held trigger reports neither down nor held, even with a fresh
        // pressDown.
        Assert.Equal((false, false, true), (l.GetKeyDown(), l.GetKey(), F(l, "m_stop_trigger_button")));
        l.RestartTriggerButton();
        Play.Frames(1);
        Assert.True(l.GetKey());
        d1.press = 0;
        d1.hasTracking = true;
        bool lost = l.IsLost();
        d1.hasTracking = false;
        d1.pressDown = C.ButtonMask.Touchpad;
        // The restart cleared the stop flag. The pad press is read with no frame step.
        Assert.Equal((false, false, true, true), (F(l, "m_stop_trigger_button"), lost, l.IsLost(), l.GetPadPressDown()));
        l.gameObject.SetActive(false);
        r.SwapControllersIndex(7);
        // While the left is inactive, it reports no pad press and the right keeps index 2 despite
        // the swap request.
        Assert.Equal((false, 2), (l.GetPadPressDown(), r.GetIndex()));
        l.gameObject.SetActive(true);
        l.HapticWhitTime(0.05f);
        l.transform.position = V(1, 2, 3);
        var pulses = new int[3];
        // lastPulse is zeroed after each sample, so each slot holds only that frame's pulse.
        for (int i = 0; i < 3; i++, d1.lastPulse = 0) { Play.Frames(1); pulses[i] = d1.lastPulse; }
        // A 0.05 s haptic pulses 5000 on the first two frames and is over by the third.
        Assert.Equal((5000, 5000, 0, l.transform.position), (pulses[0], pulses[1], pulses[2], F(l, "m_position")));
        l.SwapControllersIndex(2);
        l.Haptic();
        // Both indices are swapped: the left takes 2, the right falls back to 1, and Haptic then
        // pulses device 2 with 170.
        Assert.Equal((2, 1, 170), (l.GetIndex(), r.GetIndex(), d2.lastPulse));
    }

    [Fact]
    public void ViewRecentresInFourSteps()
    {
        Play.Session(GridGenerationScript.GameMode.REFLEX);
        var cam = Play.Get<Camera>("Rig/Camera (eye)");
        var view = cam.GetComponent<ResetView_HTC>();
        var vr = cam.GetComponent<SteamVR_Render>();
        var rig = cam.transform.parent;
        Play.Frames(50);
        Assert.Equal((CameraClearFlags.Skybox, -1, 1.2f), (cam.clearFlags, cam.cullingMask, rig.position.y));
        rig.position = V(0, 5, 0);
        Play.Frames(1, KeyCode.C);
        // Step one blanks the view with mask 0, drops the rig to 0 and stays in standing space.
        Assert.Equal((0, 0f, ETrackingUniverseOrigin.TrackingUniverseStanding), (cam.cullingMask, rig.position.y, vr.trackingSpace));
        int n = 0;
        // Step two switches to seated. The loop is capped at 60 frames and must take more than 40.
        for (; n < 60 && vr.trackingSpace == ETrackingUniverseOrigin.TrackingUniverseStanding; n++) Play.Frames(1);
        Assert.Equal((ETrackingUniverseOrigin.TrackingUniverseSeated, true, 0, 0f, 1.2f), (vr.trackingSpace, n > 40, cam.cullingMask, rig.position.y, F(view, "m_new_Y")));
        Play.Frames(1);
        // Step three raises the rig to the stored 1.2 while the view is still blank.
        Assert.Equal((0, 1.2f), (cam.cullingMask, rig.position.y));
        Play.Frames(1);
        // Step four brings back the skybox and full mask and clears the recentre flag.
        Assert.Equal((CameraClearFlags.Skybox, -1, false), (cam.clearFlags, cam.cullingMask, F(view, "m_recenter")));
        view.m_dyn_height = false;
        Play.Frames(1, "joystick button 7");
        // With dynamic height off, the fixed height of 1 is applied within the same frame.
        Assert.Equal(1f, rig.position.y);
    }

    [Fact]
    public void VRDeviceManagerReportsTheDevice()
    {
        Host.Reset();
        foreach (var (name, ovr) in new[] { ("OpenVR", false), ("Oculus", true) })
        {
            XRSettings.loadedDeviceName = name;
            XRDevice.model = name + "1";
            new GameObject(name).AddComponent<VRDeviceManager>();
            Host.Step();
            // Only the Oculus name counts as OVR.
            Assert.Equal((name, name + "1", ovr), (VRDeviceManager.GetDeviceName(), VRDeviceManager.GetModelName(), VRDeviceManager.IsOVR()));
        }
    }

    [Fact]
    public void PositionsGetterRecordsTheTrail()
    {
        Host.Reset();
        var go = new GameObject("hand");
        var model = new GameObject("Model").transform;
        model.parent = go.transform;
        var line = go.AddComponent<PositionsGetterScript>().LineRenderer = go.AddComponent<LineRenderer>();
        Host.Step();
        // No points are recorded while Model has no child part.
        Assert.Equal(0, line.positionCount);
        new GameObject("part").transform.parent = model;
        foreach (var x in new[] { 1f, 1.08f, 1.15f }) { go.transform.position = V(x, 0, 0); Host.Step(); }
        // Distance is measured from the last recorded point: 1.08 is 0.08 from 1 and is skipped,
        // and 1.15 is 0.15 away and is kept.
        Assert.Equal((2, V(1, 0, 0), V(1.15f, 0, 0)), (line.positionCount, line.GetPosition(0), line.GetPosition(1)));
    }

    [Fact]
    public void TestThrowHoldsAndThrows()
    {
        Host.Reset();
        var hand = new GameObject("hand").transform;
        hand.parent = new GameObject("origin").transform;
        // The 90° yaw on the parent is what the throw velocities are rotated by.
        hand.parent.rotation = Quaternion.Euler(0, 90, 0);
        var t = hand.gameObject.AddComponent<SteamVR_TestThrow>();
        hand.GetComponent<SteamVR_TrackedObject>().SetDeviceIndex(5);
        (t.prefab = Host.Asset(new GameObject("ball"))).AddComponent<Rigidbody>();
        t.attachPoint = new GameObject("attach").AddComponent<Rigidbody>();
        t.attachPoint.transform.position = V(1, 2, 3);
        var d = C.Input(5);
        d.touchDown = C.ButtonMask.Trigger;
        Host.Step();
        var ball = GameObject.Find("ball");
        Assert.Equal((V(1, 2, 3), t.attachPoint), (ball.transform.position, ball.GetComponent<FixedJoint>().connectedBody));
        d.velocity = V(1, 0, 0);
        d.angularVelocity = V(0, 0, 2);
        d.touchUp = C.ButtonMask.Trigger;
        Host.Step();
        var body = ball.GetComponent<Rigidbody>();
        // The joint is removed on release. Velocities are rotated by the parent yaw: (1,0,0)
        // becomes (0,0,-1) and (0,0,2) becomes (2,0,0).
        Assert.Equal((null, V(0, 0, -1), V(2, 0, 0)), (ball.GetComponent<FixedJoint>(), body.velocity, body.angularVelocity));
        Play.Seconds(14.9f);
        // Unity's bool operator: the ball still exists at 14.9 s and is destroyed within 10 more
        // frames.
        Assert.True(ball);
        Play.Frames(10);
        Assert.False(ball);
    }

    [Fact]
    public void TrackedCameraShowsTheCameraImage()
    {
        Host.Reset();
        var s = SteamVR_TrackedCamera.Source(true, 0);
        s.acquired = 0;
        s.hasCamera = s.hasTracking = true;
        s.texture = new Texture2D(640, 480);
        s.transform.pos = V(1, 2, 3);
        s.transform.rot = Quaternion.Euler(0, 90, 0);
        var c = new GameObject("cam").AddComponent<SteamVR_TestTrackedCamera>();
        var mat = c.material = new Material("m");
        var quad = c.target = new GameObject("quad").transform;
        c.cropped = false;
        Host.Step();
        // The uncropped image is flipped with scale y -1. The quad height 0.75 is 480/640.
        Assert.Equal((1, s.texture, -1f, V(1, 0.75f, 1), V(1, 2, 3), s.transform.rot), (s.acquired, mat.mainTexture, mat.mainTextureScale.y, quad.localScale, quad.localPosition, quad.localRotation));
        s.frameBounds = new VRTextureBounds_t { uMin = 0, vMin = 0.75f, uMax = 1, vMax = 0.25f };
        c.cropped = true;
        Host.Step();
        // Cropping uses vMin as the offset and vMax-vMin = -0.5 as the scale, and the quad height
        // is 0.75 × 0.5 = 0.375.
        Assert.Equal((0.75f, -0.5f, V(1, 0.375f, 1)), (mat.mainTextureOffset.y, mat.mainTextureScale.y, quad.localScale));
        c.enabled = false;
        s.hasCamera = false;
        c.enabled = true;
        // Re-enabling without a camera turns the component off, releases the source and clears the
        // texture.
        Assert.Equal((false, 0, null), (c.enabled, s.acquired, mat.mainTexture));
    }

    [Fact]
    public void CommandLineArgsAndMaterialFade()
    {
        var first = System.Environment.GetCommandLineArgs()[0];
        foreach (var arg in new[] { "--Dev-Mode", "--Dev-Mode", first }) CommandLineArgs.Add(arg);
        var args = CommandLineArgs.Args;
        // Matching ignores dashes but not whole words. Duplicate args and the already present
        // program path are added once.
        Assert.Equal((true, false, 1, 1), (CommandLineArgs.Contains("DevMode"), CommandLineArgs.Contains("Dev"), args.Count(a => a == "--Dev-Mode"), args.Count(a => a == first)));
        Host.Reset();
        var go = new GameObject("m");
        var r = go.AddComponent<MeshRenderer>();
        Material a = r.sharedMaterial = new Material("a"), b = new Material("b");
        go.AddComponent<MonoBehaviour>().StartCoroutine(MaterialToolScript.FadeOutToAssignedMaterial(go, b, 0.1f));
        Play.Frames(4);
        Assert.Same(a, r.sharedMaterial);
        Play.Frames(1);
        // The swap to b lands on the fifth frame, not before.
        Assert.Same(b, r.sharedMaterial);
    }
}
