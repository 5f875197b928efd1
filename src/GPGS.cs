using UnityEngine;

/// <summary>
/// Google Play Games: signs in on Start and reports achievements.
/// </summary>
public class GPGS : Singleton<GPGS> {
    private void Start() {
        Social.localUser.Authenticate(success => {
            if (success)
                EventManager.SetGPGSLogIn();
        });
    }

    public void UnlockAchievement(string id) {
        Social.ReportProgress(id, 100.0, success => { });
    }
}
