using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result popup: one of its Next and Unlocking buttons is shown.
/// </summary>
public class ResultPop_Manager : MonoBehaviour {
    [Header("[Button]")]
    public Button _nextBtn;
    public Button _unlockingBtn;

#region event
    private void Awake() {
        _nextBtn.onClick.AddListener(EventManager.SetResultBtn_LoadNext);
        _unlockingBtn.onClick.AddListener(EventManager.SetResultBtn_Unlocking);
    }

    private void OnEnable() {
        EventManager.OnCloseWinPop += Close;
    }

    private void OnDisable() {
        EventManager.OnCloseWinPop -= Close;
    }
#endregion
#region function
    public void SetBtn_LoadNext() {
        _nextBtn.gameObject.SetActive(true);
        _unlockingBtn.gameObject.SetActive(false);
    }

    public void SetBtn_LoadLevelClear() {
        _nextBtn.gameObject.SetActive(false);
        _unlockingBtn.gameObject.SetActive(true);
    }

    private void Close() {
        gameObject.SetActive(false);
    }
#endregion
}
