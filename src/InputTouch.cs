using System;
using UnityEngine;

/// <summary>
/// Turns the mouse, as which a phone's touch arrives, into touch events, and Escape into
/// OnInputESC.
/// </summary>
public class InputTouch : MonoBehaviour {
    public static event Action<Vector3> onTouchDown;
    public static event Action<Vector3> onTouchMove;
    public static event Action<Vector3> onTouchUp;

    private void Update() {
        if (Input.GetMouseButtonDown(0))
            onTouchDown?.Invoke(Input.mousePosition);
        else if (Input.GetMouseButton(0))
            onTouchMove?.Invoke(Input.mousePosition);
        if (Input.GetMouseButtonUp(0))
            onTouchUp?.Invoke(Input.mousePosition);
        if (Input.GetKeyDown(KeyCode.Escape))
            EventManager.SetInputESC();
    }
}
