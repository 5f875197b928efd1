using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage scene as the Unity scene holds it, built in code with every inspector field wired
/// before the host's first frame wakes it; and the player's touches on it.
/// </summary>
public static class StageScene {
    public static Fill_GM Build() {
        var cam = Add<Camera>("Main Camera");
        cam.gameObject.tag = "MainCamera";
        cam.transform.position = new Vector3(6, 6, -10);
        cam.orthographicSize = 10;

        Add<InputTouch>("InputTouch");
        Add<Dradetix_Popup>("Dradetix_Popup");
        var sound = Add<Dradetix_SoundManager>("Dradetix_SoundManager");
        sound._audioSource = sound.gameObject.AddComponent<AudioSource>();
        sound._successSnd = new AudioClip { name = "success" };
        sound._hintSnd = new AudioClip { name = "hint" };
        Add<PopUp_Manager>("PopUp_Manager");
        Add<GPGS>("GPGS");
        var home = Add<BoxCollider>("Home").gameObject;
        home.tag = "Home";
        home.layer = LayerMask.NameToLayer("Dot");
        home.transform.position = new Vector3(2, 10, 0);

        var baseBlock = Go("BaseBlock", false);
        baseBlock.tag = "Dot";
        baseBlock.layer = LayerMask.NameToLayer("Dot");
        baseBlock.AddComponent<BoxCollider>();
        baseBlock.AddComponent<Animator>();
        baseBlock.AddComponent<F_BaseBlcokManager>();
        Add<ObjectPool>("ObjectPool")._prefabs = new[] { baseBlock, Go("FixedBlock", false) };

        var gm = Add<Fill_GM>("Fill_GM");
        gm._mainCamera = cam.gameObject;
        gm._character = Add<SphereCollider>("Character").gameObject;
        gm._character.AddComponent<Rigidbody>();
        gm._start = Go("Start");
        gm._end = Go("End");
        gm._touchPoint = Go("TouchPoint", false);
        gm._shadow = Add<Animator>("Shadow").gameObject;
        gm._hintEnd = Go("HintEnd", false);
        gm._line = Add<LineRenderer>("Line");
        gm._lineHint = Add<LineRenderer>("LineHint");
        gm._mat = new Material();
        gm._mat_start_end = new Material();
        gm._mat_touchPoint = new Material();
        gm._Color = new[] { new Color32(255, 94, 91, 255), new Color32(255, 190, 11, 255), new Color32(58, 200, 120, 255), new Color32(51, 153, 255, 255), new Color32(178, 102, 255, 255) };
        gm._rootEft = Go("RootEft");

        gm._curLevel = Add<Text>("CurLevel");
        gm._curStage = Add<Text>("CurStage");
        gm._hintNumText = Add<Text>("HintNum");
        gm._playtimeText = Add<Text>("PlayTime");
        gm._lifeText = Add<Text>("Life");
        gm._clickEft = Add<ParticleSystem>("ClickEft");
        gm._starEft = Add<starFxController>("StarEft", false).gameObject;
        gm._confettiEft = Go("ConfettiEft", false);

        var result = Add<ResultPop_Manager>("ResultPop", false);
        result._nextBtn = Add<Button>("NextBtn");
        result._unlockingBtn = Add<Button>("UnlockingBtn");
        gm._resultPop = result.gameObject;
        gm._stageRewardManager = Add<P3_StageRewardManager>("StageRewardPop", false);
        gm._stageRewardManager._getBtn = Add<Button>("GetRewardBtn");
        gm._stageRewardPop = gm._stageRewardManager.gameObject;
        gm._helpPop = Add<P3_HelpManager>("HelpPop", false).gameObject;
        gm._commingSoonPop = Go("CommingSoonPop", false);
        gm._freeHintPop = Go("FreeHintPop", false);
        gm._unLockingPop = Go("UnLockingPop", false);
        gm._dailyRewardPop = Go("DailyRewardPop", false);
        var moreGames = Add<Dradetix_MoregamePopManager>("MoreGamesPop", false);
        moreGames._CloseBtn = Add<Button>("CloseBtn");
        moreGames._dailyRewardPop = gm._dailyRewardPop;
        gm._moreGamesPop = moreGames.gameObject;
        return gm;
    }

    public static Vector3 ToScreen(Vector3 world) {
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>
    /// Presses on the first point, drags through the others a frame each, and releases.
    /// </summary>
    public static void Draw(params Vector3[] points) {
        Host.Press(ToScreen(points[0]));
        Host.Frame();
        foreach (Vector3 p in points.Skip(1)) {
            Host.Move(ToScreen(p));
            Host.Frame();
        }
        Host.Release();
        Host.Frame();
    }

    private static GameObject Go(string name, bool active = true) {
        var g = new GameObject(name);
        g.SetActive(active);
        return g;
    }

    private static T Add<T>(string name, bool active = true) where T : Component {
        return Go(name, active).AddComponent<T>();
    }
}
