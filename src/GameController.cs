/*
 * Runs the board for a match-three game in which the player swaps jewels above rows of stones that
 * the board climbs past as stones are cleared. Update drives a GameState machine: START builds the
 * board, NONE and SELECTED read mouse input, a neighbour swap hands control to the Processing
 * coroutine, and GAMEOVER opens a popup. Processing and InitJewelsAndStones both resolve matches
 * through ComboCoroutine, which repeats effects, scoring, collapse, refill and step-up until no
 * match is left. A countdown, with freeze and double-point gifts kept on shared model singletons,
 * runs only while checkTimePlay is set. A hint coroutine restarts after each move and leads to
 * game over when no move remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dragon.Databases;
using Dragon.Entity;
using Dragon.Models;
using Dragon.Sounds;
using Dragon.Utillities;

public class GameController : MonoBehaviour
{
    #region[Properties & variables]
    /// <summary>
    /// Shared across instances and zeroed in Processing before each move; ComboCoroutine waits this
    /// many seconds after starting EffectEatDragon.
    /// </summary>
    public static float WaitTimeEffectDragon = 0;
    public GameObject JewelPrefab;
    public GameObject StonePrefab;
    public Transform BottomLeft;
    public Transform JewelGroup;
    public Transform StoneGroup;
    public AnimationBotController animBotControl;

    /// <summary>
    /// Grid of jewel and stone objects indexed [row, column]; replaced by a new instance each time
    /// InitJewelsAndStones runs.
    /// </summary>
    ShapeArray shapeArray;

    public Text txtScore;
    public Text txtBestScore;
    public Text txtDepth;
    public Text txtX2;
    public Image processImg, freezeImg;
    public Sprite[] processSpr;

    /// <summary>
    /// Passed to Util.UniqueRandomInt on every jewel draw and kept for the controller's whole life.
    /// </summary>
    List<int> usedValue = new List<int>();
    /// <summary>
    /// Handles kept so StopCheckPotential can stop the hint loop and its animation by reference.
    /// </summary>
    private IEnumerator AnimPotentialCoroutine;
    private IEnumerator CheckPotentialCoroutine;
    /// <summary>
    /// Objects from the last hint search; ResetScaleOnPotential restores their scale when hints
    /// stop.
    /// </summary>
    private List<GameObject> lstPotential;

    /// <summary>
    /// First selected jewel and its swap partner; hitGo2 is set only once a neighbour is dragged
    /// onto, and both are cleared after Processing finishes.
    /// </summary>
    private GameObject hitGo;
    private GameObject hitGo2;
    /// <summary>
    /// Set by Processing when a dragon swap matches and consumed by the first wave of
    /// ComboCoroutine, so the dragon effect plays once per move.
    /// </summary>
    private bool eatDragon;

    /// <summary>
    /// Cache of effect prefabs keyed by name, filled on demand by GetEffects.
    /// </summary>
    private Dictionary<string, UnityEngine.Object> dictEffect = new Dictionary<string, UnityEngine.Object>();

    #region [Utils button]
    /// <summary>
    /// True only while the state is NONE; gates the countdown in UpdateTimePlay and the gift timers
    /// in UpdateTimeGift.
    /// </summary>
    private bool checkTimePlay;
    /// <summary>
    /// Seconds left, kept between 0 and Constants.MaxTimePlay.
    /// </summary>
    private float currentTimePlay;

    #endregion

    /// <summary>
    /// Starts at START so the first Update builds the board.
    /// </summary>
    public GameState stateCurr = GameState.START;
    // Given back by ResumeOnClick; a selection that the pause drops comes back as NONE.
    public GameState stateBeforePause;
    #endregion

    #region [Unity override]
    private void Start()
    {
        InitScoreAndDepth();
    }

    private void Update()
    {
        // InitJewelsAndStones sets PROCESSING before its first yield, and StartCoroutine runs it
        // up to that point at once, so this branch runs only one frame per START.
        if (this.stateCurr == GameState.START)
        {
            Util.ToastMsg(Constants.MaxTimePlay + " Seconds", 2);
            StartCoroutine(InitJewelsAndStones());
            GiftOver();
        }
        else if (this.stateCurr == GameState.NONE)
        {
            // The timer runs only while the board is idle and waiting for input.
            checkTimePlay = true;
            if (Input.GetMouseButtonDown(0))
            {
                var hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null && Util.IsJewel(hit.collider.gameObject))
                {
                    // Only one jewel stays highlighted: clicking another jewel moves the
                    // selection.
                    if (hitGo != null)
                    {
                        hitGo.GetComponent<JewelController>().Selected = false;
                    }

                    hitGo = hit.collider.gameObject;

                    hitGo.GetComponent<JewelController>().Selected = true;

                    this.stateCurr = GameState.SELECTED;
                }
            }
        }
        else if (this.stateCurr == GameState.SELECTED)
        {
            // GetMouseButton (held) rather than GetMouseButtonDown, so a swap happens by dragging
            // from the selected jewel onto another one.
            if (Input.GetMouseButton(0))
            {
                var hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null && Util.IsJewel(hit.collider.gameObject) && hitGo != hit.collider.gameObject)
                {
                    // Dragging onto a jewel that is not a direct horizontal or vertical neighbour
                    // moves the selection there instead of swapping.
                    if (!hitGo.GetComponent<Shape>().AreVerOrHorNeighbors(hit.collider.gameObject.GetComponent<Shape>()))
                    {
                        hitGo.GetComponent<JewelController>().Selected = false;
                        hitGo = hit.collider.gameObject;
                        hitGo2 = null;
                        hitGo.GetComponent<JewelController>().Selected = true;
                    }
                    else
                    {
                        // The state changes before the coroutine starts so later frames do not
                        // read input during the swap.
                        this.stateCurr = GameState.PROCESSING;
                        hitGo2 = hit.collider.gameObject;
                        // Draws the first jewel above its partner while the two pass each other.
                        FixSortingLayer(hitGo, hitGo2);
                        StartCoroutine(Processing());
                    }
                }
            }
        }
        else if (this.stateCurr == GameState.PROCESSING)
        {
            // Runs every frame while a move resolves: hints stay stopped and the timer is held.
            StopCheckPotential();
            checkTimePlay = false;
        }
        else if (this.stateCurr == GameState.PAUSE)
        {
            StopCheckPotential();
            checkTimePlay = false;
            // Pause game
        }
        else if (this.stateCurr == GameState.GAMEOVER)
        {
            // Moving to NEWGAME first means the popup is created only once; no branch here handles
            // NEWGAME.
            this.stateCurr = GameState.NEWGAME;
            StopCheckPotential();
            checkTimePlay = false;
            // gameover and popup, click ok = retry
            var obj = Util.createPrefab("Prefabs/Common/GameOverPopup");
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            go.transform.SetParent(Util.CanvasPopupPanel);
        }

        // Both timers run every frame, but each checks checkTimePlay itself.
        UpdateTimePlay();
        UpdateTimeGift();
    }
    #endregion

    #region [Action]
    /// <summary>
    /// Swaps the two selected pieces, works out what the swap destroys, then undoes the swap or
    /// plays the cascade, and finally returns the board to NONE with hints restarted. The check
    /// picks one of three paths: both pieces have a non-dragon bonus, either piece has a dragon, or
    /// neither does, so matches are searched around each piece and merged. A list shorter than the
    /// minimum for its path counts as no match. For example, if Constants.MinMatchesNormal were 3,
    /// a swap that lines up only two jewels is undone and takes two swap durations.
    /// </summary>
    private IEnumerator Processing()
    {
        this.stateCurr = GameState.PROCESSING;

        // The swap animation gets SwapDuration to finish before the grid is checked.
        shapeArray.Swap(hitGo, hitGo2);

        yield return new WaitForSeconds(Constants.SwapDuration);
        //----------------------
        Shape shapeHitGo = hitGo.GetComponent<Shape>();
        Shape shapeHitGo2 = hitGo2.GetComponent<Shape>();
        bool isUndoSwap = false;
        WaitTimeEffectDragon = 0;
        List<GameObject> totalDestroy;

        // no dragon
        if (shapeHitGo.Bonus.ContainBonusExcept(BonusType.Dragon) && shapeHitGo2.Bonus.ContainBonusExcept(BonusType.Dragon))
        {
            totalDestroy = shapeArray.CheckMatchSpecial(hitGo, hitGo2, false);
            if (totalDestroy == null || totalDestroy.Count < Constants.MinMatchesSpecial)
            {
                isUndoSwap = true;
            }
        }
        else if (shapeHitGo.Bonus.ContainDragon() || shapeHitGo2.Bonus.ContainDragon())
        {
            eatDragon = true;
            totalDestroy = shapeArray.CheckMatchSpecial(hitGo, hitGo2, true);
            if (totalDestroy == null || totalDestroy.Count < Constants.MinMatchesSpecial)
            {
                isUndoSwap = true;
            }
        }
        else
        {
            // Union and Distinct keep a jewel that lies on both pieces' lines from being counted
            // or destroyed twice.
            totalDestroy = shapeArray.CheckMatchNomal(hitGo).Union(shapeArray.CheckMatchNomal(hitGo2)).Distinct().ToList();
            if (totalDestroy == null || totalDestroy.Count < Constants.MinMatchesNormal)
            {
                isUndoSwap = true;
            }
        }

        //------------------------
        if (isUndoSwap)
        {
            shapeArray.UndoSwap();
            yield return new WaitForSeconds(Constants.SwapDuration);
        }
        else
        {
            // Waiting on the nested coroutine keeps the state at PROCESSING until every cascade
            // wave is done.
            yield return StartCoroutine(ComboCoroutine(totalDestroy));
        }

        // The state returns to NONE only after the undo or the cascade, so input is never read
        // while pieces move.
        this.stateCurr = GameState.NONE;
        StartCheckPotential();
        hitGo = null;
        hitGo2 = null;
    }

    /// <summary>
    /// Resolves one wave of destroyed pieces per loop pass until a pass finds no new match. Each
    /// pass plays effects, adds score, removes pieces, places bonus jewels, collapses and refills
    /// the touched columns, and may lift the board by new stone rows. The next pass looks for
    /// matches among every piece moved so far in this call, because hitGoes is never cleared.
    /// </summary>
    private IEnumerator ComboCoroutine(List<GameObject> totalLstDestroy)
    {
        List<GameObject> hitGoes = new List<GameObject>();
        int combo = 0;
        while (totalLstDestroy.Count > 0)
        {
            // Cleared at once so later cascade waves do not replay the dragon effect.
            if (eatDragon)
            {
                eatDragon = false;
                StartCoroutine(EffectEatDragon(totalLstDestroy));
                yield return new WaitForSeconds(WaitTimeEffectDragon);
            }

            // Index 0 holds the longest effect time as a float and index 1 the bonus jewels
            // created this wave.
            object[] datas = EffectMatches(totalLstDestroy);
            float WaitTimeEffectMatches = (float)datas[0];
            List<GameObject> lstBonus = (List<GameObject>)datas[1];

            yield return new WaitForSeconds(WaitTimeEffectMatches);
            /* Remove destroyed materials */
            foreach (var go in totalLstDestroy)
            {
                // Score is added per piece at its own position, before the object is removed from
                // the grid and destroyed.
                IncreaseScore(go.GetComponent<Shape>().TotalScore, go.transform.position);
                shapeArray.Remove(go);
                RemoveFromScene(go);
            }

            combo++;
            // combo counts waves in this call; a Good Job shows after enough waves or after a
            // single large wave, and then the wave count restarts from zero.
            if (combo >= Constants.ComboForGoodJob || totalLstDestroy.Count >= Constants.NumMatchesForGoodJob)
            {
                addImageText(ImageText.GOOD_JOB);
                combo = 0;
            }
            /* Place bonus jewels */
            foreach (GameObject go in lstBonus)
            {
                Shape shape = go.GetComponent<Shape>();
                shapeArray[shape.Row, shape.Column] = go;
            }

            /* Collapse */
            List<int> columnWithMissingJewel = totalLstDestroy.Select(go =>
            {
                return go.GetComponent<Shape>().Column;
            }).Distinct().ToList();

            AlteredMatInfo collapseMatInfo = shapeArray.Collapse(columnWithMissingJewel);

            /* Fill dummy */
            AlteredMatInfo newJewelInfo = CreateNewJewelInSpecificColumns(columnWithMissingJewel);


            float waitCollapse = Util.MaterialMoveCollapse(BottomLeft.position, collapseMatInfo.ListGoMat);
            float waitNew = Util.MaterialMoveCollapse(BottomLeft.position, newJewelInfo.ListGoMat);
            // Falling pieces and new jewels move together, so the wait is the longer of the two
            // moves.
            yield return new WaitForSeconds(Mathf.Max(waitCollapse, waitNew));
            GGSoundManager.getInstance().playSFX(Sounds.DROP);

            List<GameObject> CollapseUnionNew = collapseMatInfo.ListGoMat.Union(newJewelInfo.ListGoMat).ToList();

            /* Tinh top */
            int totalRowWithMissingAllStone = shapeArray.GetTotalRowWithMissingAllStones();
            // When enough rows have lost every stone, the board lifts by that many rows, Depth
            // grows by one and time bonus is added.
            if (totalRowWithMissingAllStone >= Constants.StepUp)
            {
                UserModel.getInstanse().Depth += 1;

                AlteredMatInfo upMatInfo = shapeArray.Up(totalRowWithMissingAllStone);
                // New stones are laid out under the board and moved up into place with the rest of
                // the grid.
                AlteredMatInfo newStoneInfo = CreateNewStone(totalRowWithMissingAllStone);
                Util.MaterialMoveUp(BottomLeft.position, upMatInfo.ListGoMat);
                Util.MaterialMoveUp(BottomLeft.position, newStoneInfo.ListGoMat);
                animBotControl.run = true;
                GGSoundManager.getInstance().playSFX(Sounds.WHEEL, true);
                // Holds the wheel animation and sound for exactly the lift duration.
                yield return new WaitForSeconds(Constants.MatUpDuration);
                animBotControl.run = false;
                GGSoundManager.getInstance().stopSFX(Sounds.WHEEL);

                txtDepth.text = UserModel.getInstanse().Depth.ToString();
                BonusTime(Constants.TimeBonus);

                // add render game again
                hitGoes.AddRange(CollapseUnionNew.Where(go =>
                {
                    return shapeArray.Contains(go);
                }).ToList());

          
                // Objects the lift pushed out of the grid are destroyed here.
                RemoveFromScene(upMatInfo.ListGoMat.Where(go=> {
                    return !shapeArray.Contains(go);
                }).ToList());
            }
            else
            {
                hitGoes.AddRange(CollapseUnionNew);
            }

            // New matches come only from pieces that moved; an empty result ends the loop.
            totalLstDestroy = shapeArray.CheckMatchNomal(hitGoes.Distinct().ToList());
        }
        // Clears the per-move match cache in ShapeArray once the cascade is over.
        shapeArray.ResetCacheMatches();
    }

    /// <summary>
    /// Builds a fresh board: it destroys any old pieces, lays the bottom stone rows in their final
    /// places, waits, drops a full set of jewels into every column, and clears any matches the drop
    /// made before play starts.
    /// </summary>
    private IEnumerator InitJewelsAndStones()
    {
        // Set before the first yield so Update does not rerun the START branch while the board is
        // built.
        this.stateCurr = GameState.PROCESSING;
        if (shapeArray != null)
        {
            RemoveAllJewelsAndStones();
        }

        shapeArray = new ShapeArray();

        // up is false here, so stones are placed at their final rows instead of under the board.
        CreateNewStone(Constants.TotalRowWithStone, false);

        yield return new WaitForSeconds(Constants.WaitBeforeStartGame);
        List<int> columnWithMissingJewel = new List<int>();
        for (var i = 0; i < Constants.COLUMNS; i++)
        {
            columnWithMissingJewel.Add(i);
        }
        AlteredMatInfo newJewelInfo = CreateNewJewelInSpecificColumns(columnWithMissingJewel);
        float waitTime = Util.MaterialMoveCollapse(BottomLeft.position, newJewelInfo.ListGoMat);
        yield return new WaitForSeconds(waitTime);
        GGSoundManager.getInstance().playSFX(Sounds.DROP);

        List<GameObject> totalDestroy = shapeArray.CheckMatchNomal(newJewelInfo.ListGoMat);
        // The random fill can line up matches on its own; they are resolved as a normal cascade
        // before the player gets control.
        yield return StartCoroutine(ComboCoroutine(totalDestroy));

        this.stateCurr = GameState.NONE;
        StartCheckPotential();
    }
    #endregion

    #region [Create & setdata Object]
    /// <summary>
    /// datas must hold, in order, the jewel type string, a BonusType, the row int and the column
    /// int; the casts throw if the types differ. Any object that is not a jewel is ignored.
    /// </summary>
    private void SetJewelData(GameObject go, object[] datas)
    {
        if (go == null || !go.IsJewel()) {
            return;
        }

        string jewel = (string)datas[0];
        BonusType bonus = (BonusType)datas[1];
        int row = (int)datas[2];
        int col = (int)datas[3];


        // The visual (JewelController) and the grid data (Shape) get the same type and bonus, so
        // both must be set together.
        JewelController jc = go.GetComponent<JewelController>();
        jc.ChangeJewel(jewel, bonus);

        Shape shape = go.GetComponent<Shape>();
        shape.Assign(jewel, row, col);
        shape.Bonus = bonus;
    }

    /// <summary>
    /// datas must hold row, column, level and gift id, all ints; a gift id of 0 means the stone
    /// holds no gift. Any object that is not a stone is ignored.
    /// </summary>
    private void SetStoneData(GameObject go, object[] datas)
    {
        if (go == null || !go.IsStone()) {
            return;
        }

        int row = (int)datas[0];
        int col = (int)datas[1];
        int oldLevel = (int)datas[2];
        int giftId = (int)datas[3];


        StoneController sc = go.GetComponent<StoneController>();
        sc.ChangeStone(Constants.TYPE_STONES, oldLevel, giftId);

        Shape shape = go.GetComponent<Shape>();
        shape.Assign(Constants.TYPE_STONES, row, col);
        shape.Level = oldLevel;
        shape.giftId = giftId;
    }

    /// <summary>
    /// Makes a bonus jewel at the grid cell of go, using go's jewel type, except for a dragon
    /// bonus, which always uses TYPE_JEWLS[0]. It starts at zero scale, and EffectMatches waits the
    /// time BonusScale gives for it to appear. Returns null for an object that is not a jewel.
    /// </summary>
    private GameObject CreateBonusJewel(GameObject go, BonusType bt)
    {
        if (go == null || !go.IsJewel()) {
            return null;
        }

        Shape shape = go.GetComponent<Shape>();
        string jewel = bt.ContainDragon() ? Constants.TYPE_JEWLS[0] : shape.Type;

        GameObject newJewel = Instantiate(JewelPrefab, Util.MaterialPos(BottomLeft.position, shape.Row, shape.Column), Quaternion.identity) as GameObject;
        newJewel.name = jewel + Constants.SUFFIX[bt];
        newJewel.transform.SetParent(JewelGroup);
        newJewel.transform.localScale = Vector3.zero;

        SetJewelData(newJewel, new object[] { jewel, bt, shape.Row, shape.Column });

        // Sorting puts the new bonus jewel above the jewel it replaces.
        FixSortingLayer(newJewel, go);
        return newJewel;
    }

    /// <summary>
    /// For each listed column, fills every empty cell with a random plain jewel and records it for
    /// the drop animation. Jewels are spawned in rows starting at Constants.ROWS, above the board,
    /// one row higher for each cell filled, so they drop as a stacked column. For example, if ROWS
    /// were 8 and cells 5, 6 and 7 were empty and taken in that order, jewels start at rows 8, 9
    /// and 10 and each falls 3 slots, so MaxDistance is 3 times SlotSize.y.
    /// </summary>
    private AlteredMatInfo CreateNewJewelInSpecificColumns(List<int> columnWithMissingJewel)
    {
        AlteredMatInfo alteredMatInfo = new AlteredMatInfo();

        foreach (int col in columnWithMissingJewel)
        {
            List<ShapeArray.ShapeInfo> emptyShapes = shapeArray.GetEmptyItemsOnColumn(col);
            int startRow = Constants.ROWS;
            foreach (ShapeArray.ShapeInfo emptyShape in emptyShapes)
            {
                // The draw starts at index 1, while CreateBonusJewel uses index 0 for dragon
                // bonuses.
                string jewel = Constants.TYPE_JEWLS[Util.UniqueRandomInt(1, Constants.TYPE_JEWLS.Length, usedValue)];
                GameObject go = Instantiate(JewelPrefab, Util.MaterialPos(BottomLeft.position, startRow, col), Quaternion.identity) as GameObject;
                go.name = jewel + Constants.SUFFIX[BonusType.None];
                go.transform.SetParent(JewelGroup);
                go.transform.localScale = Vector3.one;

                SetJewelData(go, new object[] { jewel, BonusType.None, emptyShape.Row, emptyShape.Column });

                float temp = (startRow - emptyShape.Row) * Constants.SlotSize.y;
                if (temp > alteredMatInfo.MaxDistance)
                {
                    alteredMatInfo.MaxDistance = temp;
                }

                // The grid cell is filled at once, before the jewel has fallen, so matching sees
                // the final layout.
                shapeArray[emptyShape.Row, emptyShape.Column] = go;
                alteredMatInfo.AddGoMat(go);

                startRow++;
            }
        }

        return alteredMatInfo;
    }

    /// <summary>
    /// Creates totalRowWithMissingAllStone full rows of stones at grid rows 0 and up. With up set,
    /// each stone is drawn that many rows lower so it can be moved up into place; for 2 rows, grid
    /// rows 0 and 1 appear at rows -2 and -1. Level and gift come from the current Depth.
    /// </summary>
    private AlteredMatInfo CreateNewStone(int totalRowWithMissingAllStone, bool up = true)
    {
        AlteredMatInfo alteredMatInfo = new AlteredMatInfo();
        for (int row = 0; row < totalRowWithMissingAllStone; row++)
        {
            for (int col = 0; col < Constants.COLUMNS; col++)
            {
                int actualRow = up ? row - totalRowWithMissingAllStone : row;
                GameObject go = Instantiate(StonePrefab, Util.MaterialPos(BottomLeft.position, actualRow, col), Quaternion.identity) as GameObject;
                go.name = Constants.TYPE_STONES;
                go.transform.SetParent(StoneGroup);
                go.transform.localScale = Vector3.one;

                int depth = UserModel.getInstanse().Depth;
                // No gift is given once the in-game gift count reaches the maximum for this depth;
                // each stone that gets a gift raises that count.
                int giftId = MiniModel.getInstanse().countGiftInGame >= Util.GetMaxGiftByDepth(depth) ? 0 : Util.GetGiftIdByDepth(depth); // 0 -> no gift id
                int level = Util.GetLevelPreStoneByDepth(depth);
                if (giftId > 0) { MiniModel.getInstanse().countGiftInGame++; }

                SetStoneData(go, new object[] { row, col, level, giftId});
                shapeArray[row, col] = go;

                alteredMatInfo.AddGoMat(go);
            }
        }
        return alteredMatInfo;
    }
    #endregion

    #region [Effects]
    /// <summary>
    /// Starts the visual effect for every piece in the wave and returns an object array of the
    /// longest duration and the bonus jewels created. A jewel shrinks away, and if it is the jewel
    /// that creates a bonus, the bonus jewel is made here. A plain jewel that is folded into
    /// another jewel's bonus slides to that jewel. Row, column and zone bonuses add their sweep or
    /// blast effects. A stone plays its effect, triggers its gift and is hidden; ComboCoroutine
    /// destroys it later.
    /// </summary>
    private object[] EffectMatches(List<GameObject> lstDestroy)
    {
        float duration = 0;
        List<GameObject> lstBonus = new List<GameObject>();

        foreach (var go in lstDestroy)
        {
            Shape shape = go.GetComponent<Shape>();
            if (go.IsJewel())
            {
                go.transform.scaleTo(Constants.ExplosionDuration, 0f);
                if (duration < Constants.ExplosionDuration)
                {
                    duration = Constants.ExplosionDuration;
                }

                // Only the jewel named as GoBonusCreated makes the bonus, so a bonus is made once
                // even though every jewel in the group shares the same creator.
                if (shape.BonusCreated.ContainsBonus() && shape.GoBonusCreated != null && shape.GoBonusCreated == go)
                {
                    GameObject newBon = CreateBonusJewel(shape.GoBonusCreated, shape.BonusCreated);
                    lstBonus.Add(newBon);
                    GGSoundManager.getInstance().playSFX(Sounds.FIX_EXPLODEA);

                    // The wave waits long enough for the bonus jewel's grow animation as well.
                    float temp = newBon.BonusScale();
                    if (duration < temp)
                    {
                        duration = temp;
                    }
                }

                if (shape.Bonus.ContainsNone())
                {
                    if (shape.GoBonusCreated == null)
                    {
                        GGSoundManager.getInstance().playSFX(Sounds.EFFECT_NONE);
                    }
                    else if (shape.GoBonusCreated != null && shape.GoBonusCreated != go)
                    {
                        go.transform.positionTo(Constants.ExplosionDuration, shape.GoBonusCreated.transform.position);
                    }
                }

                if (shape.Bonus.ContainWholeRow() || shape.Bonus.ContainWholeColumn())
                {
                    GGSoundManager.getInstance().playSFX(Sounds.EFFECT_HV);

                    Vector3 posEff = go.transform.position;
                    Quaternion rota = Quaternion.identity;
                    // A row sweep is centred at x 0 and turned 90 degrees; a column sweep is
                    // centred at y 0 and not turned.
                    if (shape.Bonus.ContainWholeRow())
                    {
                        posEff.x = 0;
                        rota = Quaternion.Euler(new Vector3(0, 0, 90));
                    }
                    else
                    {
                        posEff.y = 0;
                    }

                    GameObject row = Instantiate(GetEffects(Constants.EFFECT_HV), posEff, rota) as GameObject;
                    row.transform.scaleFrom(Constants.EffectHVDuration / 2, new Vector3(0, 1, 1));
                    RemoveFromScene(row, Constants.EffectHVDuration);
                    // The wait covers the sweep plus the bounce that follows it.
                    if (duration < (Constants.EffectHVDuration + Constants.BounceDuration))
                    {
                        duration = Constants.EffectHVDuration + Constants.BounceDuration;
                    }
                }

                if (shape.Bonus.ContainWholeZone())
                {
                    GGSoundManager.getInstance().playSFX(Sounds.EFFECT_ZONE);

                    GameObject newEatZ = Instantiate(GetEffects(Constants.EFFECT_EAT_ZONE), go.transform.position, Quaternion.identity) as GameObject;
                    RemoveFromScene(newEatZ, Constants.EffectZoneDuration);

                    if (duration < Constants.EffectZoneDuration)
                    {
                        duration = Constants.EffectZoneDuration;
                    }
                }
            }
            else if (go.IsStone())
            {
                go.GetComponent<StoneController>().EffectStone(go.transform.position);

                // active gift
                CheckAndActiveGift(shape.giftId);

                // then hide
                go.hide();
            }
        }
        return new object[] { duration, lstBonus };
    }

    /// <summary>
    /// For each destroyed jewel that names the piece that destroyed it, and is not a dragon itself,
    /// plays one of two dragon results. If the destroyer has a bonus, the jewel is turned into that
    /// bonus and the loop waits WaitTranformerJewel before the next one, so the changes play one
    /// after another. If not, a line effect is drawn from the destroyer to the jewel and an eat
    /// effect plays on it.
    /// </summary>
    private IEnumerator EffectEatDragon(List<GameObject> lstDestroy)
    {
        foreach (var go in lstDestroy)
        {
            if (go.IsJewel())
            {
                Shape shape = go.GetComponent<Shape>();
                if (shape.DestroyBy != null)
                {
                    Shape shapeDestroyBy = shape.DestroyBy.GetComponent<Shape>();

                    if (shapeDestroyBy.Bonus.ContainsBonus() && !shape.Bonus.ContainDragon())
                    {
                        GGSoundManager.getInstance().playSFX(Sounds.FIX_EXPLODEA);
                        shapeArray.TransformerJewel(go, shapeDestroyBy.Bonus);
                        yield return new WaitForSeconds(Constants.WaitTranformerJewel);
                    }
                    if (!shapeDestroyBy.Bonus.ContainsBonus() && !shape.Bonus.ContainDragon())
                    {
                        GGSoundManager.getInstance().playSFX(Sounds.FIX_EXPLODEA);

                        GameObject lineEff = Instantiate(GetEffects(Constants.LINE_RENDER)) as GameObject;
                        lineEff.GetComponent<LineRenderer>().SetPosition(0, shape.DestroyBy.transform.position);
                        lineEff.GetComponent<LineRenderer>().SetPosition(1, go.transform.position);
                        RemoveFromScene(lineEff, Constants.EffectDragonDuration);

                        GGSoundManager.getInstance().playSFX(Sounds.EFFECT_ZONE);
                        GameObject effect = Instantiate(GetEffects(Constants.EFFECT_EAT_DRAGON), go.transform.position, Quaternion.identity) as GameObject;
                        RemoveFromScene(effect, Constants.EffectDragonDuration);
                    }
                }
            }
         }
    }

    /// <summary>
    /// Remove game objects gameobject from scene
    /// </summary>
    /// <param name="go"></param>
    /// <param name="timeInSeconds"></param>
    private void RemoveFromScene(GameObject go, float timeInSeconds = 0)
    {
        Destroy(go, timeInSeconds);
    }

    private void RemoveFromScene(List<GameObject> lst, float timeInSeconds = 0)
    {
        foreach (GameObject go in lst)
        {
            RemoveFromScene(go, timeInSeconds);
        }
    }

    /// <summary>
    /// Destroys the object in every cell of the old grid.
    /// </summary>
    private void RemoveAllJewelsAndStones()
    {
        for (int row = 0; row < Constants.ROWS; row++)
        {
            for (int col = 0; col < Constants.COLUMNS; col++)
            {
                // Pieces from the previous board are destroyed; the new ShapeArray replaces the
                // old references.
                RemoveFromScene(shapeArray[row, col]);
            }
        }
    }
    #endregion

    #region [Utils]
    /// <summary>
    /// Only raises go1 above go2 when it is not already higher: orders 11 and 10 are given, and if
    /// go1 already draws above go2 nothing changes.
    /// </summary>
    private void FixSortingLayer(GameObject go1, GameObject go2)
    {
        SpriteRenderer sp1 = go1.GetComponent<SpriteRenderer>();
        SpriteRenderer sp2 = go2.GetComponent<SpriteRenderer>();
        if (sp1.sortingOrder <= sp2.sortingOrder)
        {
            sp1.sortingOrder = 11;
            sp2.sortingOrder = 10;
        }
    }

    /// <summary>
    /// Each effect prefab is loaded once and then served from dictEffect.
    /// </summary>
    private UnityEngine.Object GetEffects(string effectName)
    {
        if(dictEffect.ContainsKey(effectName) == false)
        {
            dictEffect.Add(effectName, Util.createPrefabEffect(effectName));
        }
        return dictEffect[effectName];
    }

    /// <summary>
    /// After a pause, searches the board for a possible move. If one exists, the hint animation
    /// replays every WaitBeforePotentialCheck seconds until StopCheckPotential ends the coroutine.
    /// If none exists, NO_MOVE shows and the game moves to GAMEOVER after WaitBeforeGameOver.
    /// </summary>
    private IEnumerator CheckPotentialMatches()
    {
        yield return new WaitForSeconds(Constants.WaitBeforePotentialCheck);

        lstPotential = Hints.GetPotentialMatches(shapeArray);
        if (lstPotential != null)
        {
            while (true)
            {
                GGSoundManager.getInstance().playSFX(Sounds.HINT);
                AnimPotentialCoroutine = Util.AnimPotentialMatches(lstPotential);
                StartCoroutine(AnimPotentialCoroutine);
                yield return new WaitForSeconds(Constants.WaitBeforePotentialCheck);
            }
        }

        // Reached only when no move was found, because the loop above never ends on its own.
        addImageText(ImageText.NO_MOVE);
        this.stateCurr = GameState.WAITBEFOREGAMEOVER;
        yield return new WaitForSeconds(Constants.WaitBeforeGameOver);
        this.stateCurr = GameState.GAMEOVER;
    }

    /// <summary>
    /// Restores the hinted pieces to full scale after an animation is cut off; the loop stops at
    /// the first null entry.
    /// </summary>
    private void ResetScaleOnPotential()
    {
        if (lstPotential != null)
        {
            foreach (var item in lstPotential)
            {
                if (item == null)
                {
                    break;
                }
                item.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Stops any running check first, so only one hint loop runs at a time.
    /// </summary>
    private void StartCheckPotential()
    {
        StopCheckPotential();
        CheckPotentialCoroutine = CheckPotentialMatches();
        StartCoroutine(CheckPotentialCoroutine);
    }

    private void StopCheckPotential()
    {
        if (AnimPotentialCoroutine != null)
        {
            StopCoroutine(AnimPotentialCoroutine);
        }
        if (CheckPotentialCoroutine != null)
        {
            StopCoroutine(CheckPotentialCoroutine);
        }
        ResetScaleOnPotential();
    }
    #endregion

    #region [Button func]

    /// <summary>
    /// Resets the score and depth labels, fills the timer, and shows the stored best score.
    /// </summary>
    private void InitScoreAndDepth()
    {
        txtScore.text = "0";
        txtBestScore.text = UserModel.getInstanse().BestScore.ToString();
        txtDepth.text = "0";

        currentTimePlay = Constants.MaxTimePlay;
        processImg.fillAmount = currentTimePlay / Constants.MaxTimePlay;
    }

    /// <summary>
    /// Adds a piece's score and shows it floating from the piece. During double points the raw
    /// score also builds up in miniDoublePoints.score and txtX2 before it is doubled; for a piece
    /// worth 30, the x2 counter gains 30 and the total gains 60. A score of 0 adds nothing and
    /// shows no popup.
    /// </summary>
    private void IncreaseScore(int score, Vector3 worldPos)
    {
        if (score == 0) { return; }

        if(MiniModel.getInstanse().miniDoublePoints.isDoublePoints)
        {
            MiniModel.getInstanse().miniDoublePoints.score += score;
            txtX2.text = MiniModel.getInstanse().miniDoublePoints.score.ToString();
            score *= 2;
        }

        UserModel.getInstanse().Score += score;
        // Checking after each addition keeps the best score label up to date during a cascade.
        UserModel.getInstanse().CheckBestScore();

        txtScore.text = UserModel.getInstanse().Score.ToString();
        txtBestScore.text = UserModel.getInstanse().BestScore.ToString();

        // ScoreMove
        GameObject go = Instantiate(GetEffects(Constants.SCORE_MOVE), worldPos, Quaternion.identity) as GameObject;         
        go.transform.SetParent(Util.CanvasPopupPanel);         
        go.transform.localScale = Vector3.one;          
        go.GetComponentInChildren<ScoreMove>().initScoreMove(score);      
}

    // gift
    private void BonusTime(long bonus)
    {
        currentTimePlay += bonus;
        Util.ToastMsg("Bonus\n" + bonus + "\nSeconds", 2);
        GGSoundManager.getInstance().playSFX(Sounds.BUFF);

        if (currentTimePlay > Constants.MaxTimePlay)
        {
            currentTimePlay = Constants.MaxTimePlay;
        }

        processImg.fillAmount = currentTimePlay / Constants.MaxTimePlay;
    }

    /// <summary>
    /// Counts the timer down each frame while the board is idle, not frozen and not already at
    /// zero. The last 10 seconds switch to the warning sprite and sound. At zero the value is
    /// clamped and TimeUp starts; the currentTimePlay above 0 check keeps that from running again
    /// on later frames.
    /// </summary>
    private void UpdateTimePlay()
    {
        if (checkTimePlay && !MiniModel.getInstanse().miniFreezeTime.isFreezeTime && currentTimePlay > 0)
        {
            currentTimePlay -= Time.deltaTime;

            if (currentTimePlay <= 10)
            {
                GGSoundManager.getInstance().playSFX(Sounds.TIME_WARNING, true);
                processImg.sprite = processSpr[1];
            }
            else
            {
                GGSoundManager.getInstance().stopSFX(Sounds.TIME_WARNING);
                processImg.sprite = processSpr[0];
            }

            if (currentTimePlay <= 0)
            {
                currentTimePlay = 0;
                StartCoroutine(TimeUp());
                GGSoundManager.getInstance().stopSFX(Sounds.TIME_WARNING);
            }


            // The bar drops by the same rate as the timer, 1 over MaxTimePlay per second, instead
            // of being recomputed from currentTimePlay.
            processImg.fillAmount -= 1.0f / Constants.MaxTimePlay * Time.deltaTime;
        }
    }

    /// <summary>
    /// Spawns a banner on the popup canvas; textId is one of the ImageText constants used in this
    /// file.
    /// </summary>
    private void addImageText(int textId)
    {
        GameObject imageText = Instantiate(GetEffects(Constants.IMAGE_TEXT)) as GameObject;
        imageText.transform.SetParent(Util.CanvasPopupPanel);
        imageText.transform.localScale = Vector3.one;

        imageText.GetComponent<ImageText>().initData(textId);
    }

    private IEnumerator TimeUp()
    {
        addImageText(ImageText.TIME_UP);
        this.stateCurr = GameState.WAITBEFOREGAMEOVER;
        yield return new WaitForSeconds(Constants.WaitBeforeGameOver);
        this.stateCurr = GameState.GAMEOVER;
    }
    #endregion

    /// <summary>
    /// Spends a gift taken from a cleared stone: the in-game gift count drops by one, never below
    /// zero, so CreateNewStone can give another. Only ids found in Database.dictGiftInfo take
    /// effect, and the switch handles freeze time, bonus time and double points.
    /// </summary>
    private void CheckAndActiveGift(int giftId)
    {
        if(giftId <= 0) { return; }

        if (Database.dictGiftInfo.ContainsKey(giftId))
        {
            MiniModel.getInstanse().countGiftInGame--;
            if (MiniModel.getInstanse().countGiftInGame <= 0) { MiniModel.getInstanse().countGiftInGame = 0; }
            
            string giftName = Database.dictGiftInfo[giftId].name;
            long time = Database.dictGiftInfo[giftId].time_active;
            switch (giftId)
            {
                // Freezing shows the freeze sprite and icon; UpdateTimePlay puts the normal
                // sprites back on its next tick after the freeze ends.
                case GiftInfoEntity.FREEZE_TIME:
                    GGSoundManager.getInstance().playSFX(Sounds.FREEZE);
                    Util.ToastMsg(giftName, 2);
                    MiniModel.getInstanse().miniFreezeTime.Active(time);
                    processImg.sprite = processSpr[2];
                    freezeImg.gameObject.show();
                    break;

                case GiftInfoEntity.BONUS_TIME:
                    BonusTime(time);
                    break;

                case GiftInfoEntity.DOUBLE_POINTS:
                    Util.ToastMsg(giftName, 2);
                    GGSoundManager.getInstance().playSFX(Sounds.BUFF);
                    MiniModel.getInstanse().miniDoublePoints.Active(time);
                    txtX2.transform.parent.gameObject.show();
                    break;
            }
        }
    }

    /// <summary>
    /// Clears the display of any gift no longer active; runs at game start and whenever a gift
    /// timer ends. When double points are off, the collected x2 score is shown doubled, pulses up
    /// and back, and the x2 panel is hidden and reset once the pulse ends, unless double points
    /// started again in the meantime.
    /// </summary>
    private void GiftOver()
    {
        if (!MiniModel.getInstanse().miniFreezeTime.isFreezeTime)
        {
            freezeImg.gameObject.hide();
        }

        if(!MiniModel.getInstanse().miniDoublePoints.isDoublePoints)
        {
            int bonus = MiniModel.getInstanse().miniDoublePoints.score*2;
            MiniModel.getInstanse().miniDoublePoints.score = 0;
            txtX2.text = bonus.ToString();

            GoTweenConfig tweenConfigScaleActive = new GoTweenConfig()
                .scale(1.5f)
                .setEaseType(GoEaseType.BackOut);

            GoTweenConfig tweenConfigScaleUnActive = new GoTweenConfig()
                .scale(1f)
                .setEaseType(GoEaseType.BackIn)
                .onComplete((a) => {
                    // Checked again at the end of the tween, since a new double points gift may
                    // have started while it played.
                    if(!MiniModel.getInstanse().miniDoublePoints.isDoublePoints)
                    {
                        txtX2.transform.parent.gameObject.hide();
                        txtX2.text = "0";
                    }
                });

            GoTween tweenIn = new GoTween(txtX2.transform, Constants.WaitBeforeOutX2Gift / 2, tweenConfigScaleActive);
            GoTween tweenOut = new GoTween(txtX2.transform, Constants.WaitBeforeOutX2Gift / 2, tweenConfigScaleUnActive);

            GoTweenChain tweenChain = new GoTweenChain();
            tweenChain.append(tweenIn).append(tweenOut);
            tweenChain.play();
            tweenChain.autoRemoveOnComplete = true;
        }
    }

    /// <summary>
    /// Counts down the freeze and double point gifts by real time from DateTime.Now, not by
    /// Time.deltaTime. timeNow moves forward only when at least one unit has passed, so partial
    /// units carry over to the next frame. While the board is not idle the stamp is reset every
    /// frame, so paused or processing time is not counted. Double points does not count down during
    /// a freeze.
    /// </summary>
    private void UpdateTimeGift()
    {
        if (checkTimePlay && MiniModel.getInstanse().miniFreezeTime.isFreezeTime)
        {
            if (MiniModel.getInstanse().miniFreezeTime.time > 0 && Util.calculatingTimePass(MiniModel.getInstanse().miniFreezeTime.timeNow) > 0)
            {
                long tm = Util.calculatingTimePass(MiniModel.getInstanse().miniFreezeTime.timeNow);
                MiniModel.getInstanse().miniFreezeTime.time -= tm;
                MiniModel.getInstanse().miniFreezeTime.timeNow = DateTime.Now;
                if (MiniModel.getInstanse().miniFreezeTime.time <= 0)
                {
                    MiniModel.getInstanse().miniFreezeTime.time = 0;
                    MiniModel.getInstanse().miniFreezeTime.isFreezeTime = false;
                    GiftOver();
                }
                // Keeps the low-time warning silent during a freeze, since UpdateTimePlay stops
                // counting then.
                GGSoundManager.getInstance().stopSFX(Sounds.TIME_WARNING);
            }
        }
        else
        {
            MiniModel.getInstanse().miniFreezeTime.timeNow = DateTime.Now;
        }


        if (checkTimePlay && !MiniModel.getInstanse().miniFreezeTime.isFreezeTime && MiniModel.getInstanse().miniDoublePoints.isDoublePoints)
        {
            if (MiniModel.getInstanse().miniDoublePoints.time > 0 && Util.calculatingTimePass(MiniModel.getInstanse().miniDoublePoints.timeNow) > 0)
            {
                long tm = Util.calculatingTimePass(MiniModel.getInstanse().miniDoublePoints.timeNow);
                MiniModel.getInstanse().miniDoublePoints.time -= tm;
                MiniModel.getInstanse().miniDoublePoints.timeNow = DateTime.Now;
                if (MiniModel.getInstanse().miniDoublePoints.time <= 0)
                {
                    MiniModel.getInstanse().miniDoublePoints.time = 0;
                    MiniModel.getInstanse().miniDoublePoints.isDoublePoints = false;
                    GiftOver();
                }
            }
        }
        else
        {
            MiniModel.getInstanse().miniDoublePoints.timeNow = DateTime.Now;
        }
    }


    /// <summary>
    /// Opens the pause popup and stops game time. Players without NoAds add to the ad pause
    /// counter. A selection made but not yet swapped is dropped, and the current state is saved so
    /// ResumeOnClick can give it back.
    /// </summary>
    public void PauseOnCLick()
    {
        GGSoundManager.getInstance().playSFX("click");

        if (!UserModel.getInstanse().NoAds)
        {
            GGMobileAds.getInstanse().countPause++;
        }


        // A swap in progress still needs its pair when the game resumes.
        if(hitGo != null && this.stateCurr != GameState.PROCESSING)
        {
            hitGo.GetComponent<JewelController>().Selected = false;
            hitGo = null;
            hitGo2 = null;
        }

        var obj = Util.createPrefab("Prefabs/Common/PausePopup");
        GameObject go = GameObject.Instantiate(obj) as GameObject;
        go.transform.SetParent(Util.CanvasPopupPanel);

        // A time scale of 0 halts Time.deltaTime and every WaitForSeconds in the running
        // coroutines until play resumes.
        Time.timeScale = 0;
        stateBeforePause = this.stateCurr == GameState.SELECTED ? GameState.NONE : this.stateCurr;
        this.stateCurr = GameState.PAUSE;
    }
}
