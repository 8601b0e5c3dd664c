// Stand-in for the Amplify Color image-effect bases (AmplifyColorBase, AmplifyColorVolumeBase).
// No colour grading is done: the effect base only records and prints the volumes it enters and leaves.
using System.Collections.Generic;
using UnityEngine;

public class AmplifyColorBase : MonoBehaviour
{
    public bool UseVolumes = false;
    public LayerMask VolumeCollisionMask = ~0;

    readonly List<AmplifyColorVolumeBase> enteredVolumes = new List<AmplifyColorVolumeBase>();

    // The volumes the effect's trigger proxy is inside, the last entered first.
    public IReadOnlyList<AmplifyColorVolumeBase> EnteredVolumes => enteredVolumes;

    public void EnterVolume(AmplifyColorVolumeBase volume)
    {
        if (!enteredVolumes.Contains(volume))
            enteredVolumes.Insert(0, volume);
        System.Console.WriteLine($"AmplifyColor: {name} entered {volume.name}");
    }

    public void ExitVolume(AmplifyColorVolumeBase volume)
    {
        enteredVolumes.Remove(volume);
        System.Console.WriteLine($"AmplifyColor: {name} left {volume.name}");
    }
}

public class AmplifyColorVolumeBase : MonoBehaviour
{
}
