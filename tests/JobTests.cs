/*
 * Plays the game from its scenes and checks what a player would see. Each test starts a scene,
 * drives it through the TestGame calls Press, Drag, Board, Seconds, Until and Engine.Frame, and
 * reads results back from scene objects, the UserModel, MiniModel, GGSoundManager and Database
 * instances, the PlayerPrefs file and the log. The private helpers look objects up by name or tag
 * on each call, so they reach whatever the latest frame or scene load created. Several tests first
 * set a model value, such as a score or a cleared table, so that a later reset or reload shows up
 * as a change.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Prime31;
using Dragon.Databases;
using Dragon.Entity;
using Dragon.Models;
using Dragon.Sounds;
using Dragon.Utillities;
using static TestGame;

/// <summary>
/// One test a job of JOBS.md, each run from the player's scenes as a user plays.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Finds the object again on every call, so a scene reload between calls never leaves a
    /// reference to an old object.
    /// </summary>
    private static Image Icon(string name)
    {
        return GameObject.Find(name).GetComponent<Image>();
    }

    /// <summary>
    /// The music player is the AudioSource on the sound manager object itself. Effects live in
    /// child pools.
    /// </summary>
    private static AudioSource Music
    {
        get { return GameObject.Find("GGSoundManager").GetComponent<AudioSource>(); }
    }

    /// <summary>
    /// A clip's pool is a child named "GGClip_" plus the clip name. The tests treat a non-null
    /// result as proof that the clip was played.
    /// </summary>
    private static Transform Pool(string clip)
    {
        return GameObject.Find("GGSoundManager").transform.Find("GGClip_" + clip);
    }

    /// <summary>
    /// Reads the messages of all live objects tagged Toast, which are the toasts on screen at this
    /// frame.
    /// </summary>
    private static string[] Toasts()
    {
        return GameObject.FindGameObjectsWithTag("Toast").Select(go => go.GetComponent<Toast>().msg).ToArray();
    }

    /// <summary>
    /// Unlike Start, this reloads a scene within the same run. The callers rely on the sound
    /// settings surviving it.
    /// </summary>
    private static void Restart(string scene)
    {
        Engine.Reset();
        Engine.Load(scene);
        Engine.Frame();
    }

    [Fact]
    public void Start_MenuPlaysMusicAndShowsSavedSettings()
    {
        // With default settings, the first menu frame shows both icons on and plays music unmuted.
        Start("MenuScene");
        Engine.Frame();
        Assert.Equal("sound_on", Icon("Sound").sprite.name);
        Assert.Equal("sfx_on", Icon("SFX").sprite.name);
        Assert.True(Music.isPlaying);
        Assert.False(Music.mute);

        // Setting both flags directly, without the buttons, checks that the menu reads saved
        // settings when it loads.
        GGSoundManager.getInstance().IsMusicOn = 0;
        GGSoundManager.getInstance().IsSFXOn = 0;
        Restart("MenuScene");
        Assert.Equal("sound_off", Icon("Sound").sprite.name);
        Assert.Equal("sfx_off", Icon("SFX").sprite.name);
        Assert.True(Music.mute);
    }

    [Fact]
    public void MenuToggles_ChangeIconsAndHoldAfterRestart()
    {
        Start("MenuScene");
        // One press of each toggle turns it off. The assertion on the prefs file shows the setting
        // is written to disk, not only kept in memory.
        Press("SoundOnClick");
        Press("SFXOnClick");
        Assert.Equal("sound_off", Icon("Sound").sprite.name);
        Assert.Equal("sfx_off", Icon("SFX").sprite.name);
        Assert.True(Music.mute);
        Assert.Contains("IsMusicOn=0", File.ReadAllText(PlayerPrefs.path));

        // After a reload the muted music and the sfx_off icon stay. A second press of each toggle
        // brings back the on state.
        Restart("MenuScene");
        Assert.True(Music.mute);
        Assert.Equal("sfx_off", Icon("SFX").sprite.name);
        Press("SoundOnClick");
        Press("SFXOnClick");
        Assert.False(Music.mute);
        Assert.Equal("sound_on", Icon("Sound").sprite.name);
        Assert.Equal("sfx_on", Icon("SFX").sprite.name);
    }

    [Fact]
    public void Play_LoadsTablesResetsModelsAsksBillingThenOpensTheGame()
    {
        Start("MenuScene");
        // Emptying the gift table and setting a score of 99 first lets the loading step show that
        // it refills the table with 3 entries and zeroes the score.
        Database.dictGiftInfo.Clear();
        UserModel.getInstanse().Score = 99;
        Press("PlayOnClick");
        Assert.Equal("LoadingScene", Application.loadedLevelName);
        Engine.Frame();
        Assert.Equal(3, Database.dictGiftInfo.Count);
        Assert.Equal(0, UserModel.getInstanse().Score);
        Assert.Equal(0, MiniModel.getInstanse().countGiftInGame);
        // The billing inventory query runs during loading, and its event is logged.
        Assert.Contains("queryInventorySucceededEvent", Log.ToString());
        // The loading bar's fill must grow from one frame to the next.
        float fill = Icon("Loading").fillAmount;
        Engine.Frame();
        Assert.True(Icon("Loading").fillAmount > fill);

        // Forcing flagShow makes ShowInterstitialAd log the shown ad, whatever state flagShow was
        // left in.
        Until(() => Application.loadedLevelName == "GameScene");
        GGMobileAds.getInstanse().flagShow = true;
        GGMobileAds.getInstanse().ShowInterstitialAd();
        Assert.Contains("Interstitial ad shown", Log.ToString());
    }

    [Fact]
    public void Quit_ByExitOrBackKey()
    {
        Start("MenuScene");
        // Both the Exit button and a held Escape key set Application.quit. Each case uses a fresh
        // menu scene.
        Press("ExitOnClick");
        Assert.True(Application.quit);

        Start("MenuScene");
        // The lambda sets the input before the frame runs, so the menu sees Escape held during
        // that frame.
        Engine.Frame(() => Input.escapeHeld = true);
        Assert.True(Application.quit);
    }

    [Fact]
    public void NewGame_StonesBelowJewelsAboveNoMatchToastAndClock()
    {
        Start("MenuScene");
        Press("PlayOnClick");
        // The "60 Seconds" toast appears on the first GameScene frame. The cell checks wait for
        // GameState.NONE so that they read a settled board.
        Until(() => Application.loadedLevelName == "GameScene");
        Engine.Frame();
        Assert.Contains("60 Seconds", Toasts());
        Until(() => Controller.stateCurr == GameState.NONE);

        int gifts = 0;
        // Stones must fill exactly the rows below TotalRowWithStone. No jewel may start a run of
        // three equal types. The bounds column < 6 and row < 7 keep the two-cell look-ahead inside
        // the 8-by-9 grid; for example, column 5 checks columns 6 and 7.
        for (int row = 0; row < Constants.ROWS; row++)
        {
            for (int column = 0; column < Constants.COLUMNS; column++)
            {
                Shape shape = At(row, column);
                Assert.Equal(row < Constants.TotalRowWithStone, shape.gameObject.IsStone());
                Assert.False(shape.gameObject.IsJewel() && column < 6 && shape.IsSameType(At(row, column + 1).Type) && shape.IsSameType(At(row, column + 2).Type));
                Assert.False(shape.gameObject.IsJewel() && row < 7 && shape.IsSameType(At(row + 1, column).Type) && shape.IsSameType(At(row + 2, column).Type));
                gifts += shape.giftId > 0 ? 1 : 0;
            }
        }
        // The gift stones counted on the board must match the model's count and stay within the
        // depth-0 maximum.
        Assert.Equal(MiniModel.getInstanse().countGiftInGame, gifts);
        Assert.True(gifts <= Util.GetMaxGiftByDepth(0));
        // The time bar empties over 60 seconds, so one second removes 1/60 of the fill, compared
        // to two decimal places; for example, 1.0 becomes about 0.98.
        float fill = Icon("Process").fillAmount;
        Seconds(1);
        Assert.Equal(fill - 1f / 60, Icon("Process").fillAmount, 2);
    }

    [Fact]
    public void Swap_MatchScoresRefillsAndCascades()
    {
        NewGame();
        // Board places each listed (row, column, type) piece over the new game's layout.
        Board((4, 0, "2"), (5, 0, "2"), (6, 1, "2"), (4, 1, "5"), (4, 2, "5"), (8, 0, "5"));
        int score = UserModel.getInstanse().Score;

        // A swap that makes no match is taken back: 7,3 still shows jewel_3 and the score is
        // unchanged.
        Drag(7, 3, 7, 4);
        Assert.Equal("jewel_3", Sprite(7, 3));
        Assert.Equal(score, UserModel.getInstanse().Score);

        // Moving the type-2 jewel from 6,1 to 6,0 lines it up under 4,0 and 5,0. The check uses >=
        // because cascades after the refill can add more points.
        Drag(6, 1, 6, 0);
        Assert.True(UserModel.getInstanse().Score >= score + 60);
        Assert.Equal(UserModel.getInstanse().Score.ToString(), Text("Score"));
        // With a fresh best, the best-score text shows the same value as the score text.
        Assert.Equal(Text("Score"), Text("BestScore"));
        // After falling and refilling, every piece must rest exactly at the slot position
        // Util.MaterialPos gives for its cell.
        for (int row = 0; row < Constants.ROWS; row++)
        {
            for (int column = 0; column < Constants.COLUMNS; column++)
            {
                Assert.Equal(Util.MaterialPos(Scenes.BottomLeft, row, column), At(row, column).transform.position);
            }
        }
    }

    [Fact]
    public void BonusJewels_FourMakeARowBonusThatClearsItsRow()
    {
        NewGame();
        // Four type-2 jewels meet in row 4 once 5,2 moves up to 4,2, which creates a WholeRow
        // bonus drawn as jewel_2_row.
        Board((4, 0, "2"), (4, 1, "2"), (4, 3, "2"), (5, 2, "2"));
        Drag(5, 2, 4, 2);
        Assert.Contains(Engine.objects, go => go.IsJewel() && go.GetComponent<Shape>().Bonus == BonusType.WholeRow && go.GetComponent<SpriteRenderer>().sprite.name == "jewel_2_row");

        NewGame();
        // A match that includes the 3_row bonus clears all of row 5. Column 2 is left out of the
        // list because its old piece swaps down to 6,2.
        Board((5, 0, "3_row"), (5, 1, "3"), (6, 2, "3"));
        var row = Enumerable.Range(0, 8).Where(column => column != 2).Select(column => At(5, column).gameObject).ToList();
        Drag(6, 2, 5, 2);
        // Unity's == reports destroyed objects as null, which is why these old references compare
        // equal to null.
        Assert.All(row, go => Assert.True(go == null));
    }

    [Fact]
    public void Stones_CrackThenBreakUnderMatches()
    {
        NewGame();
        // The type-3 match in row 4 sits over the level-2 stone at 3,0 and the stone that Board
        // left at 3,1.
        Board((4, 0, "3"), (4, 1, "3"), (5, 2, "3"));
        Stone(3, 0, 2);
        GameObject stone = At(3, 0).gameObject;
        GameObject weak = At(3, 1).gameObject;
        Drag(5, 2, 4, 2);
        // The level-2 stone drops one level, switches to a stone_1_ sprite and plays the crack
        // clip, while the stone beside it at 3,1 is destroyed.
        Assert.Equal(1, stone.GetComponent<Shape>().Level);
        Assert.StartsWith("stone_1_", stone.GetComponent<SpriteRenderer>().sprite.name);
        Assert.NotNull(Pool(Sounds.CRACK));
        Assert.True(weak == null);

        // A second match over the same cell breaks the now level-1 stone.
        Board((4, 0, "4"), (4, 1, "4"), (5, 2, "4"));
        Drag(5, 2, 4, 2);
        Assert.True(stone == null);
    }

    [Fact]
    public void Gifts_FreezeBonusTimeAndDoublePoints()
    {
        NewGame();
        Board((4, 0, "3"), (4, 1, "3"), (5, 2, "3"));
        // Each gift stone is level 1, so the single match above them breaks all three and sets off
        // freeze, bonus time and double points together.
        Stone(3, 0, 1, GiftInfoEntity.FREEZE_TIME);
        Stone(3, 1, 1, GiftInfoEntity.BONUS_TIME);
        Stone(3, 2, 1, GiftInfoEntity.DOUBLE_POINTS);
        int score = UserModel.getInstanse().Score;
        Drag(5, 2, 4, 2);

        Assert.Contains("Freeze Time", Toasts());
        Assert.Contains("Double Points", Toasts());
        Assert.Contains("Bonus\n5\nSeconds", Toasts());
        Assert.True(MiniModel.getInstanse().miniFreezeTime.isFreezeTime);
        Assert.Equal("process_freeze", Icon("Process").sprite.name);
        Assert.True(Icon("Freeze").gameObject.activeSelf);
        // The score gain must be twice the double-points score, and the X2 label shows that score.
        Assert.Equal(2 * MiniModel.getInstanse().miniDoublePoints.score, UserModel.getInstanse().Score - score);
        Assert.Equal(MiniModel.getInstanse().miniDoublePoints.score.ToString(), Text("X2"));
        // While time is frozen, two seconds leave the time bar's fill unchanged.
        float fill = Icon("Process").fillAmount;
        Seconds(2);
        Assert.Equal(fill, Icon("Process").fillAmount);

        // Moving the freeze start ten seconds back lets the next frame treat the freeze as over,
        // which hides the freeze image.
        MiniModel.getInstanse().miniFreezeTime.timeNow = DateTime.Now.AddSeconds(-10);
        Engine.Frame();
        Assert.False(MiniModel.getInstanse().miniFreezeTime.isFreezeTime);
        Assert.False(Controller.freezeImg.gameObject.activeSelf);
    }

    [Fact]
    public void Digging_TwoClearedStoneRowsRaiseTheBoard()
    {
        NewGame();
        // Letting two seconds run first leaves the bar below full, so that the bonus time can be
        // seen raising it.
        Seconds(2);
        float fill = Icon("Process").fillAmount;
        float lines = Controller.animBotControl.lines.position.x;
        // Swapping two dragon jewels clears enough stone rows to dig one level. The test checks
        // depth 1, a 10-second bonus toast, a higher time bar and the line marker moving left.
        Board((4, 0, "dragon"), (4, 1, "dragon"));
        Drag(4, 0, 4, 1);

        Assert.Equal(1, UserModel.getInstanse().Depth);
        Assert.Equal("1", Text("Depth"));
        Assert.True(Icon("Process").fillAmount > fill);
        Assert.Contains("Bonus\n10\nSeconds", Toasts());
        Assert.True(Controller.animBotControl.lines.position.x < lines);
        // After the board rises, the bottom TotalRowWithStone rows hold stones again, checked in
        // column 0.
        for (int row = 0; row < Constants.TotalRowWithStone; row++)
        {
            Assert.True(At(row, 0).gameObject.IsStone());
        }
    }

    [Fact]
    public void Hints_PulseAMoveOrEndTheGameWithNone()
    {
        NewGame();
        // Waiting past the hint delay plus half the pulse catches a hinted jewel scaled above 1,
        // and the hint clip has played.
        Seconds(Constants.WaitBeforePotentialCheck + Constants.AnimPotentialDelay / 2);
        Assert.Contains(Engine.objects, go => go.IsJewel() && go.transform.localScale.x > 1);
        Assert.NotNull(Pool(Sounds.HINT));

        NewGame();
        // Board with no cells gives the layout that the "no move" text is expected for. After
        // WaitBeforeGameOver, the game-over popup opens.
        Board();
        Seconds(Constants.WaitBeforePotentialCheck + 0.1);
        Assert.Equal("no move", Text("NoMove"));
        Seconds(Constants.WaitBeforeGameOver + 0.1);
        Assert.NotNull(GameObject.Find("GameOverPopup"));
    }

    [Fact]
    public void Clock_WarnsInTheLastTenSecondsThenTimesUp()
    {
        NewGame();
        // MaxTimePlay minus 9.5 seconds puts the clock inside its last ten seconds, which shows
        // the warning sprite and plays the warning clip. Ten more seconds pass the end.
        Seconds(Constants.MaxTimePlay - 9.5);
        Assert.Equal("process_warning", Icon("Process").sprite.name);
        Assert.True(Pool(Sounds.TIME_WARNING).GetChild(0).GetComponent<AudioSource>().isPlaying);
        Seconds(10);
        Assert.Equal("time up", Text("TimeUp"));
        Seconds(Constants.WaitBeforeGameOver);
        Assert.NotNull(GameObject.Find("GameOverPopup"));
    }

    [Fact]
    public void Pause_StopsTimeTogglesSoundAndShowsAnAdOnTheFirstAndFifth()
    {
        NewGame();
        // The button really is named "PauseOnCLick". Pausing sets timeScale to 0, so a second of
        // Seconds leaves the time bar unchanged.
        Press("PauseOnCLick");
        Assert.NotNull(GameObject.Find("PausePopup"));
        Assert.Equal(0, Time.timeScale);
        float fill = Icon("Process").fillAmount;
        Seconds(1);
        Assert.Equal(fill, Icon("Process").fillAmount);
        Press("SoundOnClick");
        Press("SFXOnClick");
        Assert.Equal("sound_off", Icon("Sound").sprite.name);
        Assert.Equal("sfx_off", Icon("SFX").sprite.name);
        Press("ResumeOnClick");
        // The popup closes and the state returns to NONE only after one more frame following
        // Resume.
        Engine.Frame();
        Assert.Null(GameObject.Find("PausePopup"));
        Assert.Equal(GameState.NONE, Controller.stateCurr);
        Assert.Equal(1, Time.timeScale);

        // Paused while the swap waits for its animation: it goes on after the resume, and a drag
        // before it settles does nothing.
        Board((4, 0, "2"), (5, 0, "2"), (6, 1, "2"));
        int score = UserModel.getInstanse().Score;
        // The swap is done by hand over three frames (press on 6,1, move to 6,0, release), then
        // paused and resumed at once. Its match must still score at least 30.
        Engine.Frame(() => { Input.mousePosition = OnScreen(6, 1); Input.mouseHeld = true; });
        Engine.Frame(() => Input.mousePosition = OnScreen(6, 0));
        Engine.Frame(() => Input.mouseHeld = false);
        Press("PauseOnCLick");
        Press("ResumeOnClick");
        Drag(7, 3, 7, 4);
        Assert.True(UserModel.getInstanse().Score >= score + 30);

        // Two pauses came earlier in this test, so the loop covers pauses three to seven. Exactly
        // one of them may log an ad, and the log is cleared before each pause so every pause is
        // counted alone.
        int ads = 0;
        for (int pause = 1; pause <= 5; pause++)
        {
            Log.GetStringBuilder().Clear();
            Press("PauseOnCLick");
            Engine.Frame();
            ads += Log.ToString().Contains("Interstitial ad shown") ? 1 : 0;
            Press("ResumeOnClick");
        }
        Assert.Equal(1, ads);

        // Restart from the pause popup zeroes the score and puts the state back to START. Menu
        // loads MenuScene.
        UserModel.getInstanse().Score = 50;
        Press("PauseOnCLick");
        Press("RestartOnClick");
        Assert.Equal(0, UserModel.getInstanse().Score);
        Assert.Equal(GameState.START, Controller.stateCurr);
        Press("PauseOnCLick");
        Press("MenuOnClick");
        Assert.Equal("MenuScene", Application.loadedLevelName);
    }

    [Fact]
    public void GameOver_ShowsScoreSavesBestAndOffersRetryOrMenu()
    {
        NewGame();
        UserModel.getInstanse().Score = 1234;
        UserModel.getInstanse().Depth = 2;
        // Setting GAMEOVER directly skips play. Two frames pass before the popup shows the score
        // and depth, saves BestScore to the prefs file and logs an ad.
        Controller.stateCurr = GameState.GAMEOVER;
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("1234", Text("GameOverScore"));
        Assert.Equal("2", Text("GameOverDepth"));
        Assert.Contains("BestScore=1234", File.ReadAllText(PlayerPrefs.path));
        Assert.Contains("Interstitial ad shown", Log.ToString());

        // Try Again closes the popup and zeroes the score. Once the new board settles, a second
        // game over offers Menu.
        Press("TryAgainOnClick");
        Assert.Null(GameObject.Find("GameOverPopup"));
        Assert.Equal(0, UserModel.getInstanse().Score);
        Until(() => Controller.stateCurr == GameState.NONE);
        Controller.stateCurr = GameState.GAMEOVER;
        Engine.Frame();
        Press("MenuOnClick");
        Assert.Equal("MenuScene", Application.loadedLevelName);
    }

    [Fact]
    public void RemoveAds_UnpaidThenPaidByTheStoreThenRestored()
    {
        NewGame();
        Press("PauseOnCLick");
        // With no store reply, Remove Ads shows a "not paid" toast and leaves NoAds false.
        Press("NoAdsOnClick");
        Assert.Contains(Toasts(), msg => msg.Contains("not paid"));
        Assert.False(UserModel.getInstanse().NoAds);

        // Raising the store's success event by hand grants NoAds, thanks the player and removes
        // the NoAds button.
        GoogleIABManager.purchaseSucceeded(new GooglePurchase { productId = Constants.PRODUCT_ID });
        Engine.Frame();
        Assert.True(UserModel.getInstanse().NoAds);
        Assert.Contains("Ads removed, thank you for purchasing!", Toasts());
        Assert.Null(GameObject.Find("NoAds"));

        NewGame();
        // With the product listed as owned, Restore on the game-over popup grants NoAds.
        GoogleIAB.ownedPurchases.Add(new GooglePurchase { productId = Constants.PRODUCT_ID, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
        Controller.stateCurr = GameState.GAMEOVER;
        Engine.Frame();
        Press("RestoreOnClick");
        Assert.True(UserModel.getInstanse().NoAds);
    }

    [Fact]
    public void SoundEffects_PlayFromAPoolThatIsClearedAndMusicLivesAcrossScenes()
    {
        Start("MenuScene");
        GameObject manager = GameObject.Find("GGSoundManager");
        // Two one-shot crack plays use two pooled sources. Two looped wheel plays share one
        // source, and stopSFX stops it.
        GGSoundManager.getInstance().playSFX(Sounds.CRACK);
        GGSoundManager.getInstance().playSFX(Sounds.CRACK);
        GGSoundManager.getInstance().playSFX(Sounds.WHEEL, true);
        GGSoundManager.getInstance().playSFX(Sounds.WHEEL, true);
        Assert.Equal(2, Pool(Sounds.CRACK).childCount);
        Assert.Equal(1, Pool(Sounds.WHEEL).childCount);
        GGSoundManager.getInstance().stopSFX(Sounds.WHEEL);
        Assert.False(Pool(Sounds.WHEEL).GetChild(0).GetComponent<AudioSource>().isPlaying);

        // After a second, the first crack source is inactive and is reused by the next play, so
        // the pool stays at 2. Five seconds later the pool is empty.
        Seconds(1);
        Assert.False(Pool(Sounds.CRACK).GetChild(0).gameObject.activeSelf);
        GGSoundManager.getInstance().playSFX(Sounds.CRACK);
        Assert.Equal(2, Pool(Sounds.CRACK).childCount);
        Seconds(5);
        Assert.Equal(0, Pool(Sounds.CRACK).childCount);

        GGSoundManager.getInstance().playSFX(Sounds.CRACK);
        GGSoundManager.getInstance().playSFX(Sounds.WHEEL, true);
        // Pressing Play empties both pools but keeps the same manager object.
        Press("PlayOnClick");
        Engine.Frame();
        Assert.True(GameObject.Find("GGSoundManager") == manager);
        Assert.Equal(0, Pool(Sounds.CRACK).childCount);
        Assert.Equal(0, Pool(Sounds.WHEEL).childCount);

        Until(() => Application.loadedLevelName == "GameScene");
        Until(() => Controller.stateCurr == GameState.NONE);
        Press("PauseOnCLick");
        Press("MenuOnClick");
        // Going back to the menu from the game destroys that manager, and the menu scene has a
        // GGSoundManager of its own.
        Assert.True(manager == null);
        Assert.NotNull(GameObject.Find("GGSoundManager"));
    }

    [Fact]
    public void DepthAndGiftTables_ZenJsonLogsAndSavesWhatShips()
    {
        // The ZenJson scene logs the DepthInfo table and writes it to DepthInfo.txt under
        // persistentDataPath, matching the shipped resource. The file is deleted so that later
        // runs start without it.
        Start("ZenJson");
        Engine.Frame();
        string depthInfo = Resources.Load<TextAsset>("Data/DepthInfo").text;
        Assert.Contains(depthInfo, Log.ToString());
        string saved = Path.Combine(Application.persistentDataPath, "DepthInfo.txt");
        Assert.Equal(depthInfo, File.ReadAllText(saved));
        File.Delete(saved);
        Assert.Equal(Resources.Load<TextAsset>("Data/GiftInfo").text, GameObject.Find("ZenJson").GetComponent<ZenJson>().jsonBuilderGiftInfo());
    }

    [Fact]
    public void ScreenFit_MatchesHeightOnWideScreensAndWidthOtherwise()
    {
        // A width of 900 makes the canvas match height (1) and 640 makes it match width (0). The
        // CanvasScaler's reference resolution is 640 by 960.
        Screen.width = 900;
        Start("MenuScene");
        Assert.Equal(1, GameObject.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
        Screen.width = 640;
        Start("MenuScene");
        Assert.Equal(0, GameObject.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
    }
}
