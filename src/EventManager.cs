using System;

/// <summary>
/// The game's events. Each Set call raises its On event.
/// </summary>
public static class EventManager {

#region event
    public static event Action<int, int> OnStageReward;
    public static event Action OnChangedHint;
    public static event Action OnCheckEverySecound;
    public static event Action OnGPGSLogIn;
    public static event Action OnInputESC;
    public static event Action OnResultBtn_LoadNext;
    public static event Action OnResultBtn_Unlocking;
    public static event Action<int> OnLoadStage;
    public static event Action OnStageWin;
    public static event Action OnCloseWinPop;
    public static event Action OnClearStage;
    public static event Action<int> OnUndoDrawLine;
    public static event Action<bool> OnEditMode;
    public static event Action OnResetStage;
#endregion
#region set
    public static void SetStageReward(int level, int i) { OnStageReward?.Invoke(level, i); }
    public static void SetChangedHint() { OnChangedHint?.Invoke(); }
    public static void SetGPGSLogIn() { OnGPGSLogIn?.Invoke(); }
    public static void SetInputESC() { OnInputESC?.Invoke(); }
    public static void SetResultBtn_LoadNext() { OnResultBtn_LoadNext?.Invoke(); }
    public static void SetResultBtn_Unlocking() { OnResultBtn_Unlocking?.Invoke(); }
    public static void SetLoadStage(int n) { OnLoadStage?.Invoke(n); }
    public static void SetStageWin() { OnStageWin?.Invoke(); }
    public static void SetCloseWinPop() { OnCloseWinPop?.Invoke(); }
    public static void SetClearStage() { OnClearStage?.Invoke(); }
    public static void SetUndoDrawLine(int n) { OnUndoDrawLine?.Invoke(n); }
    public static void SetEditMode(bool isOn) { OnEditMode?.Invoke(isOn); }
    public static void SetResetStage() { OnResetStage?.Invoke(); }
#endregion
}
