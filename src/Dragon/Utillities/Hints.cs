/*
 * Finds a move to hint on the jewel grid. GetPotentialMatches walks every cell of a ShapeArray row
 * by row and runs eight pattern checks plus one bonus-piece check on each cell; every check
 * returns the pieces of one possible match, or null. Each pattern check looks for two same-type
 * pieces, either adjacent or split by one gap, plus a third same-type piece orthogonally next to
 * the cell that would complete the line of three. That completing cell must pass Util.IsJewel.
 * Candidates collect in one list kept across rows, and a random one is returned as soon as enough
 * have been found.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Dragon.Utillities
{
	public class Hints
	{
		public Hints ()
		{
		}

		/// <summary>
		/// Gets the potential matches.
		/// </summary>
		/// <returns>The potential matches.</returns>
		/// <param name="shapes">Shapes.</param>
		public static List <GameObject> GetPotentialMatches (ShapeArray shapes)
		{
			// Not reset between rows, so the count tested after each row includes candidates from
			// every row scanned so far.
			List <List <GameObject>> listResult = new List<List<GameObject>>();

			// Row-major scan over the 9 x 8 grid; all nine checks below run on every cell,
			// independently of each other.
			for (int r = 0; r < Constants.ROWS; r++)
			{
				for (int c = 0; c < Constants.COLUMNS; c++)
				{
                    // Horizontal patterns: pair with the third piece diagonal on the left (1),
                    // pair with the third piece diagonal on the right (2), pair with the third
                    // piece in line past a gap (3), and two same-type pieces split by a gap with
                    // the third piece in row - 1 or row + 1 of the gap column (4).
                    List<GameObject> checkMatch1 = CheckHorizontal1(r, c, shapes);
                    List<GameObject> checkMatch2 = CheckHorizontal2(r, c, shapes);
                    List<GameObject> checkMatch3 = CheckHorizontal3(r, c, shapes);
                    List<GameObject> checkMatch4 = CheckHorizontal4(r, c, shapes);
                    
                    // Same four patterns turned along the column, with rows and columns swapped.
                    List<GameObject> checkMatch5 = CheckVertical1(r, c, shapes);
                    List<GameObject> checkMatch6 = CheckVertical2(r, c, shapes);
                    List < GameObject > checkMatch7 = CheckVertical3(r, c, shapes);
                    List < GameObject > checkMatch8 = CheckVertical4(r, c, shapes);
                    
                    // The bonus check yields two-piece candidates instead of three.
                    List < GameObject > checkMatch9 = CheckSpecial(r, c, shapes);
                    
                    // Null means the pattern does not occur at this cell, and one cell can add
                    // several candidates. Candidates are not de-duplicated, so the same pieces
                    // found from two cells count twice in the random pick.
                    if (checkMatch1 != null)
					{
						listResult.Add(checkMatch1);
					}
					if (checkMatch2 != null)
					{
						listResult.Add(checkMatch2);
					}
					if (checkMatch3 != null)
					{
						listResult.Add(checkMatch3);
					}
					if (checkMatch4 != null)
					{
						listResult.Add(checkMatch4);
					}
					if (checkMatch5 != null)
					{
						listResult.Add(checkMatch5);
					}
					if (checkMatch6 != null)
					{
						listResult.Add(checkMatch6);
					}
					if (checkMatch7 != null)
					{
						listResult.Add(checkMatch7);
					}
					if (checkMatch8 != null)
					{
						listResult.Add(checkMatch8);
					}
					if (checkMatch9 != null)
					{
						listResult.Add(checkMatch9);
					}
				}

				// Checked after each complete row. For example, if rows 0 to 2 give one candidate
				// and row 3 gives two more, the count reaches 3 and one of the three is returned,
				// leaving rows 4 to 8 unscanned. Random.Range with int bounds excludes the upper
				// bound, so any index from 0 to Count - 1 can come out.
				if (listResult.Count >= 3)
				{
					return listResult[Random.Range(0, listResult.Count)];
				}
				else if (r >= Constants.ROWS / 2 && (listResult.Count > 0) && listResult.Count < 3)
				{
					// From row ROWS / 2 = 4 on, one or two candidates are enough; before that row,
					// the scan continues gathering. For example, a single candidate found in row 1
					// is held until row 4 finishes, then returned unless rows 2 to 4 raised the
					// count to three.
					return listResult[Random.Range(0, listResult.Count)];
				}
			}
			
			// Reached only when every row was scanned and the list is still empty, so null means
			// no candidate of these shapes exists on the board.
			return null;
		}

		/// <summary>
		/// Checks the horizontal1.
		/// </summary>
		/// <returns>The horizontal1.</returns>
		/// <param name="row">Row.</param>
		/// <param name="column">Column.</param>
		/// <param name="shapes">Shapes.</param>
		public static List <GameObject> CheckHorizontal1 (int row, int column, ShapeArray shapes)
		{
			// Pair (row, column) and (row, column + 1) of one type; the completing cell is (row,
			// column - 1), and the third piece is sought diagonally beside it, in row - 1 first,
			// then row + 1. The list holds the pair first, then the third piece. For example, a
			// pair at (2,3),(2,4) with a same-type piece at (1,2) gives [(2,3),(2,4),(1,2)],
			// provided (2,2) passes Util.IsJewel.
			if (Util.IsJewel(shapes[row, column]) &&
			    shapes.Contains(row, column + 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row, column + 1].GetComponent <Shape> ().Type))
			{
				// Every neighbor is passed to shapes.Contains before it is read, because the
				// shifted coordinates can fall outside 0..ROWS-1 or 0..COLUMNS-1, such as column -
				// 1 at column 0. The third piece is only compared by type; only the gap cell must
				// pass Util.IsJewel.
				if (shapes.Contains(row - 1, column - 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row - 1, column - 1].GetComponent <Shape> ().Type) &&
				    shapes.Contains(row, column - 1) && Util.IsJewel(shapes[row, column - 1]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row, column + 1]);
					result.Add(shapes[row - 1, column - 1]);
					
					return result;
				}
				else if (shapes.Contains(row + 1, column - 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 1, column - 1].GetComponent <Shape> ().Type) &&
				         shapes.Contains(row, column - 1) && Util.IsJewel(shapes[row, column - 1]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row, column + 1]);
					result.Add(shapes[row + 1, column - 1]);
					
					return result;
				}
			}
			return null;
		}

		public static List <GameObject> CheckHorizontal2 (int row, int column, ShapeArray shapes)
		{
			// Mirror of CheckHorizontal1 on the right: the completing cell is (row, column + 2),
			// and the third piece sits at row - 1 or row + 1 in that column. For example, a pair
			// at (5,0),(5,1) with no match at (4,2), a match at (6,2) and a jewel at (5,2) gives
			// [(5,0),(5,1),(6,2)].
			if (Util.IsJewel(shapes[row, column]) &&
			    shapes.Contains(row, column + 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row, column + 1].GetComponent <Shape> ().Type))
			{
				if (shapes.Contains(row - 1, column + 2) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row - 1, column + 2].GetComponent <Shape> ().Type) &&
				    shapes.Contains(row, column + 2) && Util.IsJewel(shapes[row, column + 2]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row, column + 1]);
					result.Add(shapes[row - 1, column + 2]);
					
					return result;
				}
				else if (shapes.Contains(row + 1, column + 2) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 1, column + 2].GetComponent <Shape> ().Type) &&
				         shapes.Contains(row, column + 2) && Util.IsJewel(shapes[row, column + 2]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row, column + 1]);
					result.Add(shapes[row + 1, column + 2]);
					
					return result;
				}
			}
			return null;
		}

		public static List <GameObject> CheckHorizontal3 (int row, int column, ShapeArray shapes)
		{
			// The third piece lies in the same row, one cell past a gap: at (row, column + 3)
			// across gap column + 2, or else at (row, column - 2) across gap column - 1. For
			// example, types A A x A in columns 0 to 3 yield [(r,0),(r,1),(r,3)].
			if (Util.IsJewel(shapes[row, column]) &&
			    shapes.Contains(row, column + 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row, column + 1].GetComponent <Shape> ().Type))
			{
				if (shapes.Contains(row, column + 3) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row, column + 3].GetComponent <Shape> ().Type) &&
				    shapes.Contains(row, column + 2) && Util.IsJewel(shapes[row, column + 2]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row, column + 1]);
					result.Add(shapes[row, column + 3]);
					
					return result;
				}
				else if (shapes.Contains(row, column - 2) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row, column - 2].GetComponent <Shape> ().Type) &&
				         shapes.Contains(row, column - 1) && Util.IsJewel(shapes[row, column - 1]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row, column + 1]);
					result.Add(shapes[row, column - 2]);
					
					return result;
				}
			}
			return null;
		}

		public static List <GameObject> CheckHorizontal4 (int row, int column, ShapeArray shapes)
		{
			// Here the two same-type pieces are (row, column) and (row, column + 2), with the
			// completing gap (row, column + 1) between them. The third piece is taken from row + 1
			// before row - 1 in the gap column, and the list puts the outer pair first.
			if (Util.IsJewel(shapes[row, column]) &&
			    shapes.Contains(row, column + 2) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row, column + 2].GetComponent <Shape> ().Type))
			{
				if (shapes.Contains(row + 1, column + 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 1, column + 1].GetComponent <Shape> ().Type) &&
				    shapes.Contains(row, column + 1) && Util.IsJewel(shapes[row, column + 1]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row, column + 2]);
					result.Add(shapes[row + 1, column + 1]);
					
					return result;
				}
				else if (shapes.Contains(row - 1, column + 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row - 1, column + 1].GetComponent <Shape> ().Type) &&
				         shapes.Contains(row, column + 1) && Util.IsJewel(shapes[row, column + 1]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row, column + 2]);
					result.Add(shapes[row - 1, column + 1]);
					
					return result;
				}
			}
			
			return null;
		}

		public static List <GameObject> CheckSpecial (int row, int column, ShapeArray shapes)
		{
			// Yields two-piece candidates for bonus jewels. Neighbors are tried in the order left,
			// right, row - 1, row + 1, and the first that qualifies wins.
			if (Util.IsJewel(shapes[row, column]))
			{
                // A Dragon pairs with any orthogonal neighbor that passes Util.IsJewel, whatever
                // that neighbor's type or bonus.
                if (BonusTypeUtil.ContainDragon(shapes[row, column].GetComponent<Shape>().Bonus))
                {
                    if (shapes.Contains(row, column - 1) && Util.IsJewel(shapes[row, column - 1]))
                    {
                        List<GameObject> result = new List<GameObject>();
                        result.Add(shapes[row, column]);
                        result.Add(shapes[row, column - 1]);

                        return result;
                    }
                    else if (shapes.Contains(row, column + 1) && Util.IsJewel(shapes[row, column + 1]))
                    {
                        List<GameObject> result = new List<GameObject>();
                        result.Add(shapes[row, column]);
                        result.Add(shapes[row, column + 1]);

                        return result;
                    }
                    else if (shapes.Contains(row - 1, column) && Util.IsJewel(shapes[row - 1, column]))
                    {
                        List<GameObject> result = new List<GameObject>();
                        result.Add(shapes[row, column]);
                        result.Add(shapes[row - 1, column]);

                        return result;
                    }
                    else if (shapes.Contains(row + 1, column) && Util.IsJewel(shapes[row + 1, column]))
                    {
                        List<GameObject> result = new List<GameObject>();
                        result.Add(shapes[row, column]);
                        result.Add(shapes[row + 1, column]);

                        return result;
                    }
                }
                else if (BonusTypeUtil.ContainsBonus(shapes[row, column].GetComponent<Shape>().Bonus))
				{
					// The remaining bonus types reach here, since ContainsBonus also covers Dragon
					// but that case was taken above. They pair only with a neighbor that itself
					// carries a bonus, which may be a Dragon.
					if (shapes.Contains(row, column - 1) && Util.IsJewel(shapes[row, column - 1]) && BonusTypeUtil.ContainsBonus(shapes[row, column - 1].GetComponent <Shape>().Bonus))
					{
						List <GameObject> result = new List <GameObject>();
						result.Add(shapes[row, column]);
						result.Add(shapes[row, column - 1]);
						
						return result;
					}
					else if (shapes.Contains(row, column + 1) && Util.IsJewel(shapes[row, column + 1]) && BonusTypeUtil.ContainsBonus(shapes[row, column + 1].GetComponent <Shape>().Bonus))
					{
						List <GameObject> result = new List <GameObject>();
						result.Add(shapes[row, column]);
						result.Add(shapes[row, column + 1]);
						
						return result;
					}
					else if (shapes.Contains(row - 1, column) && Util.IsJewel(shapes[row - 1, column]) && BonusTypeUtil.ContainsBonus(shapes[row - 1, column].GetComponent <Shape>().Bonus))
					{
						List <GameObject> result = new List <GameObject>();
						result.Add(shapes[row, column]);
						result.Add(shapes[row - 1, column]);
						
						return result;
					}
					else if (shapes.Contains(row + 1, column) && Util.IsJewel(shapes[row + 1, column]) && BonusTypeUtil.ContainsBonus(shapes[row + 1, column].GetComponent <Shape>().Bonus))
					{
						List <GameObject> result = new List <GameObject>();
						result.Add(shapes[row, column]);
						result.Add(shapes[row + 1, column]);
						
						return result;
					}
				}
			}
			
			// Also returned for a jewel with BonusType.None and for a bonus jewel with no
			// qualifying neighbor.
			return null;
		}

		public static List <GameObject> CheckVertical1 (int row, int column, ShapeArray shapes)
		{
			// Vertical counterpart of CheckHorizontal1: pair (row, column), (row + 1, column),
			// completing cell (row - 1, column), and the third piece at column - 1 first, then
			// column + 1, in that row.
			if (Util.IsJewel(shapes[row, column]) &&
			    shapes.Contains(row + 1, column) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 1, column].GetComponent <Shape> ().Type))
			{
				if (shapes.Contains(row - 1, column - 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row - 1, column - 1].GetComponent <Shape> ().Type) &&
				    shapes.Contains(row - 1, column) && Util.IsJewel(shapes[row - 1, column]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row + 1, column]);
					result.Add(shapes[row - 1, column - 1]);
					
					return result;
				}
				else if (shapes.Contains(row - 1, column + 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row - 1, column + 1].GetComponent <Shape> ().Type) &&
				         shapes.Contains(row - 1, column) && Util.IsJewel(shapes[row - 1, column]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row + 1, column]);
					result.Add(shapes[row - 1, column + 1]);
					
					return result;
				}
			}
			
			return null;
		}

		public static List <GameObject> CheckVertical2 (int row, int column, ShapeArray shapes)
		{
			// Pair as in CheckVertical1, but the completing cell is (row + 2, column), with the
			// third piece at column - 1 or column + 1 in row + 2. For example, a pair at
			// (0,4),(1,4) with a match at (2,3) and a jewel at (2,4) gives [(0,4),(1,4),(2,3)].
			if (Util.IsJewel(shapes[row, column]) &&
			    shapes.Contains(row + 1, column) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 1, column].GetComponent <Shape> ().Type))
			{
				if (shapes.Contains(row + 2, column - 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 2, column - 1].GetComponent <Shape> ().Type) &&
				    shapes.Contains(row + 2, column) && Util.IsJewel(shapes[row + 2, column]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row + 1, column]);
					result.Add(shapes[row + 2, column - 1]);
					
					return result;
				}
				else if (shapes.Contains(row + 2, column + 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 2, column + 1].GetComponent <Shape> ().Type) &&
				         shapes.Contains(row + 2, column) && Util.IsJewel(shapes[row + 2, column]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row + 1, column]);
					result.Add(shapes[row + 2, column + 1]);
					
					return result;
				}
			}
			
			return null;
		}

		public static List <GameObject> CheckVertical3 (int row, int column, ShapeArray shapes)
		{
			// In-column gap pattern: third piece at row + 3 across gap row + 2, or else at row - 2
			// across gap row - 1. For example, an A A x A run starting at row 2 gives
			// [(2,c),(3,c),(5,c)].
			if (Util.IsJewel(shapes[row, column]) &&
			    shapes.Contains(row + 1, column) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 1, column].GetComponent <Shape> ().Type))
			{
				if (shapes.Contains(row + 3, column) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 3, column].GetComponent <Shape> ().Type) &&
				    shapes.Contains(row + 2, column) && Util.IsJewel(shapes[row + 2, column]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row + 1, column]);
					result.Add(shapes[row + 3, column]);
					
					return result;
				}
				else if (shapes.Contains(row - 2, column) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row - 2, column].GetComponent <Shape> ().Type) &&
				         shapes.Contains(row - 1, column) && Util.IsJewel(shapes[row - 1, column]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row + 1, column]);
					result.Add(shapes[row - 2, column]);
					
					return result;
				}
			}
			
			return null;
		}

		public static List <GameObject> CheckVertical4 (int row, int column, ShapeArray shapes)
		{
			// Split pair (row, column) and (row + 2, column) with gap (row + 1, column); the third
			// piece is taken from column - 1 before column + 1 in the gap row, and the list puts
			// the outer pair first.
			if (Util.IsJewel(shapes[row, column]) &&
			    shapes.Contains(row + 2, column) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 2, column].GetComponent <Shape> ().Type))
			{
				if (shapes.Contains(row + 1, column - 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 1, column - 1].GetComponent <Shape> ().Type) &&
				    shapes.Contains(row + 1, column) && Util.IsJewel(shapes[row + 1, column]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row + 2, column]);
					result.Add(shapes[row + 1, column - 1]);
					
					return result;
				}
				else if (shapes.Contains(row + 1, column + 1) && shapes [row, column].GetComponent <Shape> ().IsSameType (shapes [row + 1, column + 1].GetComponent <Shape> ().Type) &&
				         shapes.Contains(row + 1, column) && Util.IsJewel(shapes[row + 1, column]))
				{
					List <GameObject> result = new List <GameObject>();
					result.Add(shapes[row, column]);
					result.Add(shapes[row + 2, column]);
					result.Add(shapes[row + 1, column + 1]);
					
					return result;
				}
			}
			
			return null;
		}
	}
}
