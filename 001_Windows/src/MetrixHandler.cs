/*
 * Keeps its GameObject across scene loads and initializes the Metrix analytics SDK on Start.
 */
using ir.metrix.unity;
using UnityEngine;
using UnityEngine.UI;

public class MetrixHandler: MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);

        Metrix.Initialize("YOUR_METRIX_APP_ID");
        print("Metriiiiiiiiiiiiix");
        print("Metriiiiiiiiiiiiix");
        print("Metriiiiiiiiiiiiix");
    }
}
