
/*
 * Extension tests on BonusType; each is an exact equality check rather than a flag test, whatever
 * the Contain names suggest.
 */
namespace Dragon.Utillities
{
	public static class BonusTypeUtil
	{
		public static bool ContainsNone(this BonusType bt)
		{
			return bt == BonusType.None;
		}

		public static bool ContainWholeZone(this BonusType bt)
		{
			return bt == BonusType.WholeZone;
		}
		
		public static bool ContainWholeColumn(this BonusType bt)
		{
			return bt == BonusType.WholeColumn;
		}

		public static bool ContainWholeRow(this BonusType bt)
		{
			return bt == BonusType.WholeRow;
		}

		public static bool ContainDragon(this BonusType bt)
		{
			return bt == BonusType.Dragon;
		}

		/// <summary>
		/// True for WholeZone, WholeColumn, WholeRow and Dragon; false for None and any other
		/// value.
		/// </summary>
		public static bool ContainsBonus(this BonusType bt)
		{
			return BonusTypeUtil.ContainWholeZone(bt) || BonusTypeUtil.ContainWholeColumn(bt) || BonusTypeUtil.ContainWholeRow(bt) || BonusTypeUtil.ContainDragon(bt);
		}

		/// <summary>
		/// True when bt is one of those four and differs from btExcept. For example, Dragon with
		/// btExcept WholeRow gives true, and Dragon with Dragon gives false.
		/// </summary>
		public static bool ContainBonusExcept(this BonusType bt, BonusType btExcept)
		{
			return BonusTypeUtil.ContainsBonus(bt) && !BonusTypeUtil.CompareBonus(bt, btExcept);
		}

		public static bool CompareBonus(BonusType bt1, BonusType bt2)
		{
			return bt1 == bt2;
		}
	}
}
