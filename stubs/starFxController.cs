// Stand-in for the star-effect asset's controller, not the asset: it counts the restarts asked for.
using UnityEngine;

public class starFxController : MonoBehaviour {
    public int _resetCount;

    /// <summary>
    /// Restarts the stars.
    /// </summary>
    public void Reset() {
        _resetCount++;
    }
}
