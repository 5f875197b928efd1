using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sub-popup with a close button. Its Show_DailyPop opens the daily reward sub-popup.
/// </summary>
public class Dradetix_MoregamePopManager : MonoBehaviour {

    [Header("[Setting]")]
    public Button _CloseBtn;


    [Header("[PopUp]")]
    public GameObject _dailyRewardPop;



#region Event_setting
    /// <summary>
    /// The listener is added on every enable and never removed, so each re-enable adds another
    /// Close call.
    /// </summary>
    private void OnEnable() {
        _CloseBtn.onClick.AddListener(Close);
    }
#endregion
#region function_popup
    private void Close() {
        Dradetix_Popup.instance.HideSub();
    }
#endregion

#region function_poupMng

    private void Show_DailyPop() {
        Dradetix_Popup.instance.ShowSub(_dailyRewardPop);
    }
#endregion
}
