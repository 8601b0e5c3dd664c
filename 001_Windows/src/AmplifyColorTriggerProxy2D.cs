/*
 * The 2D counterpart sets up a tiny kinematic trigger circle with zero gravity scale, then moves
 * and rotates it to match Reference each LateUpdate, so 2D volume triggers follow Reference.
 */
using UnityEngine;

[RequireComponent( typeof( CircleCollider2D ) )]
[RequireComponent( typeof( Rigidbody2D ) )]
[AddComponentMenu("")]
public class AmplifyColorTriggerProxy2D : AmplifyColorTriggerProxyBase
{
	private CircleCollider2D circleCollider;
	private Rigidbody2D rigidBody;

	void Start()
	{
		circleCollider = GetComponent<CircleCollider2D>();
		circleCollider.radius = 0.01f;
		circleCollider.isTrigger = true;
		rigidBody = GetComponent<Rigidbody2D>();
		rigidBody.gravityScale = 0.0f;
		rigidBody.isKinematic = true;
	}

	void LateUpdate()
	{
		transform.position = Reference.position;
		transform.rotation = Reference.rotation;
	}
}
