/*
 * Holds the game's shared settings as static readonly fields: tag and prefab names, jewel and
 * stone type names, a suffix string per bonus type, grid size and match rules, animation timings,
 * and ad and purchase identifiers. Hints reads ROWS and COLUMNS to bound its grid scan.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Dragon.Utillities
{
	public class Constants
	{
		#region TAG LAYER FOR SORTING GAMEOBJECT
		public static readonly string TAG_JEWELS = "Jewels";
		public static readonly string TAG_STONES = "Stones";
		#endregion

		#region SUFFIX BONUS TYPE
		/// <summary>
		/// Has an entry for None and for each of the four bonus types that
		/// BonusTypeUtil.ContainsBonus accepts. Reading a key with no entry through the indexer
		/// throws KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<BonusType, string> SUFFIX = new Dictionary<BonusType, string> { { BonusType.None, string.Empty }, { BonusType.WholeColumn, "_column" }, { BonusType.WholeRow, "_row" }, { BonusType.WholeZone, "_zone" }, { BonusType.Dragon, "_dragon" } };
		#endregion
		#region TYPE JEWEL
		/// <summary>
		/// Six names, so any index into this array must stay within 0 to 5.
		/// </summary>
		public static readonly string[] TYPE_JEWLS = { "jewel", "jewel_1", "jewel_2", "jewel_3", "jewel_4", "jewel_5" };
		#endregion

		#region TYPE STONE
		public static readonly string TYPE_STONES = "stone";
		#endregion

		public static readonly int MAX_LEVEL_STONE = 3;

		#region NAME PREFAB
		public static readonly string EFFECT_HV = "Effect_HV";
		public static readonly string EFFECT_EAT_DRAGON = "EffectEatDragon";
		public static readonly string EFFECT_EAT_ZONE = "EffectEatZone";
		public static readonly string EFFECT_STONE = "EffectStone";
		public static readonly string IMAGE_TEXT = "ImageText";
		public static readonly string LINE_RENDER = "LineRender";
		public static readonly string SCORE_MOVE = "ScoreMove";
		#endregion

		#region SLOT SIZE
		/// <summary>
		/// Vector2 is a struct and cannot be const, so this field is static readonly, like the
		/// Dictionary above; both are created by the static field initializers.
		/// </summary>
		public static readonly Vector2 SlotSize = new Vector2 (0.8f, 0.78f);
		#endregion

		#region GAME RULE
		/// <summary>
		/// Hints scans rows 0 to ROWS - 1 and columns 0 to COLUMNS - 1. It treats ROWS / 2, which
		/// is 4 under integer division, as the row from which one or two hint candidates are
		/// enough.
		/// </summary>
		public static readonly int ROWS = 9;
		public static readonly int COLUMNS = 8;
		public static readonly int StepUp = 2;
		public static readonly int TotalRowWithStone = 4;
		public static readonly int MinMatchesNormal = 3;
		public static readonly int MinMatchesSpecial = 2;
		public static readonly int PointAJewel = 10;
		public static readonly int ComboForGoodJob = 4;
		public static readonly int NumMatchesForGoodJob = 20;
		#endregion

		#region TIME DURATION - DELAY
		public static readonly float MatCollapseVelocity = 4.5f;
		public static readonly float SwapDuration = 0.2f;
		public static readonly float ExplosionDuration = 0.2f;
		public static readonly float BounceDuration = 0.05f;
		public static readonly float EffectHVDuration = 0.5f;
		public static readonly float EffectZoneDuration = 0.35f;
		public static readonly float EffectStoneDuration = 1.5f;
		public static readonly float EffectDragonDuration = 0.5f;
		public static readonly float MatMoveMaxDuration = 0.3f;
		public static readonly float MatUpDuration = 2.82f;
		public static readonly float AnimPotentialDelay = 0.1f;
		public static readonly float WaitBeforePotentialCheck = 3f;
		public static readonly float WaitBeforeGameOver = 1f;
		public static readonly float WaitBeforeStartGame = 0.5f;
		public static readonly float WaitTranformerJewel = 0.15f;
		public static readonly float WaitBeforeOutX2Gift = 1f;
		public static readonly long MaxTimePlay = 60L;
		public static readonly long TimeBonus = 10L;
		#endregion

		#region IAP
		//admob
		public static readonly string IdPopup_Android = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		public static readonly string IdPopup_IOS = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		//IAP
		public static readonly string PRODUCT_ID = "removead";
		#endregion
	}
}
