using UnityEngine;

public static class Dradetix_Vibration {
    /// <summary>
    /// The phone's vibrator has one length, so ms is not passed on.
    /// </summary>
    public static void Vibrate(long ms) {
        Handheld.Vibrate();
    }
}
