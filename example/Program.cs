// Plays the engine's part: loads the stage scene as Unity would, runs its frames, and shows a
// stage loaded, drawn by touch and cleared. The stage-select screen is not part of this code, so
// the stage is loaded as it would load it.
using System;
using System.IO;
using System.Linq;
using BF;
using UnityEngine;

Application.persistentDataPath = Directory.CreateTempSubdirectory("fill-").FullName;
Fill_GM gm = StageScene.Build();
Host.Frame();
Console.WriteLine($"Start: more-games popup open {gm._moreGamesPop.activeSelf}");
gm._moreGamesPop.GetComponent<Dradetix_MoregamePopManager>()._CloseBtn.onClick.Invoke();
Console.WriteLine($"Close button: more-games popup open {gm._moreGamesPop.activeSelf}");

PlayerData data = BF_DataManager.Instance.playerData;
EventManager.SetLoadStage(gm.GetDataindex());
Host.Run(1);
Show("Loaded");
Console.WriteLine($"Help popup open {gm._helpPop.activeSelf}");

Vector3[] dots = BF_Table.Instance.GetTblDots(gm._dataIndex).DotPositions;
StageScene.Draw(dots);
var line = Enumerable.Range(0, gm._line.positionCount).Select(i => gm._line.GetPosition(i));
Console.WriteLine($"Drawn by touch: line {string.Join(" ", line)}");
Host.Run(1.5f);
var result = gm._resultPop.GetComponent<ResultPop_Manager>();
Console.WriteLine($"Cleared: vibrations {Handheld.vibrations}, shadow \"{gm._shadow.GetComponent<Animator>().lastTrigger}\", result popup open {gm._resultPop.activeSelf}, Next shown {result._nextBtn.gameObject.activeSelf}, stars {gm._starEft.activeSelf}");
Console.WriteLine($"Saved: {File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerData.json")).Substring(0, 60)}...");
Console.WriteLine($"Progress: level {data._selectlevel + 1} stage {data._selectStage + 1}, newest unlocked stage {data._levelInfo[0].unLockedStageNum + 1}");

result._nextBtn.onClick.Invoke();
Host.Frame();
Show("Next");
Console.WriteLine($"Result popup open {gm._resultPop.activeSelf}");

void Show(string what) {
    Vector3[] points = BF_Table.Instance.GetTblDots(gm._dataIndex).DotPositions;
    Camera cam = gm._mainCamera.GetComponent<Camera>();
    Console.WriteLine($"{what}: level {data._selectlevel + 1} stage {data._selectStage + 1} -> Dots row {gm._dataIndex}: {Host.Active("BaseBlock").Length} tiles on {points.Length} dots, {Host.Active("FixedBlock").Length} fixed blocks");
    Console.WriteLine($"  camera {cam.transform.position} size {cam.orthographicSize}, start {gm._start.transform.position}, character {gm._character.transform.position}, line colour {(Color32)gm._mat.color}");
    Console.WriteLine($"  HUD \"{gm._curLevel.text}\" stage \"{gm._curStage.text}\" hints \"{gm._hintNumText.text}\", menu {Singleton<PopUp_Manager>.Instance._menu}");
}
