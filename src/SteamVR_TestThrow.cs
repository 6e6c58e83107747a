/*
 * Spawns the prefab at the attach point on a trigger touch and throws it on release. While the
 * joint field holds a FixedJoint the object is held, so only one object is held at a time. On
 * release the controller's velocity is given to the object's rigidbody, and the object is
 * destroyed 15 seconds later.
 */
using UnityEngine;
using Valve.VR;

[RequireComponent(typeof(SteamVR_TrackedObject))]
public class SteamVR_TestThrow : MonoBehaviour
{
	public GameObject prefab;
	public Rigidbody attachPoint;

	SteamVR_TrackedObject trackedObj;
	FixedJoint joint;

	void Awake()
	{
		trackedObj = GetComponent<SteamVR_TrackedObject>();
	}

	void FixedUpdate()
	{
		var device = SteamVR_Controller.Input((int)trackedObj.index);

		// Touch events are read in FixedUpdate so that the joint and the velocities fit the
		// physics step.
		if (joint == null && device.GetTouchDown(SteamVR_Controller.ButtonMask.Trigger))
		{
			var go = GameObject.Instantiate(prefab);
			go.transform.position = attachPoint.transform.position;

			joint = go.AddComponent<FixedJoint>();
			joint.connectedBody = attachPoint;
		}
		else if (joint != null && device.GetTouchUp(SteamVR_Controller.ButtonMask.Trigger))
		{
			var go = joint.gameObject;
			var rigidbody = go.GetComponent<Rigidbody>();
			// The joint is removed at once rather than at the end of the frame, so it no longer
			// holds the body when the velocities are set below.
			GameObject.DestroyImmediate(joint);
			joint = null;
			GameObject.Destroy(go, 15f);

			// Device velocities are in tracking space; the tracking origin, or else the parent,
			// turns them into world space.
			var origin = trackedObj.origin ? trackedObj.origin : trackedObj.transform.parent;
			if (origin != null)
			{
				rigidbody.velocity = origin.TransformVector(device.velocity);
				rigidbody.angularVelocity = origin.TransformVector(device.angularVelocity);
			}
			else
			{
				rigidbody.velocity = device.velocity;
				rigidbody.angularVelocity = device.angularVelocity;
			}

			// Raising the cap to the current spin keeps the physics default from slowing it down.
			rigidbody.maxAngularVelocity = rigidbody.angularVelocity.magnitude;
		}
	}
}
