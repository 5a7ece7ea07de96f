/*
 * Serializable gift record with an Id, a name and an active time, alongside three named gift
 * constants.
 */
using System;

namespace Dragon.Entity
{
	[Serializable]
	public class GiftInfoEntity
	{	
		public const int FREEZE_TIME = 1;
		public const int BONUS_TIME = 2;
		public const int DOUBLE_POINTS = 3;

		public int Id;	
		public string name;

        public long time_active;
    }
}
