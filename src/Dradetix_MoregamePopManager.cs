/*
 * Wires the close button to hide the current sub-popup while the component is enabled, and can
 * open the daily reward popup as a sub-popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dradetix_MoregamePopManager : MonoBehaviour {

    [Header("[Setting]")]
    public Button _CloseBtn;


    [Header("[PopUp]")]
    public GameObject _dailyRewardPop;



#region Event_setting
    private void OnEnable() {
        // Paired with the removal in OnDisable, so repeated enabling does not stack listeners.
        _CloseBtn.onClick.AddListener(Close);
    }

    private void OnDisable() {
        _CloseBtn.onClick.RemoveListener(Close);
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
