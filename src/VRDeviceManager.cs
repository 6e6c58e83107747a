/*
 * Records the loaded XR device name and model in static fields when Start runs, so other code can
 * query them without a reference to this component. Until some instance's Start has run, the
 * getters return null and IsOVR returns false.
 */
using UnityEngine;

public class VRDeviceManager : MonoBehaviour
{
    [SerializeField] private static string m_VRDevice;
    [SerializeField] private static string m_VRModel;

    private static bool m_OVR = false;

    void Start()
    {
        m_VRDevice = UnityEngine.XR.XRSettings.loadedDeviceName;
        m_VRModel = UnityEngine.XR.XRDevice.model;

        // The match is exact and case-sensitive; any other device name leaves the flag false.
        if(m_VRDevice == "Oculus")
        {
            m_OVR = true;
        }
    }

    void Update()
    {

    }

    public static bool IsOVR()
    {
        return m_OVR;
    }

    public static string GetDeviceName()
    {
        return m_VRDevice;
    }

    public static string GetModelName()
    {
        return m_VRModel;
    }
}
