/*
 * LoadDB parses two JSON text assets into the static depth and gift tables. It builds new
 * dictionaries instead of adding to the old ones, so a second call replaces everything. Each depth
 * row's stones and gifts arrays become id-to-odds maps through ReadOdds.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using Dragon.Entity;

namespace Dragon.Databases
{
	/// <summary>
	/// Depth and gift tables, read from the JSON text assets that ZenJson builds.
	/// </summary>
	public class Database
	{
		public static Dictionary<int, DepthInfoEntity> dictDepthInfo = new Dictionary<int, DepthInfoEntity>();
		public static Dictionary<int, GiftInfoEntity> dictGiftInfo = new Dictionary<int, GiftInfoEntity>();

		public static void LoadDB()
		{
			dictDepthInfo = new Dictionary<int, DepthInfoEntity>();
			JSONNode depthInfo = JSON.Parse(Resources.Load<TextAsset>("Data/DepthInfo").text)["DepthInfo"];
			for (int i = 0; i < depthInfo.Count; i++)
			{
				DepthInfoEntity entity = new DepthInfoEntity();
				entity.depth = depthInfo[i]["depth"].AsInt;
				entity.dictStones = ReadOdds(depthInfo[i]["stones"]);
				entity.dictGifts = ReadOdds(depthInfo[i]["gifts"]);
				entity.max_gift = depthInfo[i]["max_gift"].AsInt;
				// A repeated depth overwrites the earlier row.
				dictDepthInfo[entity.depth] = entity;
			}

			dictGiftInfo = new Dictionary<int, GiftInfoEntity>();
			JSONNode giftInfo = JSON.Parse(Resources.Load<TextAsset>("Data/GiftInfo").text)["GiftInfo"];
			for (int i = 0; i < giftInfo.Count; i++)
			{
				GiftInfoEntity entity = new GiftInfoEntity();
				entity.Id = giftInfo[i]["id"].AsInt;
				entity.name = giftInfo[i]["name"].Value;
				entity.time_active = giftInfo[i]["time_active"].AsLong;
				dictGiftInfo[entity.Id] = entity;
			}
		}

		/// <summary>
		/// Reads a flat id, odds, id, odds… list.
		/// </summary>
		private static Dictionary<int, float> ReadOdds(JSONNode pairs)
		{
			Dictionary<int, float> odds = new Dictionary<int, float>();
			// Pairs are read two at a time and a lone last element is dropped: [1, 0.5, 2, 0.3, 7]
			// gives {1: 0.5, 2: 0.3}. A repeated id keeps its last odds.
			for (int i = 0; i + 1 < pairs.Count; i += 2)
			{
				odds[pairs[i].AsInt] = pairs[i + 1].AsFloat;
			}
			return odds;
		}
	}
}
