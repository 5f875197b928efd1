using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage reward popup: its button claims reward _n of level _level.
/// </summary>
public class P3_StageRewardManager : MonoBehaviour {
    public Button _getBtn;
    public int _n;
    public int _level;

    private void Awake() {
        _getBtn.onClick.AddListener(GetReward);
    }

    private void GetReward() {
        EventManager.SetStageReward(_level, _n);
    }
}
