/*
 * Builds in code the objects that each scene and prefab is made of. Register maps scene names to
 * builder methods in Engine.scenes and resource paths to prefabs in Resources.prefabs. Each
 * builder creates named GameObjects through Add, attaches components and fills the public fields
 * that the game scripts read. Canvas returns a Panel under a new canvas object, and the scene
 * builders put their UI there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dragon.Utillities;

/// <summary>
/// What the scene and prefab files hold in Unity: the objects of each scene and prefab, with
/// the fields the scripts read. The player and the tests register them with the engine.
/// </summary>
public static class Scenes
{
    // Places the 8 by 9 board of Constants.SlotSize cells in the middle of the camera's view.
    public static readonly Vector3 BottomLeft = new Vector3(-2.8f, -3.5f, 0);

    /// <summary>
    /// A scene or prefab is found only under the exact name or path given here, such as
    /// "Prefabs/Common/Toast". The player calls this before Engine.Load.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["MenuScene"] = MenuScene;
        Engine.scenes["LoadingScene"] = LoadingScene;
        Engine.scenes["GameScene"] = GameScene;
        Engine.scenes["ZenJson"] = ZenJsonScene;
        Resources.prefabs["Prefabs/Common/PausePopup"] = GameObject.Prefab("PausePopup", PausePopup);
        Resources.prefabs["Prefabs/Common/GameOverPopup"] = GameObject.Prefab("GameOverPopup", GameOverPopup);
        Resources.prefabs["Prefabs/Common/Toast"] = GameObject.Prefab("Toast", Toast);
        // The four effects share one builder: a bare object with a SpriteRenderer, named after the
        // effect. foreach gives each pass its own effect variable, so every lambda keeps its own
        // name.
        foreach (string effect in new[] { Constants.EFFECT_HV, Constants.EFFECT_EAT_DRAGON, Constants.EFFECT_EAT_ZONE, Constants.EFFECT_STONE })
        {
            Resources.prefabs["Prefabs/Effects/" + effect] = GameObject.Prefab(effect, () => Add<SpriteRenderer>(effect, null).gameObject);
        }
        Resources.prefabs["Prefabs/Effects/" + Constants.LINE_RENDER] = GameObject.Prefab(Constants.LINE_RENDER, () => Add<LineRenderer>(Constants.LINE_RENDER, null).gameObject);
        Resources.prefabs["Prefabs/Effects/" + Constants.SCORE_MOVE] = GameObject.Prefab(Constants.SCORE_MOVE, ScoreMove);
        Resources.prefabs["Prefabs/Effects/" + Constants.IMAGE_TEXT] = GameObject.Prefab(Constants.IMAGE_TEXT, ImageText);
    }

    private static void MenuScene()
    {
        MainCamera();
        Transform panel = Canvas("Canvas");
        var menu = panel.gameObject.AddComponent<MenuSceneController>();
        menu.Sound = Add<Image>("Sound", panel);
        menu.SFX = Add<Image>("SFX", panel);

        // Named GGSoundManager because GGSoundManager's Editor property finds its editor with
        // GameObject.Find by that name. The looping music clip starts playing as soon as the scene
        // is built.
        var sound = new GameObject("GGSoundManager");
        var editor = sound.AddComponent<GGSoundManagerEditor>();
        editor.sourceAudio = sound.AddComponent<AudioSource>();
        editor.sourceAudio.clip = new AudioClip { name = "music", length = 60 };
        editor.sourceAudio.loop = true;
        editor.sourceAudio.Play();
        // The effects pool prefab is an SFXPool whose sourceClip is the AudioSource on its own
        // object.
        editor.poolSFX = GameObject.Prefab("SFXPool", () =>
        {
            var pool = new GameObject("SFXPool");
            pool.AddComponent<SFXPool>().sourceClip = pool.AddComponent<AudioSource>();
            return pool;
        });
    }

    private static void LoadingScene()
    {
        MainCamera();
        Transform panel = Canvas("Canvas");
        var loading = panel.gameObject.AddComponent<LoadingScene>();
        loading.loading = Add<Image>("Loading", panel);
        // The loading bar starts empty.
        loading.loading.fillAmount = 0;
    }

    private static void GameScene()
    {
        MainCamera();
        Transform panel = Canvas("Canvas");
        // A second canvas for popups; Program.Display counts the direct children of its Panel as
        // open.
        Canvas("CanvasPopup");
        var game = new GameObject("Game").AddComponent<GameController>();
        game.JewelPrefab = GameObject.Prefab("Jewel", Jewel);
        game.StonePrefab = GameObject.Prefab("Stone", Stone);
        // Set to the same point that Program.CellOnScreen measures from, so the cells typed in
        // commands and this transform share one corner.
        game.BottomLeft = new GameObject("BottomLeft").transform;
        game.BottomLeft.position = BottomLeft;
        game.JewelGroup = new GameObject("JewelGroup").transform;
        game.StoneGroup = new GameObject("StoneGroup").transform;

        game.animBotControl = Add<AnimationBotController>("AnimationBot", null);
        game.animBotControl.anim = game.animBotControl.gameObject.AddComponent<Animator>();
        game.animBotControl.lines = new GameObject("lines").transform;
        game.animBotControl.lines.SetParent(game.animBotControl.transform);
        // Three line sprites sit one unit below the board: i = 0, 1, 2 gives x = -3.2, 0 and 3.2,
        // and y = -3.5 - 1 = -4.5.
        for (int i = 0; i < 3; i++)
        {
            Add<SpriteRenderer>("line", game.animBotControl.lines).transform.position = new Vector3(i * 3.2f - 3.2f, BottomLeft.y - 1, 0);
        }

        game.txtScore = Add<Text>("Score", panel);
        game.txtBestScore = Add<Text>("BestScore", panel);
        game.txtDepth = Add<Text>("Depth", panel);
        // The X2 text gets a parent of its own, X2Panel, which is then moved under the main panel.
        game.txtX2 = Add<Text>("X2", new GameObject("X2Panel").transform);
        game.txtX2.transform.parent.SetParent(panel);
        game.processSpr = new[] { new Sprite { name = "process" }, new Sprite { name = "process_warning" }, new Sprite { name = "process_freeze" } };
        game.processImg = Add<Image>("Process", panel);
        game.processImg.sprite = game.processSpr[0];
        game.freezeImg = Add<Image>("Freeze", panel);
        game.freezeImg.sprite = new Sprite { name = "freeze" };
    }

    private static void ZenJsonScene()
    {
        MainCamera();
        Add<ZenJson>("ZenJson", null);
    }

    private static GameObject Jewel()
    {
        // Shape plus SpriteRenderer is what Program.Display takes for a board piece, and the
        // collider is one cell in size. The Select child starts hidden; once shown, it adds
        // "selected" to the jewel's cell in Display.
        var jewel = Add<JewelController>("Jewel", null);
        jewel.gameObject.tag = Constants.TAG_JEWELS;
        jewel.srJewel = jewel.gameObject.AddComponent<SpriteRenderer>();
        jewel.gameObject.AddComponent<BoxCollider2D>().size = Constants.SlotSize;
        jewel.gameObject.AddComponent<Shape>();
        jewel.srSelect = Add<SpriteRenderer>("Select", jewel.transform);
        jewel.srSelect.sprite = new Sprite { name = "selected" };
        jewel.srSelect.gameObject.SetActive(false);
        return jewel.gameObject;
    }

    private static GameObject Stone()
    {
        // Unlike a jewel, a stone gets no collider. Its Gift child has no sprite, so Display
        // leaves it out until a sprite is set.
        var stone = Add<StoneController>("Stone", null);
        stone.gameObject.tag = Constants.TAG_STONES;
        stone.srStone = stone.gameObject.AddComponent<SpriteRenderer>();
        stone.gameObject.AddComponent<Shape>();
        stone.srGift = Add<SpriteRenderer>("Gift", stone.transform);
        return stone.gameObject;
    }

    private static GameObject PausePopup()
    {
        var pause = Add<PauseController>("PausePopup", null);
        pause.Sound = Add<Image>("Sound", pause.transform);
        pause.SFX = Add<Image>("SFX", pause.transform);
        pause.noAds_btn = Add<Image>("NoAds", pause.transform).gameObject;
        pause.restore_btn = Add<Image>("Restore", pause.transform).gameObject;
        return pause.gameObject;
    }

    private static GameObject GameOverPopup()
    {
        var gameOver = Add<GameOverController>("GameOverPopup", null);
        gameOver.score = Add<Text>("GameOverScore", gameOver.transform);
        gameOver.depth = Add<Text>("GameOverDepth", gameOver.transform);
        gameOver.noAds_btn = Add<Image>("NoAds", gameOver.transform).gameObject;
        gameOver.restore_btn = Add<Image>("Restore", gameOver.transform).gameObject;
        return gameOver.gameObject;
    }

    private static GameObject Toast()
    {
        var toast = Add<Toast>("Toast", null);
        // Program.Display lists active objects with this tag as open.
        toast.gameObject.tag = "Toast";
        toast.txtMsg = toast.gameObject.AddComponent<Text>();
        return toast.gameObject;
    }

    private static GameObject ScoreMove()
    {
        var scoreMove = Add<ScoreMove>(Constants.SCORE_MOVE, null);
        scoreMove.txtScore = scoreMove.gameObject.AddComponent<Text>();
        return scoreMove.gameObject;
    }

    private static GameObject ImageText()
    {
        var imageText = Add<ImageText>(Constants.IMAGE_TEXT, null);
        imageText.goodjobGo = Label("GoodJob", imageText.transform, "good job");
        imageText.nomoveGo = Label("NoMove", imageText.transform, "no move");
        imageText.timeupGo = Label("TimeUp", imageText.transform, "time up");
        imageText.gameObject.AddComponent<ClipEnd>();
        return imageText.gameObject;
    }

    private static void MainCamera()
    {
        // Tagged MainCamera, the tag Camera.main looks for in Unity, and set 10 units back from
        // the board at z = 0.
        var camera = Add<Camera>("Main Camera", null);
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
    }

    private static Transform Canvas(string name)
    {
        // The canvas object gets CanvasAdjust and its CanvasScaler; the caller receives the child
        // Panel, not the canvas.
        var canvas = Add<CanvasAdjust>(name, null);
        canvas.canvasScaler = canvas.gameObject.AddComponent<CanvasScaler>();
        var panel = new GameObject("Panel").transform;
        panel.SetParent(canvas.transform);
        return panel;
    }

    /// <summary>
    /// A null parent leaves the new object at the root of the scene.
    /// </summary>
    private static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    private static GameObject Label(string name, Transform parent, string text)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label.gameObject;
    }

    /// <summary>
    /// The end of the ImageText clip, whose animation event closes it.
    /// </summary>
    private class ClipEnd : MonoBehaviour
    {
        /// <summary>
        /// Counts 1.5 seconds down in game time. From the first frame at or past zero, it calls
        /// ImageText.onClose in every Update for as long as this component lives.
        /// </summary>
        private float length = 1.5f;

        void Update()
        {
            length -= Time.deltaTime;
            if (length <= 0)
            {
                GetComponent<ImageText>().onClose();
            }
        }
    }
}
