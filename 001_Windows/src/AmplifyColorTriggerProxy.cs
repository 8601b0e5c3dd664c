/*
 * Turns this object into a tiny trigger sphere that is kinematic and has no gravity, then copies
 * the Reference transform's pose every LateUpdate, so volume triggers register the proxy wherever
 * Reference is.
 */
using UnityEngine;

[RequireComponent( typeof( SphereCollider ) )]
[RequireComponent( typeof( Rigidbody ) )]
[AddComponentMenu("")]
public class AmplifyColorTriggerProxy : AmplifyColorTriggerProxyBase
{
	private SphereCollider sphereCollider;
	private Rigidbody rigidBody;

	void Start()
	{
		sphereCollider = GetComponent<SphereCollider>();
		sphereCollider.radius = 0.01f;
		sphereCollider.isTrigger = true;
		rigidBody = GetComponent<Rigidbody>();
		rigidBody.useGravity = false;
		rigidBody.isKinematic = true;
	}

	void LateUpdate()
	{
		transform.position = Reference.position;
		transform.rotation = Reference.rotation;
	}
}
