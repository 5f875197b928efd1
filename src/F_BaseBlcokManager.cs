using UnityEngine;

/// <summary>
/// A path tile. _pointNum is -1 while the tile is off the line, else the index of its vertex.
/// </summary>
public class F_BaseBlcokManager : MonoBehaviour {
    public int _pointNum = -1;

    private static bool _isEditMode;
    private Fill_GM _gm;

    static F_BaseBlcokManager() {
        EventManager.OnEditMode += isOn => _isEditMode = isOn;
    }

#region event
    private void Awake() {
        _gm = FindObjectOfType<Fill_GM>();
    }

    private void OnEnable() {
        EventManager.OnUndoDrawLine += UndoDrawLine;
        EventManager.OnClearStage += ClearTile;
    }

    private void OnDisable() {
        EventManager.OnUndoDrawLine -= UndoDrawLine;
        EventManager.OnClearStage -= ClearTile;
    }

    /// <summary>
    /// Off the line the tile becomes the next vertex, and one vertex per dot after vertex 0 wins
    /// outside edit mode. On the line, the line is cut back to it.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if (_pointNum == -1) {
            _pointNum = _gm._line.positionCount;
            _gm.AddLine(transform.position);
            _gm.SetEnd(transform.position);
            if (_gm._line.positionCount - 1 == _gm._goal && !_isEditMode)
                EventManager.SetStageWin();
        }
        else {
            _gm._line.positionCount = _pointNum + 1;
            _gm.SetEnd(transform.position);
            EventManager.SetUndoDrawLine(_pointNum);
        }
    }
#endregion
#region function
    private void UndoDrawLine(int n) {
        if (_pointNum > n)
            _pointNum = -1;
    }

    private void ClearTile() {
        GetComponent<Animator>().SetTrigger("Clear");
    }
#endregion
}
