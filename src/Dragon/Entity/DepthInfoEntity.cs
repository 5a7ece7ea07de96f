/*
 * Serializable per-depth settings: int-keyed float tables for stones and for gifts, plus a gift
 * cap.
 */
using System;
using System.Collections.Generic;

namespace Dragon.Entity
{
	[Serializable]
	public class DepthInfoEntity
	{	
		public int depth;

		public Dictionary<int, float> dictStones;
        public Dictionary<int, float> dictGifts;
        public int max_gift;
	}
}
