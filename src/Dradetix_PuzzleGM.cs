/*
 * Base game manager for a stage-based puzzle: it tracks the selected level and stage in the shared
 * player data, advances progress after a win and drives the reward, result and achievement popups.
 * Win starts StageRewardPopup, which either shows the stage reward popup or goes straight to
 * ResultPopup. In the reward case, the OnStageReward event leads to GetStageReward and then to
 * ResultPopup. ResultPopup updates level, stage and unlock counts, saves, then shows the result
 * popup with star and confetti effects. LoadStage stores _dataIndex and calls the virtual hooks
 * InitMenuBtn and InitAttributes, which subclasses fill in, before refreshing the labels.
 */
using System.Collections;
using BF;
using UnityEngine;
using UnityEngine.UI;

public class Dradetix_PuzzleGM : MonoBehaviour {

    /// <summary>
    /// Receives the reward slot and level from StageRewardPopup before the stage reward popup is
    /// shown.
    /// </summary>
    public P3_StageRewardManager _stageRewardManager;

    [Header("[PopUp]")]
    public GameObject _resultPop;
    public GameObject _stageRewardPop;
    public GameObject _helpPop;
    public GameObject _commingSoonPop;
    public GameObject _freeHintPop;
    public GameObject _moreGamesPop;
    public GameObject _unLockingPop;
    public GameObject _dailyRewardPop;

    [Header("[Text]")]
    public Text _curLevel;
    public Text _curStage;
    public Text _hintNumText;
    public Text _playtimeText;
    public Text _lifeText;

    [Header("[Setting]")]
    public int _stagelimit = 49; // 마지막 스테이지 수
    /// <summary>
    /// Compared with the zero-based _selectlevel; at this value ResultPopup no longer moves on to a
    /// next level.
    /// </summary>
    public int _levlelimit = 5; // 마지막 레벨 수

    [Header("[Effect]")]
    public ParticleSystem _clickEft;
    public GameObject _starEft;
    public GameObject _confettiEft;

    /// <summary>
    /// Shared with subclasses, which fill them during touch raycasts.
    /// </summary>
    public Ray ray;
    public RaycastHit hit;

    /// <summary>
    /// Table index of the stage being played; set by LoadStage and reused by Retry.
    /// </summary>
    public int _dataIndex;
    public int _playTime;
    public int _life;
    public int _curDataIndex;

#region event
    public virtual void Awake() {
        // Touch handlers are added here, once per component life, not in OnEnable.
        AddTouchListener();
    }

    private void Start() {
        Dradetix_Popup.instance.ShowSub(_moreGamesPop);
    }

    public virtual void OnEnable() {
        // Each subscription is paired with a removal in OnDisable; GetStageReward and RefreshTime
        // are reached only through these events.
        EventManager.OnStageReward += GetStageReward;
        EventManager.OnChangedHint += RefreshText;
        EventManager.OnCheckEverySecound += RefreshTime;

        EventManager.OnGPGSLogIn += ArchiveUpdate;

        EventManager.OnInputESC += HideEffect;

        EventManager.OnResultBtn_LoadNext += LoadNext;
        EventManager.OnResultBtn_Unlocking += UnlockingPop;
    }

    public virtual void OnDisable() {
        EventManager.OnStageReward -= GetStageReward;
        EventManager.OnChangedHint -= RefreshText;
        EventManager.OnCheckEverySecound -= RefreshTime;

        EventManager.OnGPGSLogIn -= ArchiveUpdate;

        EventManager.OnInputESC -= HideEffect;

        EventManager.OnResultBtn_LoadNext -= LoadNext;
        EventManager.OnResultBtn_Unlocking -= UnlockingPop;
    }

    public void UnlockingPop() {
        // Clears the star and confetti effects before the unlocking popup is shown.
        HideEffect();
        Dradetix_Popup.instance.Show(_unLockingPop);
    }
    public virtual void InitMenuBtn() {
    }
#endregion event
#region ui_event
    /// <summary>
    /// Stage is shown one-based, so stored stage 0 shows as 1; a hint count of zero shows the ad
    /// prompt instead of a number. Also runs on every OnChangedHint event.
    /// </summary>
    public void RefreshText() {
        int level = BF_DataManager.Instance.playerData._selectlevel;
        int stage = BF_DataManager.Instance.playerData._selectStage + 1;

        _curLevel.text = "Lv " + BF_DataManager.Instance.playerData._levelInfo[level].LevelID.ToString();
        _curStage.text = stage.ToString();
        if (BF_DataManager.Instance.playerData._hintsNum == 0) {
            _hintNumText.text = "Free AD";
        }
        else {
            _hintNumText.text = BF_DataManager.Instance.playerData._hintsNum.ToString();
        }
        _lifeText.text = _life.ToString();
    }

    public virtual void RefreshTime() {
    }

    public void HideEffect() {
        _starEft.SetActive(false);
        _confettiEft.SetActive(false);
    }
#endregion
#region function
    /// <summary>
    /// Handles OnStageReward: consumes the item of reward slot i and marks it used, so
    /// StageRewardPopup skips it later. It refreshes the hint label through SetChangedHint, then
    /// continues to ResultPopup after 0.125 s.
    /// </summary>
    public void GetStageReward(int level, int i) {
        ItemManager.ItemUse(BF_DataManager.Instance.playerData._stage_reward[level, i].ID1);
        BF_DataManager.Instance.playerData._stage_reward[level, i].Used = true;
        EventManager.SetChangedHint();
        StartCoroutine(ResultPopup(0.125f));
    }

    /// <summary>
    /// Progress is updated and saved before the wait, so the saved data already points at the next
    /// stage when the popup appears.
    /// </summary>
    public IEnumerator ResultPopup(float time) {
        // Captured before any increment, so the unlock count and next-level writes below refer to
        // the level just cleared.
        int level = BF_DataManager.Instance.playerData._selectlevel;

        // Last stage of a level: with the defaults, clearing stage 49 of level 2 records level 2's
        // achievement and moves to level 3, stage 0. It also sets level 2's unlock count to 50 and
        // unlocks level 3 if it was locked.
        if (BF_DataManager.Instance.playerData._selectStage == _stagelimit) {
            ArchiveCheck(BF_DataManager.Instance.playerData._selectlevel); // 구글 플레이 아카이브
            if (BF_DataManager.Instance.playerData._selectlevel < _levlelimit) {
                BF_DataManager.Instance.playerData._selectlevel++;
                BF_DataManager.Instance.playerData._selectStage = 0;

                BF_DataManager.Instance.playerData._levelInfo[level].unLockedStageNum = _stagelimit + 1;
                if (BF_DataManager.Instance.playerData._levelInfo[level + 1].islock) {
                    BF_DataManager.Instance.playerData._levelInfo[level + 1].islock = false;
                    _resultPop.GetComponent<ResultPop_Manager>().SetBtn_LoadLevelClear();
                }
                else {
                    _resultPop.GetComponent<ResultPop_Manager>().SetBtn_LoadNext();
                }
            }
            else if (BF_DataManager.Instance.playerData._selectlevel == _levlelimit) {
                BF_DataManager.Instance.playerData._levelInfo[level].unLockedStageNum = 50;
            }
        }
        else {
            // Unlocks one more stage only when the cleared stage is the newest unlocked one: with
            // an unlock count of 3, clearing stage 3 gives 4, while replaying stage 1 leaves it at
            // 3.
            if (BF_DataManager.Instance.playerData._levelInfo[level].unLockedStageNum < _stagelimit && BF_DataManager.Instance.playerData._selectStage == BF_DataManager.Instance.playerData._levelInfo[level].unLockedStageNum) {
                BF_DataManager.Instance.playerData._levelInfo[level].unLockedStageNum++;
            }
            BF_DataManager.Instance.playerData._selectStage++;
            _resultPop.GetComponent<ResultPop_Manager>().SetBtn_LoadNext();
        }
        BF_DataManager.Instance.SavePlayerLocalData();
        yield return new WaitForSeconds(time);
        Dradetix_Popup.instance.Show(_resultPop);

        // star Effect Start
        _starEft.GetComponent<starFxController>().Reset();
        // Reset restarts the star animation before the effect object is reactivated.
        _starEft.SetActive(true);
        _confettiEft.SetActive(true);

    }

    private void Show_DailyPop() {
        Dradetix_Popup.instance.ShowSub(_dailyRewardPop);
    }
    /// <summary>
    /// Runs on OnGPGSLogIn: for each of the first 10 levels whose unlock count is 50, it schedules
    /// that level's achievement after 0.5 s. Table rows are one-based, so level 0 uses row 1.
    /// </summary>
    public void ArchiveUpdate() {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return;
        }
        for (int i = 0; i < 10; i++)
            if (BF_DataManager.Instance.playerData._levelInfo[i].unLockedStageNum == 50) // 언락 완료 시
                StartCoroutine(ArchiveCheck(0.5f, BF_Table.Instance.GetTblGPGS(i + 1).gpgsID));

    }
    public IEnumerator ArchiveCheck(float time, string id) {
        yield return new WaitForSeconds(time);
        Singleton<GPGS>.Instance.UnlockAchievement(id); // 아카이브 달성
    }

    public void ArchiveCheck(int level) {
        // Levels 10 and above have no achievement; the isArcheved flag limits each level to one
        // unlock call.
        if (level >= 10)
            return;
        if (!BF_DataManager.Instance.playerData._levelInfo[level].isArcheved) {
            Singleton<GPGS>.Instance.UnlockAchievement(BF_Table.Instance.GetTblGPGS(level + 1).gpgsID); // 아카이브 달성
            BF_DataManager.Instance.playerData._levelInfo[level].isArcheved = true;
        }
    }

    public virtual void LoadNext() {
        // GetDataindex runs before LoadStage and reads the selection that ResultPopup already
        // advanced.
        HideEffect();
        LoadStage(GetDataindex());
        EventManager.SetCloseWinPop();
    }

    public virtual void LoadStage(int n) {
        // The index is stored before the hooks so overrides can read it, and RefreshText runs last
        // to show the new selection.
        _dataIndex = n;
        InitMenuBtn();
        Singleton<PopUp_Manager>.Instance._menu = Menu.Depth3_game;
        InitAttributes(n);
        RefreshText();
    }

    public virtual void Retry() {
        LoadStage(_dataIndex);
    }

    public virtual void InitAttributes(int n) {
    }
#endregion function
#region puzzle
    // 입력된 stage 번호에 해당하는 Data index를 return합니다.
    public int GetDataindex() {
        // With the defaults, the coming-soon popup appears only after the final stage: level 5,
        // stage 49 and unlock count 50. The table lookup still runs and returns that stage's
        // index.
        int level = BF_DataManager.Instance.playerData._selectlevel;
        int stage = BF_DataManager.Instance.playerData._selectStage;
        int u = BF_DataManager.Instance.playerData._levelInfo[level].unLockedStageNum;
        if (level == _levlelimit && stage + 1 == u && stage == _stagelimit) {
            Dradetix_Popup.instance.Show(_commingSoonPop);
        }
        return BF_Table.Instance.GetTblLevel(level).stage[stage];
    }

    public virtual void Win()

    {
        // 사운드
        Dradetix_SoundManager.instance.SuccessSnd();

        // Both branches of StageRewardPopup add a 1.5 s delay before the next popup.
        StartCoroutine(StageRewardPopup(1.5f));
    }

    /// <summary>
    /// Raises SetClearStage at once, then searches the level's five reward slots for an unused
    /// reward on this stage. Only the first match is shown, and the result popup is then left to
    /// GetStageReward.
    /// </summary>
    public IEnumerator StageRewardPopup(float time) {
        int level = BF_DataManager.Instance.playerData._selectlevel;
        int stage = BF_DataManager.Instance.playerData._selectStage;
        int notResulpop = 0;
        EventManager.SetClearStage(); // 이벤트 매니저로 타일바꾸기 

        for (int i = 0; i < 5; i++) {
            if (BF_DataManager.Instance.playerData._stage_reward[level, i].stg == stage && !BF_DataManager.Instance.playerData._stage_reward[level, i].Used) {
                _stageRewardManager._n = i;
                _stageRewardManager._level = level;
                yield return new WaitForSeconds(time);
                Dradetix_Popup.instance.Show(_stageRewardPop);
                notResulpop++;
                break;
            }
        }
        // No reward matched, so the result popup follows directly.
        if (notResulpop == 0) {
            StartCoroutine(ResultPopup(1.5f));
        }
    }

    public Vector3 Screen2World(Vector3 pos) {
        // The negated camera z becomes the depth: a camera at z = -10 gives a depth of 10, placing
        // the point on the z = 0 plane when the camera looks along +z.
        Vector3 temp = new Vector3(pos.x, pos.y, -Camera.main.transform.position.z);
        return Camera.main.ScreenToWorldPoint(temp);
    }

    public virtual void AddTouchListener() {

    }
#endregion
}
