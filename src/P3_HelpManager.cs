using UnityEngine;

public class P3_HelpManager : MonoBehaviour {
    public int _index;
}
