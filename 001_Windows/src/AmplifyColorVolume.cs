using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[AddComponentMenu ("Image Effects/Amplify Color Volume")]
[RequireComponent( typeof( BoxCollider ) )]
public class AmplifyColorVolume : AmplifyColorVolumeBase
{
	void OnTriggerEnter( Collider other )
	{
		AmplifyColorTriggerProxy proxy = other.GetComponent<AmplifyColorTriggerProxy>();
		if ( proxy != null )
		{
			if ( proxy.OwnerEffect.UseVolumes && ( ( ( int )( proxy.OwnerEffect.VolumeCollisionMask ) & ( 1 << gameObject.layer ) ) != 0 ) )
			{
				proxy.OwnerEffect.EnterVolume( this );
			}
		}
	}

	void OnTriggerExit( Collider other )
	{
		AmplifyColorTriggerProxy proxy = other.GetComponent<AmplifyColorTriggerProxy>();
		if ( proxy != null )
		{
			if ( proxy.OwnerEffect.UseVolumes && ( ( ( int )( proxy.OwnerEffect.VolumeCollisionMask ) & ( 1 << gameObject.layer ) ) != 0 ) )
			{
				proxy.OwnerEffect.ExitVolume( this );
			}
		}
	}
}
