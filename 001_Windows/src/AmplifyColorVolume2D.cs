using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[AddComponentMenu ("Image Effects/Amplify Color Volume 2D")]
[RequireComponent( typeof( BoxCollider2D ) )]
public class AmplifyColorVolume2D : AmplifyColorVolumeBase
{
	void OnTriggerEnter2D( Collider2D other )
	{
		AmplifyColorTriggerProxy2D proxy = other.GetComponent<AmplifyColorTriggerProxy2D>();
		if ( proxy != null )
		{
			if ( proxy.OwnerEffect.UseVolumes && ( ( ( int )( proxy.OwnerEffect.VolumeCollisionMask ) & ( 1 << gameObject.layer ) ) != 0 ) )
			{
				proxy.OwnerEffect.EnterVolume( this );
			}
		}
	}

	void OnTriggerExit2D( Collider2D other )
	{
		AmplifyColorTriggerProxy2D proxy = other.GetComponent<AmplifyColorTriggerProxy2D>();
		if ( proxy != null )
		{
			if ( proxy.OwnerEffect.UseVolumes && ( ( ( int )( proxy.OwnerEffect.VolumeCollisionMask ) & ( 1 << gameObject.layer ) ) != 0 ) )
			{
				proxy.OwnerEffect.ExitVolume( this );
			}
		}
	}
}
