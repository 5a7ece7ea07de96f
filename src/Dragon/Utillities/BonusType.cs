/*
 * Lists the bonus kinds a jewel can carry, used to pick sprite suffixes.
 */
using System;

namespace Dragon.Utillities
{
    [Flags]
    public enum BonusType
    {
        None = 0,
        WholeZone = 1,
        WholeColumn = 2,
        WholeRow = 3,
        Dragon = 4,
    }
}
