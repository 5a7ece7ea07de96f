/*
 * Generates the depth table as JSON from hard-coded banded rules. Start writes the result to
 * DepthInfo.txt under persistentDataPath and logs it. Each depth entry holds stone shares, gift
 * chances and a gift cap. The stone and gift lookups fill two shared scratch dictionaries and read
 * one id back, so each call depends only on its arguments. jsonBuilderGiftInfo builds a gift table
 * from the name and duration switches, but Start does not call it.
 */
using SimpleJSON;
using System.Collections.Generic;
using System.IO;
using Dragon.Entity;
using UnityEngine;

public class ZenJson : MonoBehaviour {

    /// <summary>
    /// Scratch table rewritten by every GetPercentStone call. The bands cover every depth, so the
    /// initial values are never returned; only the key set 1 to 3 matters.
    /// </summary>
    private Dictionary<int, float> dictStones = new Dictionary<int, float> { { 1, 1 }, { 2, 0 }, { 3, 0 } };
    /// <summary>
    /// Scratch table for GetPercentGift. Every depth also falls in some band there, and an id
    /// outside 1 to 3 throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, float> dictGifts = new Dictionary<int, float> { { 1, 0 }, { 2, 0 }, { 3, 0 } };
    public string jsonBuilderDepthInfo()
    {
        JSONClass json = new JSONClass();
        var array = new JSONArray();
        json.Add("DepthInfo", array);
        // Depths 0 to 50 inclusive give 51 entries. Depth 50 is the only one in the last stone
        // band.
        for (int depth = 0; depth <= 50; depth++)
        {
            var temp = new JSONClass();
            temp.Add("depth", new JSONData(depth));
            var values = new JSONArray();
            temp.Add("stones", values);
            // Ids and shares alternate in a flat array: depth 10 gives [1, 0.75, 2, 0.25, 3, 0].
            values.Add(new JSONData(1));
            values.Add(new JSONData(GetPercentStone(depth, 1)));
            values.Add(new JSONData(2));
            values.Add(new JSONData(GetPercentStone(depth, 2)));
            values.Add(new JSONData(3));
            values.Add(new JSONData(GetPercentStone(depth, 3)));
            var gifts = new JSONArray();
            temp.Add("gifts", gifts);
            gifts.Add(new JSONData(1));
            gifts.Add(new JSONData(GetPercentGift(depth, 1)));
            gifts.Add(new JSONData(2));
            gifts.Add(new JSONData(GetPercentGift(depth, 2)));
            gifts.Add(new JSONData(3));
            gifts.Add(new JSONData(GetPercentGift(depth, 3)));
            temp.Add("max_gift", new JSONData(GetMaxGiftInGame(depth)));
            array.Add(temp);
        }
        return json.ToString();
    }
    /// <summary>
    /// Each band's three shares add to 1, and deeper bands shift weight toward stones 2 and 3.
    /// Negative depths fall in the first band.
    /// </summary>
    public float GetPercentStone(int depth,int stoneId)
    {
        if( depth <= 6)
        {
            dictStones[1] = 1;
            dictStones[2] = 0;
            dictStones[3] = 0;
        }else if( depth > 6 && depth <= 14)
        {
            dictStones[1] = 0.75f;
            dictStones[2] = 0.25f;
            dictStones[3] = 0;
        }else if( depth > 14 && depth <= 19)
        {
            dictStones[1] = 0.65f;
            dictStones[2] = 0.35f;
            dictStones[3] = 0;
        }else if( depth > 19 && depth <= 24)
        {
            dictStones[1] = 0.55f;
            dictStones[2] = 0.45f;
            dictStones[3] = 0;
        }else if( depth > 24 && depth <= 29)
        {
            dictStones[1] = 0.5f;
            dictStones[2] = 0.5f;
            dictStones[3] = 0;
        }else if( depth > 29 && depth <= 39)
        {
            dictStones[1] = 0.4f;
            dictStones[2] = 0.5f;
            dictStones[3] = 0.1f;
        }
        else if (depth > 39 && depth <= 44)
        {
            dictStones[1] = 0.3f;
            dictStones[2] = 0.5f;
            dictStones[3] = 0.2f;
        }
        else if (depth > 44 && depth <= 49)
        {
            dictStones[1] = 0.2f;
            dictStones[2] = 0.5f;
            dictStones[3] = 0.3f;
        }
        else if (depth > 49)
        {
            dictStones[1] = 0.1f;
            dictStones[2] = 0.5f;
            dictStones[3] = 0.4f;
        }
        return dictStones[stoneId];
    }

    /// <summary>
    /// The chances add to well under 1, e.g. 0.3 in total at depths 0 to 2, and the band for depths
    /// 13 to 20 is richer than the one before it.
    /// </summary>
    public float GetPercentGift(int depth,int giftId)
    {
        if( depth <= 2)
        {
            dictGifts[1] = 0.1f;
            dictGifts[2] = 0.1f;
            dictGifts[3] = 0.1f;
        }else if( depth > 2 && depth <= 6)
        {
            dictGifts[1] = 0.05f;
            dictGifts[2] = 0.075f;
            dictGifts[3] = 0.075f;
        }else if( depth > 6 && depth <= 12)
        {
            dictGifts[1] = 0.025f;
            dictGifts[2] = 0.05f;
            dictGifts[3] = 0.05f;
        }else if( depth > 12 && depth <= 20)
        {
            dictGifts[1] = 0.05f;
            dictGifts[2] = 0.075f;
            dictGifts[3] = 0.1f;
        }else if( depth > 20)
        {
            dictGifts[1] = 0.025f;
            dictGifts[2] = 0.1f;
            dictGifts[3] = 0.1f;
        }
        return dictGifts[giftId];
    }

    /// <summary>
    /// Bands give 3 at depths up to 2, 2 up to 10, 3 up to 20 and 4 beyond. The bands cover every
    /// int, so the final 0 is never reached.
    /// </summary>
    public int GetMaxGiftInGame(int depth)
    {
        if( depth <= 2)
        {
            return 3;
        }
            
        if (depth > 2 && depth <= 10)
        {
            return 2;
        }
            
        if (depth > 10 && depth <= 20)
        {
            return 3;
        }
            
        if (depth > 20)
        {
            return 4;
        }
            
        return 0;
    }  
    /// <summary>
    /// Emits ids 1 to 3. Any id that matches none of GiftInfoEntity's constants gets an empty name
    /// and 0 seconds.
    /// </summary>
    public string jsonBuilderGiftInfo()
    {
        JSONClass json = new JSONClass();
        var array = new JSONArray();
        json.Add("GiftInfo", array);
        for (int i = 0; i < 3; i++)
        {
            int id = i + 1;
            var temp = new JSONClass();
            temp.Add("id", new JSONData(id));
            temp.Add("name", new JSONData(getGiftName(id)));
            temp.Add("time_active", new JSONData(getGiftTimeActiveInSeconds(id)));
            array.Add(temp);
        }
        return json.ToString();
    }
    public string getGiftName(int id)
    {
        switch (id)
        {
            case GiftInfoEntity.FREEZE_TIME:
                return "Freeze Time";
            case GiftInfoEntity.BONUS_TIME:
                return "Bonus Time";
            case GiftInfoEntity.DOUBLE_POINTS:
                return "Double Points";
            default:
                return string.Empty;
        }
        
    }

    /// <summary>
    /// Seconds a gift stays active, by GiftInfoEntity constant. Unknown ids give 0.
    /// </summary>
    public long getGiftTimeActiveInSeconds(int id)
    {
        switch (id)
        {
            case GiftInfoEntity.FREEZE_TIME:
                return 10;
            case GiftInfoEntity.BONUS_TIME:
                return 5;
            case GiftInfoEntity.DOUBLE_POINTS:
                return 10;
            default:
                return 0;
        }
    }

    // Use this for initialization
    void Start () {
        string json = jsonBuilderDepthInfo();
        Debug.Log(json);
        // File.WriteAllText replaces any earlier DepthInfo.txt on each run.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "DepthInfo.txt"), json);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
