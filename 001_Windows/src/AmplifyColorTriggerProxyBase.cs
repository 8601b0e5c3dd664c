/*
 * Shared data for trigger proxies: the Transform they follow and the effect that owns them.
 */
using UnityEngine;

[AddComponentMenu("")]
public class AmplifyColorTriggerProxyBase : MonoBehaviour
{
	public Transform Reference;
	public AmplifyColorBase OwnerEffect;
}
