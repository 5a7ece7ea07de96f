/*
 * Holds the match-3 board as a ROWS by COLUMNS grid of GameObjects, each carrying a Shape
 * component whose Row and Column are kept equal to the cell that holds it. Swap exchanges two
 * cells and tweens the pieces, remembering the pair so UndoSwap can reverse it, while Collapse and
 * Up move pieces and rewrite their coordinates. CheckMatchNomal and CheckMatchSpecial build the
 * list of pieces to destroy. They combine runs found by GetMatchesHor and GetMatchesVer, bonus
 * areas from the GetWhole helpers and GetDestroyByDragon, chained bonuses from ActiveBonusDeep and
 * damaged stones from GetStone. Scoring goes through IncreaseScore, which shares cacheMatches
 * across calls until ResetCacheMatches clears it.
 */
using System.Linq;
using Dragon.Utillities;
using UnityEngine;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

public class ShapeArray
{
	/// <summary>
	/// Set by every Swap call and read by UndoSwap; because UndoSwap passes them back into Swap,
	/// they keep naming the same pair.
	/// </summary>
	private GameObject backupGo1;
	private GameObject backupGo2;
	/// <summary>
	/// Indexed [row, column], with null meaning an empty cell; Contains(GameObject), Remove and the
	/// match helpers rely on a piece's Shape.Row and Shape.Column matching its cell.
	/// </summary>
	private readonly GameObject[,] shapeArray = new GameObject[Constants.ROWS,Constants.COLUMNS];
	/// <summary>
	/// Lists already scored by IncreaseScore, kept until ResetCacheMatches, so the same run found
	/// again from another hit piece or another check adds no points.
	/// </summary>
	private List<List<GameObject>> cacheMatches = new List<List<GameObject>>();

	public GameObject this [int row,int column] {
		get{ 
			// An out-of-range index throws IndexOutOfRangeException here; the coordinates are
			// logged and the exception is rethrown unchanged, while the setter has no such
			// logging.
			try{
				return shapeArray [row, column];
			}catch(Exception e)
			{
				Debug.LogError("An error occurred: " +  e.ToString() + ">>>" + row +"|"+ column);
				throw;
			}
		}
		set{ shapeArray [row, column] = value; }
	}

	/// <summary>
	/// Determines whether this instance contains the specified GameObject.
	/// </summary>
	/// <returns><c>true</c> if this instance contains the specified go; otherwise, <c>false</c>.</returns>
	/// <param name="go">Go.</param>
	public bool Contains(GameObject go) {
		// Reads the coordinates stored on the piece's Shape, so a piece whose stored cell now
		// holds a different object gives false; go must not be null.
		var item = go.GetComponent<Shape>();
		if (Contains(item.Row, item.Column) &&  shapeArray[item.Row, item.Column] == go) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance contains the specified row column.
	/// </summary>
	/// <returns><c>true</c> if this instance contains the specified row column; otherwise, <c>false</c>.</returns>
	/// <param name="row">Row.</param>
	/// <param name="column">Column.</param>
	public bool Contains(int row, int column) {
		// Only a bounds check; an in-range empty cell still gives true.
		if (row >= 0 && row <Constants.ROWS && column >= 0 && column <Constants.COLUMNS) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Remove the specified GameObject.
	/// </summary>
	/// <param name="go">Go.</param>
	public void Remove(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		// Clears the cell named by the piece's own Row and Column rather than searching the grid
		// for go.
		var item = go.GetComponent<Shape>();
		shapeArray[item.Row, item.Column] = null;
	}

	/// <summary>
	/// Transformers the jewel.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="bonus">Bonus.</param>
	public void TransformerJewel(GameObject go, BonusType bonus) {
		// Non-jewels are ignored, and the bonus is applied only when BonusTypeUtil.CompareBonus
		// accepts the pair of current and new bonus.
		if (go == null || !Util.IsJewel(go)) {
			return;
		}
		var item = go.GetComponent<Shape>();
		if (!BonusTypeUtil.CompareBonus (item.Bonus, bonus)) {
			return;
		}
		var jewel = go.GetComponent<JewelController> ();
		// The visual is changed using the jewel's current Type before the new bonus is recorded on
		// the Shape.
		jewel.ChangeJewel(item.Type, bonus);
		item.Bonus = bonus;
	}

	/// <summary>
	/// Transformers the stone.
	/// </summary>
	/// <returns><c>true</c>, if stone was transformered, <c>false</c> otherwise.</returns>
	/// <param name="stone">Stone.</param>
	public bool TransformerStone(GameObject stone)
	{
		// Callers lower Level before calling; false means the stone has no level left and the
		// caller should destroy it, while true means it was redrawn at its new level and survives.
		var item = stone.GetComponent<Shape>();
 		if (item.Level <= 0) {
			return false;
		}
		var controller = stone.GetComponent<StoneController> ();
		controller.EffectStone (stone.transform.position);
		controller.ChangeStone(item.Type, item.Level, item.giftId);
		return true;
	}

	/// <summary>
	/// Resets the cache matches.
	/// </summary>
	public void ResetCacheMatches()
	{
		// Clears the shared score cache so that runs found in a later round of checks can score
		// again.
		cacheMatches.Clear ();
	}

	/// <summary>
	/// Swap the specified go1 and go2.
	/// </summary>
	/// <param name="go1">Go1.</param>
	/// <param name="go2">Go2.</param>
	public void Swap(GameObject go1, GameObject go2)
	{
		// The pair is stored before anything changes so UndoSwap can call Swap on the same objects
		// and exchange them back.
		backupGo1 = go1;
		backupGo2 = go2;
		var item1 = go1.GetComponent<Shape>();
		var item2 = go2.GetComponent<Shape>();
		var row = item1.Row;
		var column = item1.Column;
		var newRow = item2.Row;
		var newColumn = item2.Column;

		// Cells are exchanged using coordinates read before Shape.SwapColumnRow runs.
		var tmp = shapeArray[row, column];
		shapeArray[row, column] = shapeArray[newRow, newColumn];
		shapeArray[newRow, newColumn] = tmp;

		Shape.SwapColumnRow(item1, item2);

		// Both pieces need a JewelController; each tween targets the other piece's position as
		// read at this call.
		go1.transform.GetComponent<JewelController>().Selected = false;
		go1.transform.positionTo(Constants.SwapDuration, go2.transform.position);
		go2.transform.GetComponent<JewelController>().Selected = false;
		go2.transform.positionTo(Constants.SwapDuration, go1.transform.position);
	}

	/// <summary>
	/// Undoes the swap.
	/// </summary>
	public void UndoSwap()
	{
		// Calling this before any Swap throws; otherwise swapping the same pair again restores
		// both cells.
		if (backupGo1 == null || backupGo2 == null)
		{
			throw new Exception("Backup is null");
		}
		Swap(backupGo1, backupGo2);
	}

	/// <summary>
	/// Collapse the specified columns.
	/// </summary>
	/// <param name="columns">Columns.</param>
	public AlteredMatInfo Collapse(List<int> columns)
	{
		// For each listed column, rows are scanned upward from 0, and each null cell takes the
		// nearest piece from a higher row, whose Shape coordinates are then updated and which is
		// recorded in the result. A column listed twice changes nothing on the second pass,
		// because all its empty cells are by then at the top with nothing above them.
		var result = new AlteredMatInfo();
		foreach (var column in columns)
		{
			// The top row is skipped because no cell above it could fill it.
			for (var row = 0; row < Constants.ROWS - 1; row++)
			{
				if (shapeArray[row, column] == null)
				{
					for (var newRow = row + 1; newRow < Constants.ROWS; newRow++)
					{
						if (shapeArray[newRow, column] != null)
						{
							shapeArray[row, column] = shapeArray[newRow, column];
							shapeArray[newRow, column] = null;
							// MaxDistance holds the longest fall in world units; for example, a
							// hole at row 1 filled from row 4 gives 3 * SlotSize.y.
							if ((newRow-row)*Constants.SlotSize.y > result.MaxDistance)
							{
								result.MaxDistance = (newRow - row)* Constants.SlotSize.y;
							}
							shapeArray[row, column]
								.GetComponent<Shape>()
								.Row = row;
							shapeArray[row, column]
								.GetComponent<Shape>()
								.Column = column;
							result.AddGoMat(shapeArray[row, column]);
							// One piece fills one hole; the cell it left becomes a hole that a
							// later row of the scan fills.
							break;
						}
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Up the specified totalRowWithMissingAllStone.
	/// </summary>
	/// <param name="totalRowWithMissingAllStone">Total row with missing all stone.</param>
	public AlteredMatInfo Up(int totalRowWithMissingAllStone)
	{
		// Every cell must hold a piece, since each one's Shape is read without a null check. All
		// Row values are shifted first and written back afterwards, so no piece is moved twice by
		// being read from a cell that was already overwritten.
		var result = new AlteredMatInfo ();
		foreach (var go in shapeArray) {
			go.GetComponent<Shape> ().Row += totalRowWithMissingAllStone;
			result.AddGoMat (go);
		}

		foreach (var go in result.ListGoMat) {
			var shape = go.GetComponent<Shape> ();
			// Pieces shifted outside the grid stay in the result list but are not written back
			// into shapeArray.
			if (Contains(shape.Row, shape.Column)) {
				shapeArray[shape.Row, shape.Column] = go;
			}
		}

		return result;
	}

	/// <summary>
	/// Gets the empty items on column.
	/// </summary>
	/// <returns>The empty items on column.</returns>
	/// <param name="column">Column.</param>
	public List<ShapeInfo> GetEmptyItemsOnColumn(int column)
	{
		// Coordinates of null cells in ascending row order; after Collapse on that column these
		// are its topmost cells.
		var result = new List<ShapeInfo>();
		for (int row = 0; row < Constants.ROWS; row++)
		{
			if (shapeArray[row, column] == null)
			{
				result.Add(new ShapeInfo()
				{
					Row = row,
					Column = column
				});
			}
		}

		return result;
	}

	public class ShapeInfo
	{
		public int Column { get; set; }
		public int Row { get; set; }
	}

	/// <summary>
	/// Gets the total row with missing all stones.
	/// </summary>
	/// <returns>The total row with missing all stones.</returns>
	public int GetTotalRowWithMissingAllStones() {
		var countRow = 0;
		var stones = new List<GameObject>();
		// Counts the rows among the first TotalRowWithStone rows that hold no stone at all; the
		// stones list only records whether one was found, and the inner loop stops at the first
		// stone.
		for (var row = 0; row < Constants.TotalRowWithStone; row++) {
			stones.Clear ();
			for (var column = 0; column < Constants.COLUMNS; column++) {
				if (shapeArray[row, column].IsStone()) {
					stones.Add(shapeArray[row, column]);
					break;
				}
			}
			if (stones.Count == 0) {
				countRow++;
			}
		}
		return countRow;
	}

	/// <summary>
	/// Checks the match nomal.
	/// </summary>
	/// <param name="go">Go.</param>
	public List<GameObject> CheckMatchNomal(GameObject go)
	{
		// Collects the horizontal and vertical runs through go, each kept only if it reaches
		// MinMatchesNormal, and lets each run mark a bonus to create.
		var result = new List<GameObject>();
		if (go == null || !go.IsJewel()) {
			return result;
		}

		var matches = GetMatchesHor(go);
		if (matches.Count >= Constants.MinMatchesNormal) {
			CheckCreateBonus (matches);
			result.AddRange(matches);
		}
		var matchesVer = GetMatchesVer(go);
		if (matchesVer.Count >= Constants.MinMatchesNormal) {
			CheckCreateBonus (matchesVer);
			result.AddRange(matchesVer);
		}
		// For an L or T shape, the combined list is checked again for a WholeZone bonus. For
		// example, two runs of 3 that share go give 6 entries, because go appears in both, which
		// passes the count of at least 5.
		if (matches.Count >= Constants.MinMatchesNormal && matchesVer.Count >= Constants.MinMatchesNormal) {
			CheckCreateBonus (result, true);
		}
		var listCacheStoneForCheckBonus = new List<GameObject> ();
		// Bonus pieces caught in the runs trigger their areas, and so on through ActiveBonusDeep;
		// the empty cache lets every bonus piece fire.
		result = ActiveBonusDeep (result, listCacheStoneForCheckBonus);
		// result.Count is read on each pass, so stones appended here are also visited; GetStone
		// returns nothing for them because it only acts on jewels.
		for (var i = 0; i < result.Count; i++) {
			result.AddRange (GetStone (result[i]));
		}

		// A piece can arrive from both runs and from bonus areas, so duplicates are removed.
		return result.Distinct ().ToList();
	}

	/// <summary>
	/// Runs found from several hit pieces are merged; because cacheMatches is shared, a run reached
	/// from two hit pieces scores once.
	/// </summary>
	public List<GameObject> CheckMatchNomal(List<GameObject> hitGoes) {
		var listMatches = new List<GameObject> ();
		foreach (var hitGo in hitGoes) {
			listMatches.AddRange (CheckMatchNomal(hitGo));
		}
		return listMatches.Distinct ().ToList ();
	}
		
	/// <summary>
	/// Checks the match special.
	/// </summary>
	/// <param name="go1">Go1.</param>
	/// <param name="go2">Go2.</param>
	public List<GameObject> CheckMatchSpecial(GameObject go1, GameObject go2, bool isEatDragon = false)
	{
		// Without a dragon, each piece's area is chosen by its bonus, with column taking
		// precedence over row and row over zone; the areas are kept only when both pieces carry
		// such a bonus.
		var item1 = go1.GetComponent<Shape> ();
		var item2 = go2.GetComponent<Shape> ();
		var result = new List<GameObject> ();
		if (!isEatDragon) {
			var matches = new List<GameObject> ();
			var matches2 = new List<GameObject> ();
			if (BonusTypeUtil.ContainWholeColumn (item1.Bonus)) {
				matches = GetWholeColumn (go1);
			} else if (BonusTypeUtil.ContainWholeRow (item1.Bonus)) {
				matches = GetWholeRow (go1);
			} else if (BonusTypeUtil.ContainWholeZone (item1.Bonus)) {
				matches = GetWholeZone (go1);
			}

			if (BonusTypeUtil.ContainWholeColumn (item2.Bonus)) {
				matches2 = GetWholeColumn (go2);
			} else if (BonusTypeUtil.ContainWholeRow (item2.Bonus)) {
				matches2 = GetWholeRow (go2);
			} else if (BonusTypeUtil.ContainWholeZone (item2.Bonus)) {
				matches2 = GetWholeZone (go2);
			}
			if (matches.Count > 0 && matches2.Count > 0) {
				result.AddRange (matches.Union (matches2).Distinct ().ToList ());
			}
		} else {
			// GetDestroyByDragon receives the partner as its go and the dragon as its dragon. With
			// two dragons, go2 becomes the partner and the whole-board branch runs.
			var partner = BonusTypeUtil.ContainDragon (item1.Bonus) ? go2 : go1;
			var dragon = BonusTypeUtil.ContainDragon (item1.Bonus) ? go1 : go2;
			result.AddRange (GetDestroyByDragon (partner, dragon));
		}
		// Normal runs through both pieces are added whichever branch ran.
		result.AddRange (CheckMatchNomal (go1).Union (CheckMatchNomal (go2)).Distinct ().ToList ());

		// Both swapped pieces are pre-cached so that ActiveBonusDeep does not trigger their
		// bonuses a second time.
		var listCacheStoneForCheckBonus = new List<GameObject> ();
		listCacheStoneForCheckBonus.Add (go1);
		listCacheStoneForCheckBonus.Add (go2);
		result = ActiveBonusDeep (result, listCacheStoneForCheckBonus);

		return result.Distinct ().ToList ();
	}

	/// <summary>
	/// Checks the create bonus.
	/// </summary>
	/// <param name="lstItem">Lst item.</param>
	private void CheckCreateBonus(List<GameObject> lstItem, bool eatZone = false)
	{
		// Marks pieces with the bonus the run will create, through BonusCreated and
		// GoBonusCreated, without creating it. Item 0 is the hit piece, because the run builders
		// add go first and Distinct keeps order, so GoBonusCreated points at it. The list must not
		// be empty.
		var first = lstItem[0].GetComponent<Shape>();
		// Exactly four in a run: a single row gives WholeRow and anything else gives WholeColumn.
		// The check is skipped for the combined L or T list.
		if (lstItem.Count == 4 && first.Bonus == BonusType.None && !eatZone)
		{
			bool isHor = true;
			for (int i = 3; i > 0; i--)
			{
				if (lstItem[i].GetComponent<Shape>().Row != first.Row)
				{
					isHor = false;
					break;
				}
			}
			if (isHor)
			{
				// Walks items 3 down to 1; if any already has the bonus to be created, nothing is
				// marked, and reaching item 1 without a hit marks every item.
				for (int i = 3; i > 0; i--)
				{
					if (lstItem[i].GetComponent<Shape>().Bonus == BonusType.WholeRow)
					{
						break;
					}
					if (i == 1)
					{
						for (int j = 0; j < lstItem.Count; j++)
						{
							lstItem[j].GetComponent<Shape>().GoBonusCreated = lstItem[0];
							lstItem[j].GetComponent<Shape>().BonusCreated = BonusType.WholeRow;
						}
						break;
					}
				}
			}
			else
			{
				for (int i = 3; i > 0; i--)
				{
					if (lstItem[i].GetComponent<Shape>().Bonus == BonusType.WholeColumn)
					{
						break;
					}
					if (i == 1)
					{
						for (int j = 0; j < lstItem.Count; j++)
						{
							lstItem[j].GetComponent<Shape>().GoBonusCreated = lstItem[0];
							lstItem[j].GetComponent<Shape>().BonusCreated = BonusType.WholeColumn;
						}
						break;
					}
				}

			}
		}
		// A combined L or T list of at least 5 marks WholeZone, unless the first piece already has
		// Dragon or WholeZone. Marking starts at item 1, so item 0 keeps whatever the straight
		// runs marked on it.
		if (lstItem.Count >= 5 && first.Bonus != BonusType.Dragon && first.Bonus != BonusType.WholeZone && eatZone)
		{
			for (int i = lstItem.Count - 1; i > 0; i--)
			{
				if (lstItem[i].GetComponent<Shape>().Bonus == BonusType.WholeZone)
				{
					break;
				}
				if (i == 1)
				{
					for (int j = 1; j < lstItem.Count; j++)
					{
						lstItem[j].GetComponent<Shape>().BonusCreated = BonusType.WholeZone;
						lstItem[j].GetComponent<Shape>().GoBonusCreated = lstItem[0];
					}
					break;
				}
			}
		}
		// A straight run of 5 or more marks Dragon, using the same rule as above of skipping when
		// a later item already has that bonus.
		if (lstItem.Count >= 5 && first.Bonus != BonusType.Dragon && !eatZone)
		{
			for (int i = lstItem.Count - 1; i > 0; i--)
			{
				if (lstItem[i].GetComponent<Shape>().Bonus == BonusType.Dragon)
				{
					break;
				}
				if (i == 1)
				{
					for (int j = 0; j < lstItem.Count; j++)
					{
						lstItem[j].GetComponent<Shape>().GoBonusCreated = lstItem[0];
						lstItem[j].GetComponent<Shape>().BonusCreated = BonusType.Dragon;
					}
					break;
				}
			}
		}


	}

	/// <summary>
	/// Gets the stone on. If the small jewel disappears the stone appears damage.
	/// </summary>
	/// <returns>The destroyed stones.</returns>
	/// <param name="go">Go.</param>
	private List<GameObject> GetStone(GameObject go)
	{
		// Only three neighbours of a destroyed jewel are damaged: the cell one row lower and the
		// cells left and right, not the cell one row higher. Each call lowers the stone's Level by
		// one, so a stone next to two destroyed jewels loses two levels.
		List<GameObject> matches = new List<GameObject>();

		if (Util.IsJewel (go)) {
			var shape = go.GetComponent<Shape> ();
			if (Contains (shape.Row - 1, shape.Column) && Util.IsStone (shapeArray [shape.Row - 1, shape.Column])) {
				shapeArray [shape.Row - 1, shape.Column].GetComponent<Shape> ().Level--;
				if (!TransformerStone(shapeArray[shape.Row - 1, shape.Column])) {
					matches.Add (shapeArray [shape.Row - 1, shape.Column]);
				}
			}
			if (Contains (shape.Row, shape.Column - 1) && Util.IsStone (shapeArray [shape.Row, shape.Column - 1])) {
				shapeArray [shape.Row , shape.Column - 1].GetComponent<Shape> ().Level--;
				if (!TransformerStone(shapeArray[shape.Row, shape.Column - 1])) {
					matches.Add(shapeArray [shape.Row, shape.Column - 1]);
				}
			}
			if (Contains (shape.Row, shape.Column + 1) && Util.IsStone (shapeArray [shape.Row, shape.Column + 1])) {
				shapeArray [shape.Row, shape.Column + 1].GetComponent<Shape> ().Level--;
				if (!TransformerStone(shapeArray[shape.Row, shape.Column + 1])) {
					matches.Add (shapeArray [shape.Row, shape.Column + 1]);
				}
			}
		}
		return matches.Distinct().ToList();
	}

	/// <summary>
	/// Increases the score.
	/// </summary>
	/// <param name="matches">Matches.</param>
	/// <param name="hitGo">Hit go.</param>
	private void IncreaseScore(List<GameObject> matches, GameObject hitGo)
	{
		// Scores only when the hit piece is a jewel and no cached list is reported equal by
		// EqualListGo. Each jewel in the run then adds PointAJewel to the hit piece's TotalScore.
		if (hitGo == null || !hitGo.IsJewel()) {
			return;
		}

		for (var i = 0; i < cacheMatches.Count; i++) {
			if (cacheMatches [i].EqualListGo (matches)) {
				//if there is one type in list then break, can't add point again
				return;
			}
		}
		cacheMatches.Add (matches);

		var shape = hitGo.GetComponent<Shape> ();
		foreach (var go in matches)
			if (go.IsJewel())
			{
				shape.TotalScore += Constants.PointAJewel;
			}
	}

	/// <summary>
	/// Gets the matches hor.
	/// </summary>
	/// <returns>The matches hor.</returns>
	/// <param name="go">Go.</param>
	private List<GameObject> GetMatchesHor(GameObject go)
	{
		// Walks left and then right from go while cells are non-null and of the same type,
		// stopping at the first gap. For example, go at column 3 with columns 1, 2 and 4 matching
		// and column 0 not gives go, column 2, column 1 and column 4, a count of 4. Runs shorter
		// than MinMatchesNormal come back empty and unscored.
		var matches = new List<GameObject>();
		if (go == null || !go.IsJewel()) {
			return matches;
		}
		matches.Add(go);
		var shape = go.GetComponent<Shape>();
		var column = shape.Column;
		var row = shape.Row;
		if (column != 0)
		{
			for (var j = column - 1; j >= 0; j--)
			{
				if (Contains(row, j) && shapeArray[row, j] != null && 
					shapeArray[row, j].GetComponent<Shape>().IsSameType(shape.Type))
				{
					matches.Add(shapeArray[row, j]);
				}
				else
				{
					break;
				}
			}
		}
		if (column != Constants.COLUMNS - 1)
		{
			for (var j = column + 1; j < Constants.COLUMNS; j++)
			{
				if (Contains(row, j) && shapeArray[row, j] != null &&
					shapeArray[row, j].GetComponent<Shape>().IsSameType(shape.Type))
				{
					matches.Add(shapeArray[row, j]);
				}
				else
				{
					break;
				}
			}
		}

		if (matches.Count < Constants.MinMatchesNormal)
		{
			matches.Clear();
		}
		else
		{
			matches = matches.Distinct().ToList();
			IncreaseScore(matches, go);
		}

		return matches;
	}

	/// <summary>
	/// Gets the matches ver.
	/// </summary>
	/// <returns>The matches ver.</returns>
	/// <param name="go">Go.</param>
	private List<GameObject> GetMatchesVer(GameObject go)
	{
		// Same walk as GetMatchesHor along the column: lower rows first, then higher rows, with go
		// at index 0.
		var matches = new List<GameObject>();
		if (go == null || !go.IsJewel()) {
			return matches;
		}
		matches.Add(go);
		var shape = go.GetComponent<Shape>();
		var column = shape.Column;
		var row = shape.Row;
		if (row != 0)
		{
			for (int i = row - 1; i >= 0; i--)
			{
				if (Contains(i, column) && shapeArray[i, column] != null &&
					shapeArray[i, column].GetComponent<Shape>().IsSameType(shape.Type))
				{
					matches.Add(shapeArray[i, column]);
				}
				else
				{
					break;
				}
			}
		}
		if (row != Constants.ROWS - 1)
		{
			for (int i = row + 1; i < Constants.ROWS; i++)
			{
				if (Contains(i, column) && shapeArray[i, column] != null &&
					shapeArray[i, column].GetComponent<Shape>().IsSameType(shape.Type))
				{
					matches.Add(shapeArray[i, column]);
				}
				else
				{
					break;
				}
			}
		}
		if (matches.Count < Constants.MinMatchesNormal)
		{
			matches.Clear();
		}
		else
		{
			matches = matches.Distinct().ToList();
			IncreaseScore(matches, go);
		}

		return matches;
	}

	/// <summary>
	/// Decides whether a piece inside a bonus area is destroyed, and changes stones as it decides,
	/// so a stone checked twice is hit twice. Jewels are always destroyed and null cells never are.
	/// </summary>
	private bool checkMatDestroyBySpecial(GameObject go)
	{
		if (go == null) {
			return false;
		}
		if (Util.IsJewel (go)) {
			return true;
		} else if (Util.IsStone (go)) {
			var shape = go.GetComponent<Shape>();
			// Stones with a giftId and more than one level drop to level 1 and survive.
			if (shape.giftId > 0 && shape.Level > 1) {
				shape.Level = 1;
				TransformerStone (go);
				return false;
			}
			// Every other stone loses MAX_LEVEL_STONE levels and is destroyed.
			shape.Level -= Constants.MAX_LEVEL_STONE;
			return true;
		} else {
			return false;
		}
	}
		
	/// <summary>
	/// Gets the whole column.
	/// </summary>
	/// <returns>The whole column.</returns>
	/// <param name="go">Go.</param>
	private List<GameObject> GetWholeColumn(GameObject go)
	{
		// Returns go plus each piece in its column that checkMatDestroyBySpecial accepts, plus
		// stones damaged by the jewels among them. Go is itself met again in the scan, and
		// Distinct removes the repeat.
		var matches = new List<GameObject>();
		if (go == null || !go.IsJewel()) {
			return matches;
		}
		matches.Add(go);
		var shape = go.GetComponent<Shape>();

		for (var i = 0; i < Constants.ROWS; i++)
		{
			var tmpMat = shapeArray[i, shape.Column];
			if (tmpMat != null && checkMatDestroyBySpecial(tmpMat))
			{
				matches.Add(tmpMat);
				if (tmpMat.IsJewel())
				{
					matches.AddRange(GetStone(tmpMat));
				}
			}
		}

		matches = matches.Distinct().ToList();
		IncreaseScore (matches, go);

		return matches;
	}

	/// <summary>
	/// Gets the whole row.
	/// </summary>
	/// <returns>The whole row.</returns>
	/// <param name="go">Go.</param>
	private List<GameObject> GetWholeRow(GameObject go)
	{
		// Same as GetWholeColumn along go's row.
		var matches = new List<GameObject>();
		if (go == null || !go.IsJewel())
		{
			return matches;
		}
		matches.Add(go);
		var shape = go.GetComponent<Shape>();

		for (var i = 0; i < Constants.COLUMNS; i++)
		{
			var tmpMat = shapeArray[shape.Row, i];
			if (tmpMat != null && checkMatDestroyBySpecial(tmpMat))
			{
				matches.Add(tmpMat);
				if (tmpMat.IsJewel())
				{
					matches.AddRange(GetStone(tmpMat));
				}
			}
		}

		matches = matches.Distinct().ToList();
		IncreaseScore(matches, go);

		return matches;
	}

	/// <summary>
	/// Gets the whole zone.
	/// </summary>
	/// <returns>The whole zone.</returns>
	/// <param name="go">Go.</param>
	private List<GameObject> GetWholeZone(GameObject go)
	{
		// Only the up to eight in-bounds neighbours are gathered; null neighbours are dropped by
		// checkMatDestroyBySpecial.
		var matches = new List<GameObject>();
		var temporaryMat = new List<GameObject>();
		if (go == null || !go.IsJewel())
		{
			return matches;
		}
		matches.Add(go);
		var shape = go.GetComponent<Shape>();
		if (Contains(shape.Row, shape.Column +1))
		{
			temporaryMat.Add(shapeArray[shape.Row, shape.Column + 1]);
		}
		if (Contains(shape.Row, shape.Column - 1))
		{
			temporaryMat.Add(shapeArray[shape.Row, shape.Column - 1]);
		}
		if (Contains(shape.Row + 1, shape.Column))
		{
			temporaryMat.Add(shapeArray[shape.Row + 1, shape.Column]);
		}
		if (Contains(shape.Row - 1, shape.Column))
		{
			temporaryMat.Add(shapeArray[shape.Row - 1, shape.Column]);
		}
		if (Contains(shape.Row - 1, shape.Column - 1))
		{
			temporaryMat.Add(shapeArray[shape.Row - 1, shape.Column - 1]);
		}
		if (Contains(shape.Row - 1, shape.Column + 1))
		{
			temporaryMat.Add(shapeArray[shape.Row - 1, shape.Column + 1]);
		}
		if (Contains(shape.Row + 1, shape.Column - 1))
		{
			temporaryMat.Add(shapeArray[shape.Row + 1, shape.Column - 1]);
		}
		if (Contains(shape.Row + 1, shape.Column + 1))
		{
			temporaryMat.Add(shapeArray[shape.Row + 1, shape.Column + 1]);
		}

		for (var i = 0; i < temporaryMat.Count; i++) {
			if (checkMatDestroyBySpecial(temporaryMat[i]))
			{
				matches.Add(temporaryMat[i]);
				if (temporaryMat[i].IsJewel())
				{
					matches.AddRange(GetStone(temporaryMat[i]));
				}
			}
		}

		matches = matches.Distinct().ToList();
		IncreaseScore(matches, go);

		return matches;
	}

	/// <summary>
	/// Go is the dragon's partner, and its bonus picks the branch. A dragon partner sweeps every
	/// cell, and a plain partner takes every piece of its type. A partner with another bonus copies
	/// its Type and Bonus onto same-type pieces that have no bonus, so that ActiveBonusDeep in
	/// CheckMatchSpecial later fires their areas. Each gathered piece is then filtered through
	/// checkMatDestroyBySpecial.
	/// </summary>
	private List<GameObject> GetDestroyByDragon(GameObject go, GameObject dragon)
	{
		var matches = new List<GameObject>();
		var temporaryMat = new List<GameObject>();
		if (go == null || !go.IsJewel())
		{
			return matches;
		}
		temporaryMat.Add(go);
		temporaryMat.Add(dragon);
		var shape = go.GetComponent<Shape>();
		if (BonusTypeUtil.ContainDragon(shape.Bonus))
		{
			foreach (var mat in shapeArray)
			{
				temporaryMat.Add(mat);
			}
		}
		else if (BonusTypeUtil.ContainsNone(shape.Bonus))
		{
			foreach (var mat in shapeArray)
			{
				if (mat != null && mat.GetComponent<Shape>().IsSameType(shape.Type))
				{
					mat.GetComponent<Shape>().DestroyBy = go;
					temporaryMat.Add(mat);
				}
			}
			// The plain-partner branch sets the wait time outright, whereas the bonus branch below
			// adds WaitTranformerJewel to the current value for each piece it converts.
			GameController.WaitTimeEffectDragon = Constants.EffectDragonDuration + Constants.BounceDuration;
		}
		else
		{
			foreach (var mat in shapeArray)
			{
				if (mat != null && mat.GetComponent<Shape>().IsSameType(shape.Type))
				{
					if (!BonusTypeUtil.ContainsBonus(mat.GetComponent<Shape>().Bonus))
					{
						mat.GetComponent<Shape>().Type = shape.Type;
						mat.GetComponent<Shape>().Bonus = shape.Bonus;
						GameController.WaitTimeEffectDragon += Constants.WaitTranformerJewel;
					}
					mat.GetComponent<Shape>().DestroyBy = go;
					temporaryMat.Add(mat);
				}
			}
		}
		for (var i = 0; i < temporaryMat.Count; i++) {
			if (checkMatDestroyBySpecial(temporaryMat[i]))
			{
				matches.Add(temporaryMat[i]);
				if (temporaryMat[i].IsJewel())
				{
					matches.AddRange(GetStone(temporaryMat[i]));
				}
			}
		}

		matches = matches.Distinct().ToList();
		IncreaseScore(matches, go);

		return matches;
	}
		
	/// <summary>
	/// Contains the bonus.
	/// </summary>
	/// <returns>The bonus.</returns>
	/// <param name="matches">Matches.</param>
	/// <param name="cache">Cache.</param>
	private List<GameObject> ContainsBonus(List<GameObject> matches, List<GameObject> cache)
	{
		// Keeps the pieces that carry any bonus and are not yet in the cache, which is the set
		// still to be triggered.
		var mats = new List<GameObject>();
		foreach (var match in matches) {
			if (match != null && BonusTypeUtil.ContainsBonus (match.GetComponent<Shape> ().Bonus) && !cache.Contains(match)) {
				mats.Add (match);
			}
		}
		return mats.Distinct().ToList();
	}

	/// <summary>
	/// Actives the bonus deep.
	/// </summary>
	/// <returns>The bonus deep.</returns>
	/// <param name="matches">Matches.</param>
	/// <param name="cache">Cache.</param>
	private List<GameObject> ActiveBonusDeep(List<GameObject> matches, List<GameObject> cache)
	{
		// Repeats until no untriggered bonus piece remains. Each round unions the areas of newly
		// found bonus pieces into matches, adds them to cache, and rescans the grown list. For
		// example, a row bonus that catches a column-bonus piece adds that column in the next
		// round. Bonus pieces whose bonus is not column, row or zone are cached but add nothing,
		// and the caller's cache list is extended in place.
		var list = ContainsBonus (matches, cache);
		while (list.Count > 0) {
			foreach (var go in list) {
				if (BonusTypeUtil.ContainWholeColumn(go.GetComponent<Shape>().Bonus)) {
					matches = matches.Union (GetWholeColumn (go)).Distinct ().ToList ();
				} else if (BonusTypeUtil.ContainWholeRow(go.GetComponent<Shape>().Bonus)) {
					matches = matches.Union (GetWholeRow (go)).Distinct ().ToList ();
				} else if (BonusTypeUtil.ContainWholeZone(go.GetComponent<Shape>().Bonus)) {
					matches = matches.Union (GetWholeZone (go)).Distinct ().ToList ();
				}
			}
			cache.AddRange (list);
			list = ContainsBonus (matches, cache);
		}

		return matches.Distinct ().ToList ();
	}
}
