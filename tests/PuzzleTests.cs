/*
 * Plays the game's stage scene from start to finish through the host's frame loop. Each test
 * builds the scene with StageScene.Build and loads a stage by setting the player's selected level
 * and stage and raising the load event. It then drives input, buttons and time and checks tiles,
 * the line, popups, saved data and the stub counters. The constructor points persistentDataPath at
 * a new temporary folder, so saved data starts as a new player's. Load returns the table's dot
 * positions, which most tests use both as the expected tile layout and as the path to draw.
 */
using System.IO;
using System.Linq;
using BF;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the stage scene as the example builds it, with a new player's saved data.
/// </summary>
public class PuzzleTests {
    /// <summary>
    /// Replaced each time the scene is rebuilt, so tests read it after Reload or Build.
    /// </summary>
    private Fill_GM gm;

    /// <summary>
    /// Unloads what the previous test left before pointing saved data at an empty temp folder, so
    /// the scene built next reads no progress; the single Frame runs the scene once before the test
    /// body, which the first test relies on to find the more-games popup already open.
    /// </summary>
    public PuzzleTests() {
        Host.Unload();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        gm = StageScene.Build();
        Host.Frame();
    }

    /// <summary>
    /// A property, so each read goes through the data manager's current Instance rather than a
    /// reference taken earlier.
    /// </summary>
    private static PlayerData Data => BF_DataManager.Instance.playerData;
    /// <summary>
    /// Copies the drawn line's vertices; the first one is the start vertex, equal to dots[0] in the
    /// drag test.
    /// </summary>
    private Vector3[] Line => Enumerable.Range(0, gm._line.positionCount).Select(i => gm._line.GetPosition(i)).ToArray();
    /// <summary>
    /// Positions in Host.Active's order, which tests compare directly with the table's dot order.
    /// </summary>
    private static Vector3[] Tiles(string name = "BaseBlock") => Host.Active(name).Select(t => t.transform.position).ToArray();
    private static Vector3 P(float x, float y) => new Vector3(x, y, 0);

    /// <summary>
    /// Rebuilds without touching persistentDataPath, so the new scene reads back what the previous
    /// one saved.
    /// </summary>
    private void Reload() {
        Host.Unload();
        gm = StageScene.Build();
        Host.Frame();
    }

    /// <summary>
    /// The load event gets the index gm computes from the selection just written, and the returned
    /// dots come from the table row gm._dataIndex holds after the frame.
    /// </summary>
    private Vector3[] Load(int level, int stage) {
        Data._selectlevel = level;
        Data._selectStage = stage;
        EventManager.SetLoadStage(gm.GetDataindex());
        Host.Frame();
        return BF_Table.Instance.GetTblDots(gm._dataIndex).DotPositions;
    }

    /// <summary>
    /// Raises the win event instead of drawing a path, then runs 3, past the 1.5 after which other
    /// tests see the result popup open.
    /// </summary>
    private void Win() {
        EventManager.SetStageWin();
        Host.Run(3);
    }

    [Fact]
    public void Start_opens_more_games_and_its_close_button_closes_it() {
        Assert.True(gm._moreGamesPop.activeSelf);
        gm._moreGamesPop.GetComponent<Dradetix_MoregamePopManager>()._CloseBtn.onClick.Invoke();
        Assert.False(gm._moreGamesPop.activeSelf);
    }

    [Fact]
    public void Load_stage_lays_tiles_frames_camera_and_opens_help_the_first_time_only() {
        // Stage 0 has no holes, so it gets no fixed blocks.
        Vector3[] dots = Load(0, 0);
        Assert.Equal(dots, Tiles());
        Assert.Empty(Tiles("FixedBlock"));
        Assert.Equal((new Vector3(5, 5, -10), 6.5f), (Camera.main.transform.position, Camera.main.orthographicSize));
        Assert.Equal(new Vector3(4, 4, -1), gm._start.transform.position);
        Assert.Equal(P(4, 4), gm._character.transform.position);
        // The hint line starts with one vertex on the start cell, the same cell as the character.
        Assert.Equal((1, P(4, 4)), (gm._lineHint.positionCount, gm._lineHint.GetPosition(0)));
        Assert.Contains((Color32)gm._mat.color, gm._Color);
        Assert.Equal(new[] { "Lv 1", "1", "3" }, new[] { gm._curLevel.text, gm._curStage.text, gm._hintNumText.text });
        Assert.Equal(Menu.Depth3_game, Singleton<PopUp_Manager>.Instance._menu);
        // Help opens between 0.4 and 0.5 after the first load; after Retry a run of 1 leaves it
        // closed.
        Host.Run(0.4f);
        Assert.False(gm._helpPop.activeSelf);
        Host.Run(0.1f);
        Assert.True(gm._helpPop.activeSelf);
        gm._helpPop.SetActive(false);
        gm.Retry();
        Host.Run(1);
        Assert.False(gm._helpPop.activeSelf);
    }

    [Fact]
    public void Stage_with_holes_gets_fixed_blocks_on_exactly_the_empty_cells_of_its_bounding_box() {
        Load(0, 1);
        // Fixed blocks sit at z 0.5, listed in Host.Active's order.
        Assert.Equal(new[] { new Vector3(3, 2, 0.5f), new Vector3(3, 3, 0.5f), new Vector3(5, 3, 0.5f), new Vector3(5, 4, 0.5f) }, Tiles("FixedBlock"));
    }

    [Fact]
    public void Camera_size_follows_the_stage_width() {
        Load(0, 3);
        // Compared with stage 0 (6.5), this wider stage needs size 10 and is centred lower, at y
        // 1.5.
        Assert.Equal((new Vector3(5, 1.5f, -10), 10f), (Camera.main.transform.position, Camera.main.orthographicSize));
    }

    [Fact]
    public void Dragging_through_neighbouring_tiles_adds_a_vertex_for_each() {
        Vector3[] dots = Load(0, 0);
        StageScene.Draw(dots.Take(4).ToArray());
        // Four dots give five vertices: the start vertex, then each dot drawn.
        Assert.Equal(dots.Take(4).Prepend(dots[0]), Line.Select(v => P(v.x, v.y)));
    }

    [Fact]
    public void Diagonal_and_far_tiles_are_refused_and_release_hides_the_touch_point() {
        Load(0, 0);
        // Each input is followed by a frame or a run so the scene sees it.
        Host.Press(StageScene.ToScreen(P(4, 4)));
        Host.Frame();
        Assert.True(gm._touchPoint.activeSelf);
        // (5,5) is diagonal to the start and (6,4) is two cells away; neither is added, so the
        // line keeps its two start vertices and the character stays on (4,4).
        foreach (Vector3 p in new[] { P(5, 5), P(6, 4) }) {
            Host.Move(StageScene.ToScreen(p));
            Host.Run(0.1f);
        }
        Assert.Equal((2, P(4, 4)), (gm._line.positionCount, gm._character.transform.position));
        Host.Release();
        Host.Frame();
        Assert.False(gm._touchPoint.activeSelf);
    }

    [Fact]
    public void Pressing_a_drawn_tile_cuts_the_line_back_to_it() {
        Vector3[] dots = Load(0, 0);
        StageScene.Draw(dots.Take(5).ToArray());
        // Drawing dots[1] again cuts the line back to it: the start vertex, dots[0] and dots[1]
        // give three vertices, the kept tiles number 1 and 2 and the cut ones -1.
        StageScene.Draw(dots[1]);
        Assert.Equal(3, gm._line.positionCount);
        Assert.Equal(new[] { 1, 2, -1, -1, -1 }, Host.Active("BaseBlock").Take(5).Select(t => t.GetComponent<F_BaseBlcokManager>()._pointNum));
    }

    [Fact]
    public void A_line_through_every_dot_clears_the_stage_and_saves_progress() {
        // Drawing every dot wins at once: one vibration, one success sound, the line and markers
        // hidden, and Clear triggered on the shadow and every tile.
        StageScene.Draw(Load(0, 0));
        Assert.Equal(1, Handheld.vibrations);
        Assert.Equal("success", Dradetix_SoundManager.instance._audioSource.played.Single().name);
        Assert.False(gm._line.gameObject.activeSelf || gm._start.activeSelf || gm._end.activeSelf);
        Assert.Equal("Clear", gm._shadow.GetComponent<Animator>().lastTrigger);
        Assert.All(Host.Active("BaseBlock"), t => Assert.Equal("Clear", t.GetComponent<Animator>().lastTrigger));
        // The result popup and both effects wait until between 1.4 and 1.5.
        Host.Run(1.4f);
        Assert.False(gm._resultPop.activeSelf);
        Host.Run(0.1f);
        Assert.True(gm._resultPop.activeSelf && gm._starEft.activeSelf && gm._confettiEft.activeSelf);
        Assert.Equal(1, gm._starEft.GetComponent<starFxController>()._resetCount);
        // The reloaded data shows the selection moved to stage 1 and one more unlocked stage.
        Reload();
        Assert.Equal((1, 1), (Data._selectStage, Data._levelInfo[0].unLockedStageNum));
    }

    [Fact]
    public void An_unclaimed_stage_reward_comes_first_and_claiming_it_adds_a_hint() {
        // This stage's reward is unclaimed, so at 1.5 its popup shows instead of the result;
        // claiming it raises hints from the new player's 3 to 4, and the result opens 0.2 later.
        Load(0, 4);
        EventManager.SetStageWin();
        Host.Run(1.5f);
        Assert.True(gm._stageRewardPop.activeSelf);
        Assert.False(gm._resultPop.activeSelf);
        gm._stageRewardManager._getBtn.onClick.Invoke();
        Assert.Equal((4, true, "4"), (Data._hintsNum, Data._stage_reward[0, 0].Used, gm._hintNumText.text));
        Host.Run(0.2f);
        Assert.True(gm._resultPop.activeSelf);
        Assert.False(gm._stageRewardPop.activeSelf);
    }

    [Fact]
    public void Stage_50_unlocks_the_next_level_and_reports_its_achievement_once() {
        // Unlocking up to 49 makes stage index 49 playable; clearing it unlocks level 1 and moves
        // the selection to its stage 0.
        Data._levelInfo[0].unLockedStageNum = 49;
        Load(0, 49);
        Win();
        var result = gm._resultPop.GetComponent<ResultPop_Manager>();
        Assert.Equal((false, 1, 0), (Data._levelInfo[1].islock, Data._selectlevel, Data._selectStage));
        // On the first clear the unlocking button replaces Next; after a second clear of the same
        // stage Next shows instead, and the achievement has still been reported only once.
        Assert.Equal((false, true), (result._nextBtn.gameObject.activeSelf, result._unlockingBtn.gameObject.activeSelf));
        result._unlockingBtn.onClick.Invoke();
        Assert.True(gm._unLockingPop.activeSelf);
        Assert.False(gm._resultPop.activeSelf);
        Load(0, 49);
        Win();
        Assert.Equal((true, false), (result._nextBtn.gameObject.activeSelf, result._unlockingBtn.gameObject.activeSelf));
        Assert.Equal(("achievement_level_1", 100.0), Social.reported.Single());
    }

    [Fact]
    public void Last_level_clear_marks_it_complete_and_Next_opens_coming_soon() {
        // Clearing stage 49 of level 5 sets its unlock count to 50, and Next opens coming soon
        // instead of loading a stage.
        Load(5, 49);
        Win();
        Assert.Equal(50, Data._levelInfo[5].unLockedStageNum);
        gm._resultPop.GetComponent<ResultPop_Manager>()._nextBtn.onClick.Invoke();
        Assert.True(gm._commingSoonPop.activeSelf);
    }

    [Fact]
    public void Next_loads_the_next_stage_and_Retry_reloads_the_same() {
        // Next from stage 0 lays table row 2 and shows stage 2; Retry after three dots lays the
        // same tiles and leaves only the two start vertices.
        Load(0, 0);
        Win();
        gm._resultPop.GetComponent<ResultPop_Manager>()._nextBtn.onClick.Invoke();
        Host.Frame();
        Vector3[] dots = BF_Table.Instance.GetTblDots(2).DotPositions;
        Assert.False(gm._resultPop.activeSelf);
        Assert.Equal(dots, Tiles());
        Assert.Equal("2", gm._curStage.text);
        StageScene.Draw(dots.Take(3).ToArray());
        gm.Retry();
        Host.Frame();
        Assert.Equal(dots, Tiles());
        Assert.Equal(2, gm._line.positionCount);
    }

    [Fact]
    public void Reset_puts_the_line_on_the_start_and_vibrates_once_within_a_second() {
        // ResetPos vibrates once, and with ReDrawAll and a frame it leaves the line on its two
        // start vertices; another ResetPos after a run of 1 counts a second vibration.
        Vector3[] dots = Load(0, 0);
        StageScene.Draw(dots.Take(4).ToArray());
        gm.ResetPos();
        gm.ReDrawAll();
        Host.Frame();
        Assert.Equal((1, 2, P(4, 4)), (Handheld.vibrations, gm._line.positionCount, gm._character.transform.position));
        Host.Run(1);
        gm.ResetPos();
        Assert.Equal(2, Handheld.vibrations);
    }

    [Fact]
    public void A_hint_shows_four_dots_with_a_sound_each_and_spends_one() {
        Vector3[] dots = Load(0, 0);
        // The hint line grows from its one start vertex to the first four dots within 0.5, with
        // one hint sound for each of the three dots added, and spends one of the three hints.
        gm.Hint();
        Host.Run(0.5f);
        Assert.Equal(dots.Take(4), Enumerable.Range(0, gm._lineHint.positionCount).Select(i => gm._lineHint.GetPosition(i)));
        Assert.Equal(3, Dradetix_SoundManager.instance._audioSource.played.Count(c => c.name == "hint"));
        Assert.Equal((2, "2"), (Data._hintsNum, gm._hintNumText.text));
    }

    [Fact]
    public void Hints_stop_at_the_dot_count_and_are_not_spent_once_every_dot_shows() {
        // Hints carry over between the stages: 10 become 7 after stage 0's nine dots and 5 after
        // stage 1's eight, fewer than the four asked for each time, since a hint made once every
        // dot shows costs nothing.
        Data._hintsNum = 10;
        foreach ((int stage, int dots, int left) in new[] { (0, 9, 7), (1, 8, 5) }) {
            Load(0, stage);
            for (int i = 0; i < 4; i++) {
                gm.Hint();
                Host.Run(0.5f);
            }
            Assert.Equal((dots, left), (gm._lineHint.positionCount, Data._hintsNum));
        }
    }

    [Fact]
    public void Without_hints_the_HUD_reads_Free_AD_and_a_hint_opens_the_free_hint_popup() {
        // With no hints, Hint opens the free hint popup instead of spending.
        Data._hintsNum = 0;
        Load(0, 0);
        Assert.Equal("Free AD", gm._hintNumText.text);
        gm.Hint();
        Assert.True(gm._freeHintPop.activeSelf);
    }

    [Fact]
    public void Completed_levels_are_reported_after_sign_in_but_not_offline() {
        // Level 0 fully unlocked and saved is reported at 100 within 0.5 of the reload; a scene
        // built while NotReachable reports nothing within 1.
        Data._levelInfo[0].unLockedStageNum = 50;
        BF_DataManager.Instance.SavePlayerLocalData();
        Reload();
        Host.Run(0.5f);
        Assert.Equal(("achievement_level_1", 100.0), Social.reported.Single());
        Host.Unload();
        Application.internetReachability = NetworkReachability.NotReachable;
        gm = StageScene.Build();
        Host.Run(1);
        Assert.Empty(Social.reported);
    }

    [Fact]
    public void Escape_hides_the_star_and_confetti_effects() {
        // Escape reaches the scene as a key for one frame.
        Load(0, 0);
        Win();
        Assert.True(gm._starEft.activeSelf);
        Host.Key(KeyCode.Escape);
        Host.Frame();
        Assert.False(gm._starEft.activeSelf || gm._confettiEft.activeSelf);
    }

    [Fact]
    public void Tapping_Home_goes_to_the_home_menu() {
        Load(0, 0);
        // A tap is drawn as a one-point path on the Home object's position.
        StageScene.Draw(Host.Active("Home")[0].transform.position);
        Assert.Equal(Menu.Depth0_home, Singleton<PopUp_Manager>.Instance._menu);
    }

    [Fact]
    public void Editor_lays_the_grid_moves_the_start_and_toggles_edit_mode() {
        // The editor lays 132 tiles and puts the start on (3,3); one move up and one right take it
        // to (4,4) and give the line two vertices.
        gm.LoadEditBlock();
        Host.Frame();
        Assert.Equal(132, Tiles().Length);
        Assert.Equal((new Vector3(6, 6, -10), 10f), (Camera.main.transform.position, Camera.main.orthographicSize));
        Assert.Equal(new Vector3(3, 3, -1), gm._start.transform.position);
        gm.Move_Up();
        gm.Move_Right();
        Host.Frame();
        Assert.Equal((new Vector3(4, 4, -1), 2), (gm._start.transform.position, gm._line.positionCount));
        gm.EditmodToggle();
        Assert.False(gm._isEditMode);
    }

    [Fact]
    public void A_path_drawn_in_edit_mode_does_not_win_and_its_export_loads_back_as_the_same_puzzle() {
        // Stage 0 is loaded first, then the editor in edit mode; the nine-cell path adds nine
        // vertices to the start's one without a win vibration.
        Load(0, 0);
        gm.LoadEditBlock();
        gm.SetMode(true);
        Host.Frame();
        Vector3[] path = { P(3, 3), P(4, 3), P(5, 3), P(5, 4), P(4, 4), P(3, 4), P(3, 5), P(4, 5), P(5, 5) };
        StageScene.Draw(path);
        Assert.Equal((10, 0), (gm._line.positionCount, Handheld.vibrations));
        // ExportDot writes export.txt, which becomes Dots.csv next to copies of the GPGS and Level
        // tables in a new folder; pointing Resources.folder there and rebuilding makes level 0,
        // stage 0 load back as exactly that path.
        gm.ExportDot();
        string tables = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(tables, "Table"));
        foreach (string table in new[] { "GPGS.csv", "Level.csv" })
            File.Copy(Path.Combine(Resources.folder, "Table", table), Path.Combine(tables, "Table", table));
        File.Copy("export.txt", Path.Combine(tables, "Table", "Dots.csv"));
        Host.Unload();
        Resources.folder = tables;
        gm = StageScene.Build();
        Host.Frame();
        Assert.Equal(path, Load(0, 0));
        Assert.Equal(path, Tiles());
    }
}
