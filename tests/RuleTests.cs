/*
 * Tests the board rules, hints and helpers directly rather than through play. Most tests build a
 * ShapeArray by hand with Grid, Gem and Rock, call one method such as CheckMatchNomal,
 * CheckMatchSpecial, Collapse, Up or a Hints check, and compare the cells it returns, collected by
 * Where, against cells written as "row,column" text. The board is taken as 9 rows of 8 columns, 72
 * cells in all. Other tests draw from Util's depth tables under a fixed Random seed, compare the
 * shipped JSON with ZenJson's output, and drive billing events and sound toggles through the
 * scenes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Prime31;
using Dragon.Databases;
using Dragon.Models;
using Dragon.Sounds;
using Dragon.Utillities;
using static TestGame;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// The rules, branches and error paths under the jobs: ShapeArray, Hints, Util, the data
/// tables, payments and sound settings.
/// </summary>
public class RuleTests
{
    // A fresh board of prefab pieces: stones in the first stoneRows rows, then jewels of type
    // 1 + (column + 2*row) % 5, which has no pair of equal neighbours. Type 0 never meets it.
    static ShapeArray Grid(int stoneRows = 0)
    {
        // Starting GameScene makes the Controller prefabs available. The types differ by 1 (mod 5)
        // along a row and by 2 (mod 5) along a column; for example, cell 4,3 gets 1 + (3 + 8) % 5
        // = 2.
        Start("GameScene");
        var sa = new ShapeArray();
        for (int r = 0; r < Constants.ROWS; r++)
        {
            for (int c = 0; c < Constants.COLUMNS; c++)
            {
                if (r < stoneRows) Rock(sa, r, c, 1);
                else Gem(sa, r, c, 1 + (c + 2 * r) % 5);
            }
        }
        return sa;
    }

    /// <summary>
    /// The type indexes TYPE_JEWLS. Index 0 lies outside the grid's 1 to 5, so type-0 pieces only
    /// match one another.
    /// </summary>
    static Shape Gem(ShapeArray sa, int r, int c, int type, BonusType bonus = BonusType.None)
    {
        return Put(sa, r, c, Controller.JewelPrefab, Constants.TYPE_JEWLS[type], bonus, 0, 0);
    }

    static Shape Rock(ShapeArray sa, int r, int c, int level, int gift = 0)
    {
        return Put(sa, r, c, Controller.StonePrefab, Constants.TYPE_STONES, BonusType.None, level, gift);
    }

    /// <summary>
    /// The new piece replaces the array entry, but the old object stays in the scene. For this
    /// reason, DragonTakesThePartnersColour filters Engine.objects with sa.Contains.
    /// </summary>
    static Shape Put(ShapeArray sa, int r, int c, GameObject prefab, string type, BonusType bonus, int level, int gift)
    {
        var go = (GameObject)Object.Instantiate(prefab);
        var s = go.GetComponent<Shape>();
        s.Assign(type, r, c);
        s.Bonus = bonus;
        s.Level = level;
        s.giftId = gift;
        sa[r, c] = go;
        return s;
    }

    static Shape S(ShapeArray sa, int r, int c) => sa[r, c].GetComponent<Shape>();

    /// <summary>
    /// Parses space-separated "row,column" pairs; for example, "5,2 -1,0" gives (5,2) and (-1,0).
    /// Negative values are kept for the hint offsets.
    /// </summary>
    static (int, int)[] Cells(string text) => text.Split(' ')
        .Select(p => p.Split(',')).Select(p => (int.Parse(p[0]), int.Parse(p[1]))).ToArray();

    /// <summary>
    /// Uses the Row and Column stored on each Shape, so order and duplicates in the result list do
    /// not matter.
    /// </summary>
    static HashSet<(int, int)> Where(List<GameObject> gos) => gos
        .Select(go => go.GetComponent<Shape>()).Select(s => (s.Row, s.Column)).ToHashSet();

    static IEnumerable<(int, int)> Row(int r) => Enumerable.Range(0, Constants.COLUMNS).Select(c => (r, c));
    static IEnumerable<(int, int)> Column(int c) => Enumerable.Range(0, Constants.ROWS).Select(r => (r, c));

    [Theory]
    [InlineData("5,2 5,1 5,3", BonusType.None)]
    [InlineData("5,2 5,1 5,3 5,4", BonusType.WholeRow)]
    [InlineData("4,6 3,6 5,6 6,6", BonusType.WholeColumn)]
    [InlineData("5,3 5,1 5,2 6,3 7,3", BonusType.WholeZone)]
    [InlineData("5,3 5,1 5,2 5,4 5,5", BonusType.Dragon)]
    public void MatchShapeMarksTheBonusToCreate(string cells, BonusType expected)
    {
        // The first cell listed is the piece passed in as the hit. A bonus forms for four in a
        // row, four in a column, an L of 3 plus 3 and five in a row, and not for three.
        var sa = Grid();
        var line = Cells(cells);
        foreach (var (r, c) in line) Gem(sa, r, c, 0);
        GameObject hit = sa[line[0].Item1, line[0].Item2];

        var result = sa.CheckMatchNomal(hit);

        Assert.Equal(line.ToHashSet(), Where(result));
        foreach (var (r, c) in line)
        {
            Assert.Equal(expected, S(sa, r, c).BonusCreated);
            // Every matched piece records the bonus, but GoBonusCreated points at the hit piece
            // only when there is a bonus.
            Assert.Equal(expected == BonusType.None ? null : hit, S(sa, r, c).GoBonusCreated);
        }
    }

    [Fact]
    public void BonusesCaughtInAMatchSetOffTheirLines()
    {
        var sa = Grid();
        // The WholeColumn jewel at 5,1 clears column 1, which takes 7,1's WholeRow and clears row
        // 7, which takes 7,5's WholeZone and clears the 3-by-3 block around it.
        foreach (var r in new[] { 2, 3, 4 }) Gem(sa, r, 1, 0);
        Gem(sa, 5, 1, 0, BonusType.WholeColumn);
        S(sa, 7, 1).Bonus = BonusType.WholeRow;
        S(sa, 7, 5).Bonus = BonusType.WholeZone;

        var result = sa.CheckMatchNomal(sa[3, 1]);

        var zone = from r in new[] { 6, 7, 8 } from c in new[] { 4, 5, 6 } select (r, c);
        Assert.Equal(Column(1).Union(Row(7)).Union(zone).ToHashSet(), Where(result));
        // Although the match is four in a column, none of its pieces marks a new bonus.
        Assert.All(new[] { 2, 3, 4, 5 }, r => Assert.Equal(BonusType.None, S(sa, r, 1).BonusCreated));
    }

    [Fact]
    public void MatchedJewelsWearDownTheStonesBelowAndBeside()
    {
        // The matched row 4 sits on the stones of rows 0 to 3. The stones at 4,0 and 4,4 are
        // beside it and 5,2 is above it.
        var sa = Grid(4);
        foreach (var c in new[] { 1, 2, 3 }) Gem(sa, 4, c, 0);
        Rock(sa, 4, 0, 1);
        Rock(sa, 4, 4, 2);
        Rock(sa, 3, 1, 2);
        Rock(sa, 3, 3, 3);
        Rock(sa, 5, 2, 1);

        var result = sa.CheckMatchNomal(sa[4, 2]);

        // Level-1 stones below (3,2) and beside (4,0) fall to 0 and join the result. Higher stones
        // lose one level, and 5,2 above the match keeps its level.
        Assert.Equal(Cells("4,1 4,2 4,3 4,0 3,2").ToHashSet(), Where(result));
        Assert.Equal(1, S(sa, 3, 1).Level);
        Assert.StartsWith("stone_1_", sa[3, 1].GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(2, S(sa, 3, 3).Level);
        Assert.StartsWith("stone_2_", sa[3, 3].GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(1, S(sa, 4, 4).Level);
        Assert.Equal(1, S(sa, 5, 2).Level);
        Assert.True(S(sa, 3, 2).Level <= 0 && S(sa, 4, 0).Level <= 0);
    }

    [Fact]
    public void TwoSwappedBonusesFireTogetherAndGiftStonesSurviveAtLevelOne()
    {
        // The WholeColumn at 6,3 and the WholeRow at 6,4 fire together over column 3 and row 6.
        // The stones in column 3 are gift stones at 0,3 (level 2) and 2,3 (level 1), with a
        // level-3 stone at 1,3.
        var sa = Grid(4);
        Rock(sa, 0, 3, 2, 1);
        Rock(sa, 1, 3, 3);
        Rock(sa, 2, 3, 1, 2);
        S(sa, 6, 3).Bonus = BonusType.WholeColumn;
        S(sa, 6, 4).Bonus = BonusType.WholeRow;

        var result = sa.CheckMatchSpecial(sa[6, 3], sa[6, 4]);

        var expected = Column(3).Where(p => p != (0, 3)).Union(Row(6)).ToHashSet();
        Assert.Equal(expected, Where(result));
        // The level-2 gift stone is brought down to level 1 as stone_1_gift and left out of the
        // result. The level-3 plain stone and the level-1 gift stone both go.
        Assert.Equal(1, S(sa, 0, 3).Level);
        Assert.Equal("stone_1_gift", sa[0, 3].GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(S(sa, 1, 3).Level <= 0 && S(sa, 2, 3).Level <= 0);

        // With only one bonus in the pair, CheckMatchSpecial returns an empty list.
        S(sa, 6, 4).Bonus = BonusType.None;
        Assert.Empty(sa.CheckMatchSpecial(sa[6, 3], sa[6, 4]));
    }

    [Fact]
    public void DragonTakesThePartnersColour()
    {
        var sa = Grid();
        // The partner at 5,4 is jewel_5, since 1 + (4 + 10) % 5 = 5. The fives are collected
        // before the call, because the match may change them.
        var dragon = Gem(sa, 5, 3, 0, BonusType.Dragon).gameObject;
        GameObject partner = sa[5, 4];
        var fives = Engine.objects.Select(go => go.GetComponent<Shape>())
            .Where(s => s != null && sa.Contains(s.gameObject) && s.Type == "jewel_5").ToList();

        var result = sa.CheckMatchSpecial(dragon, partner, true);

        // The dragon removes every jewel_5 plus its own cell, marks the partner as their destroyer
        // and sets the wait to the effect time plus the bounce time.
        Assert.Equal(fives.Select(s => (s.Row, s.Column)).Append((5, 3)).ToHashSet(), Where(result));
        Assert.All(fives, s => Assert.Same(partner, s.DestroyBy));
        Assert.Equal(Constants.EffectDragonDuration + Constants.BounceDuration, GameController.WaitTimeEffectDragon);

        // This time the partner carries WholeRow and is passed first. Every plain five turns into
        // a WholeRow bonus, while the five at 2,5 keeps its own WholeColumn.
        sa = Grid();
        dragon = Gem(sa, 5, 3, 0, BonusType.Dragon).gameObject;
        partner = sa[5, 4];
        partner.GetComponent<Shape>().Bonus = BonusType.WholeRow;
        S(sa, 2, 5).Bonus = BonusType.WholeColumn;
        GameController.WaitTimeEffectDragon = 0;

        result = sa.CheckMatchSpecial(partner, dragon, true);

        var plainFives = Cells("0,4 1,2 1,7 2,0 3,3 4,1 4,6 6,2 6,7 7,0 7,5 8,3");
        Assert.All(plainFives, p => Assert.Equal(BonusType.WholeRow, S(sa, p.Item1, p.Item2).Bonus));
        Assert.All(plainFives, p => Assert.Same(partner, S(sa, p.Item1, p.Item2).DestroyBy));
        Assert.Equal(BonusType.WholeColumn, S(sa, 2, 5).Bonus);
        // The wait grows by WaitTranformerJewel for each of the 12 plain fives turned, after being
        // set to 0 just before the call.
        Assert.Equal(12 * Constants.WaitTranformerJewel, GameController.WaitTimeEffectDragon, 4);
        // Superset only bounds the result: row 5 is limited to the three cells at the swap, and
        // each other row may be cleared by a turned five.
        var blasted = Enumerable.Range(0, 9).Where(r => r != 5).SelectMany(Row).Union(Cells("5,3 5,4 5,5"));
        Assert.Superset(blasted.ToHashSet(), Where(result));

        // Two dragons swapped together clear all 72 cells, stones included.
        sa = Grid(4);
        Gem(sa, 5, 3, 0, BonusType.Dragon);
        Gem(sa, 5, 4, 0, BonusType.Dragon);
        Assert.Equal(72, sa.CheckMatchSpecial(sa[5, 3], sa[5, 4], true).Count);
    }

    [Fact]
    public void CollapseDropsPiecesIntoTheGaps()
    {
        var sa = Grid();
        // Column 2 loses rows 1, 3 and 4. Column 5 loses only its top cell, which has nothing
        // above it to fall.
        var kept = new[] { 0, 2, 5, 6, 7, 8 }.Select(r => sa[r, 2]).ToList();
        GameObject top = sa[7, 5];
        foreach (var r in new[] { 1, 3, 4 }) sa[r, 2] = null;
        sa[8, 5] = null;

        var info = sa.Collapse(new List<int> { 2, 5 });

        for (int r = 0; r < Constants.ROWS; r++)
        {
            // The kept pieces settle in rows 0 to 5 in their old order with their Row fields
            // updated, leaving rows 6 to 8 empty.
            Assert.Same(r < kept.Count ? kept[r] : null, sa[r, 2]);
            if (r < kept.Count) Assert.Equal(r, kept[r].GetComponent<Shape>().Row);
        }
        Assert.Null(sa[8, 5]);
        Assert.Same(top, sa[7, 5]);
        // ListGoMat holds the moved pieces only, so the piece already at row 0 is absent.
        // MaxDistance is three slots, because each piece above row 4 fell past three gaps.
        Assert.Equal(kept.Skip(1).ToHashSet(), info.ListGoMat.ToHashSet());
        Assert.Equal(3 * Constants.SlotSize.y, info.MaxDistance);
    }

    [Fact]
    public void UpShiftsEveryRowAndReturnsThePiecesPushedOff()
    {
        var sa = Grid();
        var before = new GameObject[Constants.ROWS, Constants.COLUMNS];
        foreach (var (r, c) in Enumerable.Range(0, 9).SelectMany(Row)) before[r, c] = sa[r, c];

        // Up(2) raises every piece by two rows. Rows 7 and 8 are pushed off the array, yet all 72
        // pieces are listed as moved.
        var moved = sa.Up(2).ListGoMat;

        Assert.Equal(72, moved.Count);
        foreach (var (r, c) in Enumerable.Range(0, 9).SelectMany(Row))
        {
            Assert.Equal(r + 2, before[r, c].GetComponent<Shape>().Row);
            Assert.Equal(r < 7, sa.Contains(before[r, c]));
            if (r < 7) Assert.Same(before[r, c], sa[r + 2, c]);
        }
    }

    [Fact]
    public void RowsWithoutStonesAreCountedAndUndoNeedsASwap()
    {
        // Rows 0 and 3 become all jewels, but row 2 keeps the stone at column 7, so only two rows
        // count.
        var sa = Grid(4);
        foreach (var c in Enumerable.Range(0, 8)) Gem(sa, 0, c, 1 + c % 5);
        foreach (var c in Enumerable.Range(0, 7)) Gem(sa, 2, c, 1 + c % 5);
        foreach (var c in Enumerable.Range(0, 8)) Gem(sa, 3, c, 1 + c % 5);
        Assert.Equal(2, sa.GetTotalRowWithMissingAllStones());

        var fresh = new ShapeArray();
        // UndoSwap on an array that has had no swap throws with the message "Backup is null".
        Assert.Equal("Backup is null", Assert.Throws<Exception>(() => fresh.UndoSwap()).Message);
        GameObject a = sa[5, 5], b = sa[5, 6];
        sa.Swap(a, b);
        Assert.Same(b, sa[5, 5]);
        // The undo puts both objects back and resets the Column stored in the moved Shape.
        sa.UndoSwap();
        Assert.Same(a, sa[5, 5]);
        Assert.Same(b, sa[5, 6]);
        Assert.Equal(5, a.GetComponent<Shape>().Column);
    }

    /// <summary>
    /// Maps short names to the Hints checks so that the theory rows can choose one. Each check
    /// takes the row, the column and the array.
    /// </summary>
    static readonly Dictionary<string, Func<int, int, ShapeArray, List<GameObject>>> Checks = new()
    {
        ["H1"] = Hints.CheckHorizontal1, ["H2"] = Hints.CheckHorizontal2,
        ["H3"] = Hints.CheckHorizontal3, ["H4"] = Hints.CheckHorizontal4,
        ["V1"] = Hints.CheckVertical1, ["V2"] = Hints.CheckVertical2,
        ["V3"] = Hints.CheckVertical3, ["V4"] = Hints.CheckVertical4,
    };

    [Theory]
    [InlineData("H1", "0,0 0,1 -1,-1", "0,-1")]
    [InlineData("H1", "0,0 0,1 1,-1", "0,-1")]
    [InlineData("H2", "0,0 0,1 -1,2", "0,2")]
    [InlineData("H2", "0,0 0,1 1,2", "0,2")]
    [InlineData("H3", "0,0 0,1 0,3", "0,2")]
    [InlineData("H3", "0,0 0,1 0,-2", "0,-1")]
    [InlineData("H4", "0,0 0,2 1,1", "0,1")]
    [InlineData("H4", "0,0 0,2 -1,1", "0,1")]
    [InlineData("V1", "0,0 1,0 -1,-1", "-1,0")]
    [InlineData("V1", "0,0 1,0 -1,1", "-1,0")]
    [InlineData("V2", "0,0 1,0 2,-1", "2,0")]
    [InlineData("V2", "0,0 1,0 2,1", "2,0")]
    [InlineData("V3", "0,0 1,0 3,0", "2,0")]
    [InlineData("V3", "0,0 1,0 -2,0", "-1,0")]
    [InlineData("V4", "0,0 2,0 1,-1", "1,0")]
    [InlineData("V4", "0,0 2,0 1,1", "1,0")]
    public void HintFindsEachMovePattern(string check, string offsets, string gap)
    {
        var sa = Grid();
        // The offsets are taken from 4,3. For example, H1 "0,0 0,1 -1,-1" is a pair at 4,3 and 4,4
        // plus a piece at 3,2 that one move brings into 4,2.
        var cells = Cells(offsets).Select(o => (4 + o.Item1, 3 + o.Item2)).ToList();
        foreach (var (r, c) in cells) Gem(sa, r, c, 0);
        var expected = cells.Select(p => sa[p.Item1, p.Item2]).ToList();

        // The check returns the three pieces in the order listed. GetPotentialMatches finds the
        // same set because the grid has no other move.
        Assert.Equal(expected, Checks[check](4, 3, sa));
        Assert.Equal(expected.ToHashSet(), Hints.GetPotentialMatches(sa).ToHashSet());

        // A stone in the gap cell blocks the move, so the check returns null.
        var g = Cells(gap)[0];
        Rock(sa, 4 + g.Item1, 3 + g.Item2, 1);
        Assert.Null(Checks[check](4, 3, sa));
    }

    [Fact]
    public void HintSpecialSwapsAndNoMoveBoard()
    {
        var sa = Grid();
        // The plain grid has no move at all, so GetPotentialMatches returns null.
        Assert.Null(Hints.GetPotentialMatches(sa));

        S(sa, 4, 3).Bonus = BonusType.WholeRow;
        Assert.Null(Hints.CheckSpecial(4, 3, sa));
        // A lone WholeRow gives nothing, but a WholeColumn just above it at 5,3 makes a swappable
        // pair.
        S(sa, 5, 3).Bonus = BonusType.WholeColumn;
        Assert.Equal(new[] { sa[4, 3], sa[5, 3] }, Hints.CheckSpecial(4, 3, sa));

        // A Dragon pairs with its left neighbour, and once that cell is a stone, with its right
        // neighbour.
        S(sa, 4, 3).Bonus = BonusType.Dragon;
        Assert.Equal(new[] { sa[4, 3], sa[4, 2] }, Hints.CheckSpecial(4, 3, sa));
        Rock(sa, 4, 2, 1);
        Assert.Equal(new[] { sa[4, 3], sa[4, 4] }, Hints.CheckSpecial(4, 3, sa));
    }

    [Fact]
    public void TimeFormatsAndUnits()
    {
        // "ss" pads to two digits but does not wrap at 60. 3725 is 1 h 2 min 5 s, "mm/ss" counts
        // total minutes, and an unknown format gives "".
        Assert.Equal("07", Util.calculatingTimeDisplay(7, "ss"));
        Assert.Equal("75", Util.calculatingTimeDisplay(75, "ss"));
        Assert.Equal("01:02:05", Util.calculatingTimeDisplay(3725, "hh/mm/ss"));
        Assert.Equal("01:02", Util.calculatingTimeDisplay(3725, "hh/mm"));
        Assert.Equal("62:05", Util.calculatingTimeDisplay(3725, "mm/ss"));
        Assert.Equal("10:10", Util.calculatingTimeDisplay(610, "mm/ss"));
        Assert.Equal("", Util.calculatingTimeDisplay(3725, "mm"));

        // 36 hours after DateTimeBegin is 1 whole day, 2160 minutes and 129600 seconds. "weeks"
        // gives 0.
        var date = Util.DateTimeBegin.AddHours(36);
        Assert.Equal(1, Util.calculatingDateTime(date, "days"));
        Assert.Equal(36, Util.calculatingDateTime(date, "hours"));
        Assert.Equal(2160, Util.calculatingDateTime(date, "minutes"));
        Assert.Equal(129600, Util.calculatingDateTime(date, "seconds"));
        Assert.Equal(129600000, Util.calculatingDateTime(date, "milliseconds"));
        Assert.Equal(0, Util.calculatingDateTime(date, "weeks"));
    }

    /// <summary>
    /// Returns the fraction of n draws that gave each value from 0 to 3.
    /// </summary>
    static double[] Shares(Func<int> draw, int n = 4000)
    {
        var counts = new double[4];
        for (int i = 0; i < n; i++) counts[draw()]++;
        return counts.Select(x => x / n).ToArray();
    }

    /// <summary>
    /// Reseeds before each run, so two runs with the same seed can be compared draw by draw.
    /// </summary>
    static List<int> Draws(int seed, Func<int> draw)
    {
        Random.InitState(seed);
        return Enumerable.Range(0, 300).Select(_ => draw()).ToList();
    }

    [Fact]
    public void StoneLevelsAndGiftsFollowTheDepthTable()
    {
        // Depth 0 always gives level 1 and depth 10 never gives level 3. The ranges allow about
        // ±0.03 around the expected shares over 4000 draws.
        Database.LoadDB();
        Random.InitState(1);
        Assert.Equal(new double[] { 0, 1, 0, 0 }, Shares(() => Util.GetLevelPreStoneByDepth(0)));
        var at10 = Shares(() => Util.GetLevelPreStoneByDepth(10));
        Assert.Equal(0, at10[3]);
        Assert.InRange(at10[2], 0.22, 0.28);
        var at35 = Shares(() => Util.GetLevelPreStoneByDepth(35));
        Assert.InRange(at35[1], 0.37, 0.43);
        Assert.InRange(at35[3], 0.08, 0.12);
        var gifts = Shares(() => Util.GetGiftIdByDepth(0));
        Assert.InRange(gifts[0], 0.67, 0.73);
        Assert.All(gifts.Skip(1), s => Assert.InRange(s, 0.08, 0.12));

        // Under the same seed, depth 999 draws exactly as depth 50 does.
        Assert.Equal(Draws(5, () => Util.GetLevelPreStoneByDepth(50)), Draws(5, () => Util.GetLevelPreStoneByDepth(999)));
        Assert.Equal(Draws(5, () => Util.GetGiftIdByDepth(50)), Draws(5, () => Util.GetGiftIdByDepth(999)));
        Assert.Contains(3, Draws(5, () => Util.GetLevelPreStoneByDepth(999)));
        // The maximum gift count by depth: 3 at 0, 2 from 3 to 10, 3 at 11 and 20, and 4 from 21
        // on.
        Assert.Equal(new[] { 3, 2, 2, 3, 3, 4, 4 }, new[] { 0, 3, 10, 11, 20, 21, 999 }.Select(Util.GetMaxGiftByDepth));
    }

    [Fact]
    public void UniqueRandomIntRepeatsNothingWithinARound()
    {
        Random.InitState(11);
        var used = new List<int>();
        for (int round = 0; round < 3; round++)
        {
            var drawn = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                // Draws lie in 1 to 5. The used list grows by one each draw and is emptied by the
                // fifth, so each round of five is 1 to 5 in some order.
                drawn.Add(Util.UniqueRandomInt(1, 6, used));
                Assert.Equal(i < 4 ? drawn : new List<int>(), used);
            }
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, drawn.OrderBy(x => x));
        }
    }

    [Fact]
    public void ShippedTablesAreZenJsonOutput()
    {
        Start("MenuScene");
        // Each ZenJson builder must reproduce the shipped resource text exactly.
        var zen = new GameObject("z").AddComponent<ZenJson>();
        Assert.Equal(Resources.Load<TextAsset>("Data/DepthInfo").text, zen.jsonBuilderDepthInfo());
        Assert.Equal(Resources.Load<TextAsset>("Data/GiftInfo").text, zen.jsonBuilderGiftInfo());
    }

    [Fact]
    public void LoadDbFillsTheTablesAfresh()
    {
        Start("MenuScene");
        var zen = new GameObject("z").AddComponent<ZenJson>();
        // Extra keys added between two loads are gone after the second, which shows that LoadDB
        // rebuilds the tables rather than merging into them.
        Database.LoadDB();
        Database.dictDepthInfo[777] = Database.dictDepthInfo[0];
        Database.dictGiftInfo[9] = Database.dictGiftInfo[1];
        Database.LoadDB();

        // The depths run from 0 to 50 and the gift ids from 1 to 3. Each entry must equal
        // ZenJson's getters for that key.
        Assert.Equal(Enumerable.Range(0, 51), Database.dictDepthInfo.Keys.OrderBy(k => k));
        foreach (var (depth, e) in Database.dictDepthInfo)
        {
            Assert.Equal(depth, e.depth);
            Assert.Equal(zen.GetMaxGiftInGame(depth), e.max_gift);
            for (int id = 1; id <= 3; id++)
            {
                Assert.Equal(zen.GetPercentStone(depth, id), e.dictStones[id]);
                Assert.Equal(zen.GetPercentGift(depth, id), e.dictGifts[id]);
            }
        }
        Assert.Equal(new[] { 1, 2, 3 }, Database.dictGiftInfo.Keys.OrderBy(k => k));
        foreach (var (id, g) in Database.dictGiftInfo)
        {
            Assert.Equal(zen.getGiftName(id), g.name);
            Assert.Equal(zen.getGiftTimeActiveInSeconds(id), g.time_active);
        }
    }

    /// <summary>
    /// Adds the owned purchase, if any, before Play, then lets half a second of loading run.
    /// </summary>
    static void Load(GooglePurchase owned)
    {
        Start("MenuScene");
        if (owned != null) GoogleIAB.ownedPurchases.Add(owned);
        Press("PlayOnClick");
        Seconds(0.5);
    }

    [Fact]
    public void PurchaseOwnedAtLoadingRemovesAds()
    {
        Load(null);
        Assert.False(UserModel.getInstanse().NoAds);
        // A canceled purchase does not remove ads. A purchased one does, already during
        // LoadingScene.
        Load(new GooglePurchase { productId = "removead", purchaseState = GooglePurchase.GooglePurchaseState.Canceled });
        Assert.False(UserModel.getInstanse().NoAds);
        Load(new GooglePurchase { productId = "removead", purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
        Assert.Equal("LoadingScene", Application.loadedLevelName);
        Assert.True(UserModel.getInstanse().NoAds);
    }

    static string[] Toasts() => GameObject.FindGameObjectsWithTag("Toast").Select(go => go.GetComponent<Toast>().msg).ToArray();

    [Fact]
    public void PurchaseConsumesAnOwnedProductFirstAndShowsFailures()
    {
        NewGame();
        Press("PauseOnCLick");
        Seconds(0.1);

        // With nothing owned, the purchase is logged and fails with a "not paid" toast, which is
        // gone three seconds later.
        Press("NoAdsOnClick");
        Assert.Contains("------ purchase product:removead", Log.ToString());
        Assert.Contains("Purchase of removead was not paid", Toasts());

        Seconds(3);
        Assert.Empty(Toasts());
        Log.GetStringBuilder().Clear();
        // An owned product is consumed first. Its success is logged before the purchase fails, and
        // the owned list ends empty.
        GoogleIAB.ownedPurchases.Add(new GooglePurchase { productId = "removead", purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
        Press("NoAdsOnClick");
        string log = Log.ToString();
        int consume = log.IndexOf("------ consume product:removead");
        Assert.True(consume >= 0);
        Assert.True(log.IndexOf("consumePurchaseSucceededEvent") > consume);
        Assert.True(log.IndexOf("purchaseFailedEvent: Purchase of removead was not paid") > consume);
        Assert.Empty(GoogleIAB.ownedPurchases);
        Assert.Equal(new[] { "Purchase of removead was not paid" }, Toasts());
        Assert.False(UserModel.getInstanse().NoAds);

        Seconds(3);
        // A failed consume shows its message after "Error in processing payment:".
        GoogleIABManager.consumePurchaseFailed("x");
        Assert.Equal(new[] { "Error in processing payment:x" }, Toasts());
    }

    /// <summary>
    /// True once a clip's pool child exists, which only happens after the clip has played.
    /// </summary>
    static bool HasClip(string name) => GameObject.Find("GGSoundManager").transform.Find("GGClip_" + name) != null;

    [Fact]
    public void SoundSettingsAreOnByDefaultAndEffectsObeyThem()
    {
        Start("MenuScene");
        var sound = GGSoundManager.getInstance();
        Assert.Equal(1, sound.IsMusicOn);
        Assert.Equal(1, sound.IsSFXOn);

        // With effects off, playSFX creates no pool for the hint. Turning effects back on lets it
        // play.
        sound.onOffSFX();
        sound.playSFX(Sounds.HINT);
        Assert.False(HasClip(Sounds.HINT));
        sound.onOffSFX();
        sound.playSFX(Sounds.HINT);
        Assert.True(HasClip(Sounds.HINT));
    }
}
