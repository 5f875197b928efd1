/*
 * Line-tracing puzzle built on the base game manager: the player draws one path through the dots
 * of a stage, starting at the first dot. LoadStage reads the dot positions from the table, places
 * pooled blocks on them and records them in _isUsedBlock. It uses their bounding box to center the
 * camera, size the shadow and fill the remaining cells with fixed blocks. Touch input raycasts
 * onto the Dot layer and moves the character one grid step from the end marker, while AddLine and
 * SetEnd extend the path and toggle the character collider. Hints animate a prefix of the solution
 * on a second line renderer, and an edit mode builds a full grid and writes the drawn line to a
 * text file.
 */
using System.Collections;
using System.IO;
using BF;
using UnityEngine;

public class Fill_GM : Dradetix_PuzzleGM {

#region attributes
    [Header("[Mode]")]
    public bool _isEditMode;

    [Header("[Fill]")]
    public Vector3 _currentPosition;

    public GameObject _character;

    public GameObject _start;
    public GameObject _end;
    public GameObject _touchPoint;
    public GameObject _shadow;
    public GameObject _hintEnd;

    public bool _isDrawable;

    public LineRenderer _line;

    /// <summary>
    /// Number of dots in the stage; Hint stops once the hint line holds this many points.
    /// </summary>
    public int _goal;

    public Material _mat;
    public Material _mat_start_end;
    public Material _mat_touchPoint;

    /// <summary>
    /// Needs at least five entries, since SetRandMatColor picks an index from 0 to 4.
    /// </summary>
    public Color32[] _Color;

    [Header("[LineRenderer]")]
    public LineRenderer _lineHint;

    [Header("[Boundary]")]
    public GameObject _rootEft;

    public GameObject _mainCamera;

    private bool _isOndraw = false;

    /// <summary>
    /// Grid coordinates of the start point; LoadStage sets them to the first dot and the edit
    /// buttons shift them by one.
    /// </summary>
    private int _Start_dx;
    private int _Start_dy;
    /// <summary>
    /// Hints spent on this stage; InitAttributes resets it to 0 on each load.
    /// </summary>
    public int _hintUsed;
    private int _hintMax;

    /// <summary>
    /// Block a new hint while its animation runs, and a new reset for one second after the last
    /// one.
    /// </summary>
    private bool _isOnHint;
    private bool _isOnReset;

    /// <summary>
    /// Checked by Move_Near_Charater; LoadStage sets it back to true.
    /// </summary>
    public bool _isMoveable = true;

    /// <summary>
    /// Indexed by grid x and y, so dot coordinates must lie in 0..11 and 0..12; true marks a cell
    /// holding a dot.
    /// </summary>
    public bool[,] _isUsedBlock = new bool[12, 13];

    /// <summary>
    /// Start as sentinels, with left above and right below any grid value, so the first CheckBound
    /// call replaces all four.
    /// </summary>
    private float left_bound = 100.0f;
    private float right_bound = -100.0f;
    private float top_bound = -100.0f;
    private float bottom_bound = 100.0f;

#endregion
#region event
    public override void Awake() {
        base.Awake();

        // 일단 함수만 연결해놓음. 디버깅용
        SetMode(_isEditMode);
    }

    public override void OnEnable() {
        base.OnEnable();
        // Adds stage loading and the win check on top of the base subscriptions; both are removed
        // again in OnDisable.
        EventManager.OnLoadStage += LoadStage;
        EventManager.OnStageWin += CheckClear;
    }

    public override void OnDisable() {
        base.OnDisable();
        EventManager.OnLoadStage -= LoadStage;
        EventManager.OnStageWin -= CheckClear;
    }
#endregion
#region UI-Event
    public void ResetPos() {
        // One reset at a time: further calls within one second of the last are ignored.
        if (!_isOnReset) {
            _isOnReset = true;
            StartCoroutine(WaitResetTime(1));
            Dradetix_Vibration.Vibrate(15);
        }
    }

    public IEnumerator WaitResetTime(float time) {
        // The path is reset immediately; only the release of the lock waits.
        SetStart();
        yield return new WaitForSeconds(time);
        _isOnReset = false;
    }

    public void Hint() {
        // A hint needs a stored hint, an unused hint slot, no running hint animation and an
        // incomplete hint line. It resets the drawn path and shows _hintUsed * 4 points, so the
        // first hint shows 4 and the second 8.
        if (BF_DataManager.Instance.playerData._hintsNum > 0 && _hintUsed < _hintMax && !_isOnHint && _lineHint.positionCount < _goal) {
            ResetPos();
            _hintUsed++;
            _isOnHint = true;
            StartCoroutine(ShowHitNum((_hintUsed * 4), .05f));
            BF_DataManager.Instance.playerData._hintsNum--;
            Dradetix_Vibration.Vibrate(15);
            EventManager.SetChangedHint();
        }
        else if (BF_DataManager.Instance.playerData._hintsNum == 0) {
            Dradetix_Popup.instance.Show(_freeHintPop);
        }
    }

    /// <summary>
    /// Extends the hint line from its current length, so shown points are not redrawn. After
    /// LoadStage the line holds 1 point, and a first hint with step 4 adds points 1 to 3, one every
    /// 0.05 s, with a sound and the end marker following.
    /// </summary>
    public IEnumerator ShowHitNum(int setp, float duration) {
        Vector3[] points = BF_Table.Instance.GetTblDots(GetDataindex()).DotPositions;
        var n = points.Length;
        var count = _lineHint.positionCount;
        if (n != count) {
            if (setp > n) {
                setp = n;
            }
            for (int i = count; i < setp; i++) {
                _lineHint.SetVertexCount(i + 1);
                Vector3 temp = new Vector3(points[i].x, points[i].y, 0);
                _lineHint.SetPosition(i, temp);
                Dradetix_SoundManager.instance.HintSnd();
                _hintEnd.transform.position = temp;
                yield return new WaitForSeconds(duration);
            }
            _isOnHint = false;
        }
    }

    public void ReDrawAll() {
        ResetPos();
    }

    public void SetMode(bool isOn) {
        // Only forwards the flag to the edit mode event; _isEditMode is not changed here.
        if (isOn == true) {
            EventManager.SetEditMode(true);
        }
        else {
            EventManager.SetEditMode(false);
        }
    }

    public void EditmodToggle() {
        // Flips the field without raising the edit mode event.
        if (_isEditMode == true) {
            _isEditMode = false;
        }
        else {
            _isEditMode = true;
        }
    }


    public void ExportDot() {
        // Writes "1,", then the vertex count minus one, then an x,y pair for each vertex after the
        // start, all comma-terminated: a line of 4 vertices gives "1,3," and three pairs. The file
        // is created relative to the working directory, replacing any earlier one.
        StreamWriter sr = File.CreateText("export.txt");
        sr.Write("1,");
        var num = _line.positionCount - 1;
        sr.Write(num);
        sr.Write(",");
        for (int i = 1; i < num + 1; i++) {
            Vector3 temp = _line.GetPosition(i);
            sr.Write(temp.x);
            sr.Write(",");
            sr.Write(temp.y);
            sr.Write(",");
        }
        sr.Close();
    }
#endregion event

#region edit
    // start 점을 조정하여, 원하는 위치로 start 점을 받아오는 함수
    public void Move_down() {
        _Start_dy--;
        SetStart();
    }

    public void Move_Up() {
        _Start_dy++;
        SetStart();
    }

    public void Move_Left() {
        _Start_dx--;
        SetStart();
    }

    public void Move_Right() {
        _Start_dx++;
        SetStart();
    }

    private void SetStart() {
        // Sends an undo to zero points, empties the line, places start and end on the start
        // offsets at z = -1 and clears every cell of _isUsedBlock.
        EventManager.SetUndoDrawLine(0);
        _line.positionCount = 0;
        SetStart(new Vector3(_Start_dx, _Start_dy, -1));
        SetEnd(new Vector3(_Start_dx, _Start_dy, -1));
        init_isUsedBlock();
    }


    // 기본적인 11x12 블럭들을 생성하는 함수
    public void LoadEditBlock() {
        EventManager.SetResetStage();

        // Fixed camera framing for the full edit grid, independent of MoveBoundry.
        _mainCamera.transform.position = new Vector3(6, 6, -10);
        _mainCamera.GetComponent<Camera>().orthographicSize = 10;

        _isEditMode = true;
        _line.positionCount = 0;
        GameObject block;
        // Covers x 1..11 and y 1..12, inside the 12 x 13 grid; every block gets _pointNum -1, so
        // touches on it use the adjacent-only move.
        for (int i = 1; i < 12; i++) {
            for (int j = 1; j < 13; j++) {
                block = ObjectPool.Instance.PopFromPool("BaseBlock");
                block.transform.position = new Vector3(i, j, +0.5f);
                block.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                block.GetComponent<F_BaseBlcokManager>()._pointNum = -1;
                block.SetActive(true);
            }
        }
        _Start_dx = 3;
        _Start_dy = 3;
        SetStart();
    }
#endregion edit

    private void CheckHelp() {
        int level = BF_DataManager.Instance.playerData._selectlevel;
        int stage = BF_DataManager.Instance.playerData._selectStage;
        // Only help entry 0 is checked, and the loop runs once; the entry is marked used before
        // its popup is scheduled, so later loads return here.
        if (BF_DataManager.Instance.playerData._helpInfo[0].isUsed)
            return;
        for (int i = 0; i < 1; i++) {
            if (BF_DataManager.Instance.playerData._helpInfo[i].level == level && BF_DataManager.Instance.playerData._helpInfo[i].stage == stage && !BF_DataManager.Instance.playerData._helpInfo[i].isUsed) {
                BF_DataManager.Instance.playerData._helpInfo[i].isUsed = true;
                _helpPop.GetComponent<P3_HelpManager>()._index = i;
                StartCoroutine(HelpPop(0.5f));
            }
        }
    }

    public IEnumerator HelpPop(float time) {
        yield return new WaitForSeconds(time);
        Dradetix_Popup.instance.Show(_helpPop);
    }

#region puzzle
    public override void LoadStage(int n) {
        // Base LoadStage runs first, so _dataIndex, _hintUsed and the labels are set before the
        // dots are read. Points must not be empty, since the first dot becomes the start.
        base.LoadStage(n);

        EventManager.SetResetStage();

        GameObject block;
        Vector3[] points = BF_Table.Instance.GetTblDots(_dataIndex).DotPositions;
        var count = points.Length;

        // Bounds and the used-cell grid are cleared first, because the loop below fills both from
        // the dots.
        InitBoundary();
        Reest_isUsedBlock();
        for (int i = 0; i < count; i++) {
            block = ObjectPool.Instance.PopFromPool("BaseBlock");
            _isUsedBlock[(int)points[i].x, (int)points[i].y] = true;
            block.transform.position = points[i];
            block.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            block.GetComponent<F_BaseBlcokManager>()._pointNum = -1;
            CheckBound(block.transform.position);
            block.SetActive(true);
        }
        MoveBoundry();

        _goal = count;
        SetRandMatColor();
        // Dot 다주면 자동으로 시작 지점으로 설정
        _line.positionCount = 0;
        _Start_dx = (int)points[0].x;
        _Start_dy = (int)points[0].y;
        SetStart(new Vector3(_Start_dx, _Start_dy, -1));
        SetEnd(new Vector3(_Start_dx, _Start_dy, -1));

        _isMoveable = true;

        _line.gameObject.SetActive(true);
        _start.SetActive(true);
        _end.SetActive(true);

        CheckHelp();

        // The hint limit is ceil(dots / 3); for 10 dots that gives 4 hints, but Hint stops after
        // the third, whose 12 revealed points the cap reduces to 10.
        _hintMax = (int)Mathf.Ceil(count / 3f);
        // The hint line starts with only the first dot, which ShowHitNum counts as already shown.
        _lineHint.SetVertexCount(1);
        Vector3 p = new Vector3(points[0].x, points[0].y, 0);
        _lineHint.SetPosition(0, p);

        _curDataIndex = n;

        _isOnHint = false;
        _hintEnd.SetActive(false);

        // Runs last, after this stage's bounds and used cells are final.
        InsertBlock();
    }

    private void init_isUsedBlock() {
        for (int i = 0; i < 12; i++)
            for (int j = 0; j < 13; j++) {
                _isUsedBlock[i, j] = false;
            }
    }

    private void Reest_isUsedBlock() {
        for (int i = 0; i < 12; i++)
            for (int j = 0; j < 13; j++)
                _isUsedBlock[i, j] = false;
    }

    /// <summary>
    /// Walks the bounding box inclusively and places a fixed block in each cell without a dot: dots
    /// spanning x 2..5 and y 3..6 give 16 cells, and those not marked get fixed blocks.
    /// </summary>
    private void InsertBlock() {
        GameObject block;
        for (int i = (int)left_bound; i < (int)right_bound + 1; i++)
            for (int j = (int)bottom_bound; j < (int)top_bound + 1; j++) {
                if (!_isUsedBlock[i, j]) {
                    block = ObjectPool.Instance.PopFromPool("FixedBlock");
                    block.transform.position = new Vector3(i, j, +0.5f);
                    block.SetActive(true);
                }
            }
    }

    public override void InitAttributes(int n) {
        _hintUsed = 0;
    }

    private void InitBoundary() {
        right_bound = -100;
        left_bound = 100;
        top_bound = -100;
        bottom_bound = 100;
    }

    /// <summary>
    /// Widens the box to include pos; called once per dot.
    /// </summary>
    private void CheckBound(Vector3 pos) {
        if (pos.x > right_bound)
            right_bound = pos.x;
        if (pos.x < left_bound)
            left_bound = pos.x;
        if (pos.y > top_bound)
            top_bound = pos.y;
        if (pos.y < bottom_bound)
            bottom_bound = pos.y;
    }

    /// <summary>
    /// Centers camera, effect root and shadow on the box, and picks zoom and shadow width from the
    /// horizontal span only. For example, left 2 and right 8 give dx 6, center x 5, size 6.5 and
    /// shadow width 3.6. A single column (dx 0) takes the last branch.
    /// </summary>
    private void MoveBoundry() {
        float dx = right_bound - left_bound;
        float dy = top_bound - bottom_bound;
        float x = dx / 2 + left_bound;
        float y = dy / 2 + bottom_bound;
        if (dx == 10) {
            _mainCamera.GetComponent<Camera>().orthographicSize = 10;
            _shadow.transform.localScale = new Vector3(6.1f, 2, 1);
        }
        else if (dx == 9) {
            _mainCamera.GetComponent<Camera>().orthographicSize = 9;
            _shadow.transform.localScale = new Vector3(5.1f, 2, 1);
        }
        else if (dx == 8) {

            _mainCamera.GetComponent<Camera>().orthographicSize = 8.5f;
            _shadow.transform.localScale = new Vector3(4.6f, 2, 1);
        }
        else if (dx == 7) {
            _mainCamera.GetComponent<Camera>().orthographicSize = 7.5f;
            _shadow.transform.localScale = new Vector3(4.1f, 2, 1);
        }
        else if (dx == 6) {
            _mainCamera.GetComponent<Camera>().orthographicSize = 6.5f;
            _shadow.transform.localScale = new Vector3(3.6f, 2, 1);
        }
        else if (dx == 5) {

            _mainCamera.GetComponent<Camera>().orthographicSize = 6.5f;
            _shadow.transform.localScale = new Vector3(3.1f, 2, 1);
        }
        else if (dx == 4) {
            _mainCamera.GetComponent<Camera>().orthographicSize = 6.5f;
            _shadow.transform.localScale = new Vector3(2.6f, 2, 1);
        }
        else if (dx == 3) {
            _mainCamera.GetComponent<Camera>().orthographicSize = 6.5f;
            _shadow.transform.localScale = new Vector3(2.1f, 2, 1);
        }
        else if (dx == 2) {
            _mainCamera.GetComponent<Camera>().orthographicSize = 6.5f;
            _shadow.transform.localScale = new Vector3(1.6f, 2, 1);
        }
        else if (dx == 1) {
            _mainCamera.GetComponent<Camera>().orthographicSize = 6.5f;
            _shadow.transform.localScale = new Vector3(1.1f, 2, 1);
        }
        else {
            _mainCamera.GetComponent<Camera>().orthographicSize = 6.5f;
            _shadow.transform.localScale = new Vector3(0.4f, 2, 1);
        }
        // The shadow sits one unit below the lowest dot row.
        _shadow.transform.position = new Vector3(x, bottom_bound - 1, 0);
        _mainCamera.transform.position = new Vector3(x, y, -10);
        _rootEft.transform.position = new Vector3(x, y, 0);
    }

    /// <summary>
    /// Starts a fresh path of one vertex at pos; AddLine disables the character collider, which
    /// stays off until SetEnd.
    /// </summary>
    private void SetStart(Vector3 pos) {
        _character.transform.position = new Vector3(pos.x, pos.y, 0);

        _line.positionCount = 0;

        _start.transform.position = pos;
        AddLine(pos);
    }

    public void SetEnd(Vector3 pos) {
        // Re-enables the collider that AddLine turned off, so AddLine followed by SetEnd leaves it
        // on.
        _end.transform.position = new Vector3(pos.x, pos.y, -1);
        _character.GetComponent<SphereCollider>().enabled = true;
    }

    public void AddLine(Vector3 pos) {
        _character.GetComponent<SphereCollider>().enabled = false;
        // Appends after the existing vertices at z = -0.5: a line of 3 points gets its new point
        // at index 3.
        int n = _line.positionCount;
        _line.SetVertexCount(n + 1);
        _line.SetPosition(n, new Vector3(pos.x, pos.y, -0.5f));
    }
#endregion puzzle
#region function
    private void Move_Near_Charater(Vector3 curPostion) {
        // Moves only to a cell exactly one unit from the end marker in the xy plane: with the end
        // at (3,3), a snapped (3,4) moves and (4,4), at about 1.41, does not.
        float distance = Vector3.Distance(new Vector3(curPostion.x, curPostion.y, 0), new Vector3(_end.transform.position.x, _end.transform.position.y, 0));
        if (distance == 1 && _isMoveable)
            _character.transform.position = curPostion;
    }

    private void Move_Free_Charater(Vector3 curPostion) {
        // Skips the adjacency and _isMoveable checks; used when the touched block's _pointNum is
        // not -1.
        _character.transform.position = curPostion;
    }

    private Vector3 SanpPosion(Vector3 posion) {
        // Rounds to the nearest grid cell and drops z; Mathf.Round sends halves to the even
        // number, so 2.5 gives 2 and 3.5 gives 4.
        return new Vector3(Mathf.Round(posion.x), Mathf.Round(posion.y), 0);
    }

    private Vector3 Screen2World(Vector3 pos) {
        // Inside this class this private copy hides the public base method of the same name, with
        // the same conversion.
        Vector3 temp = new Vector3(pos.x, pos.y, -Camera.main.transform.position.z);
        return Camera.main.ScreenToWorldPoint(temp);
    }
#endregion function
#region Condition_check
    // 라인 렌더러 랜덤 생상 선정 함수
    private void SetRandMatColor() {
        // Random.Range with ints excludes the upper bound, so the index is 0 to 4; the touch point
        // gets the same color at alpha 128.
        int i = Random.Range(0, 5);
        _mat.SetColor("_Color", _Color[i]);
        _mat_touchPoint.color = new Color32(_Color[i].r, _Color[i].g, _Color[i].b, 128);
        _mat_start_end.color = _mat.color;
    }

    // 게임 클리어 체크
    private void CheckClear() {
        // Runs on OnStageWin; the vibration comes before the win sequence starts.
        Dradetix_Vibration.Vibrate(15);
        Win();
    }
#endregion

#region check_result
    public override void Win() {
        // The hint line is cleared before the base win chain starts; the drawn line and markers
        // are then hidden while the shadow plays its clear animation.
        _lineHint.positionCount = 0;
        base.Win();
        _shadow.GetComponent<Animator>().SetTrigger("Clear");
        _line.gameObject.SetActive(false);
        _start.SetActive(false);
        _end.SetActive(false);
        _hintEnd.SetActive(false);
    }
#endregion
#region input
    public override void AddTouchListener() {
        // The handlers are anonymous delegates added once from Awake.
        InputTouch.onTouchDown += delegate (Vector3 pos) {
            // Accepts only touches inside the screen width and height.
            if (pos.x < Screen.width * 1f && pos.y < Screen.height * 1f) {
                Vector3 world = Screen2World(pos);
                ray = Camera.main.ScreenPointToRay(pos);
                // Only colliders on the Dot layer within 100 units are hit, so the Home branch
                // needs its object on that layer too.
                if (Physics.Raycast(ray, out hit, 100f, 1 << LayerMask.NameToLayer("Dot"))) {
                    if (hit.collider.tag == "Dot") {
                        _isOndraw = true;
                        _touchPoint.SetActive(true);
                        _touchPoint.transform.position = world;
                        // Blocks with _pointNum -1, which includes every block placed by LoadStage
                        // and LoadEditBlock, allow only the adjacent move.
                        if (hit.collider.gameObject.GetComponent<F_BaseBlcokManager>()._pointNum == -1)
                            Move_Near_Charater(SanpPosion(world));
                        else
                            Move_Free_Charater(SanpPosion(world));
                    }
                    else if (hit.collider.tag == "Home") {
                        Singleton<PopUp_Manager>.Instance.Go_Depth0_HomeBtn();
                    }
                }
            }
        };

        InputTouch.onTouchMove += delegate (Vector3 pos) {
            Vector3 world = Screen2World(pos);
            // The character follows the finger one step at a time even when the drag did not start
            // on a dot; only the touch marker depends on _isOndraw.
            Move_Near_Charater(SanpPosion(world));
            if (_isOndraw) {
                _touchPoint.transform.position = world;
            }
        };

        InputTouch.onTouchUp += delegate (Vector3 pos) {
            // Ends drawing and hides the marker; the path built so far is kept.
            _isOndraw = false;
            _touchPoint.SetActive(false);
        };
    }
#endregion input
}
