using UnityEngine;

/// <summary>
/// One popup is open at a time; a sub-popup may open over it.
/// </summary>
public class Dradetix_Popup : MonoBehaviour {
    public static Dradetix_Popup instance;

    private GameObject _pop;
    private GameObject _subPop;

    private void Awake() {
        instance = this;
    }

    public void Show(GameObject pop) {
        if (_pop != null)
            _pop.SetActive(false);
        _pop = pop;
        _pop.SetActive(true);
    }

    public void ShowSub(GameObject pop) {
        _subPop = pop;
        _subPop.SetActive(true);
    }

    public void HideSub() {
        _subPop.SetActive(false);
    }
}
