/*
 * Static helpers for the game. They cover loading assets from Resources, wrapping Unity rich text,
 * epoch and elapsed-time arithmetic and formatting, mapping points to the canvas and the board,
 * GameObject extension methods, and GoTween animations. The sprite builders all go through
 * createSprite. The collapse and move-up animations place objects through MaterialPos, so board
 * geometry changed there moves both. The depth-based pickers read Database.dictDepthInfo, draw
 * with UnityEngine.Random, and fall back to the last entry the dictionary enumerates when a depth
 * is absent. Apart from the epoch constant the class keeps no state, though UniqueRandomInt
 * mutates the caller's list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dragon.Entity;
using Dragon.Databases;

namespace Dragon.Utillities
{
    public static class Util
    {
        /// <summary>
        /// The Unix epoch with Kind Unspecified. It is the base for calculatingDateTime and
        /// getTimeDisplay.
        /// </summary>
        public static readonly DateTime DateTimeBegin = new DateTime(1970, 1, 1, 0, 0, 0, 0);       

        #region Generic methods

        /// <summary>
        /// Resources.Load returns null when no asset exists at this path under a Resources folder,
        /// so callers get null rather than an exception.
        /// </summary>
        public static UnityEngine.Object createPrefab(string path)
        {
            return  Resources.Load<UnityEngine.Object>(path);
        }

        public static Sprite createSprite(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Produces Unity rich text with the value quoted, e.g. ("Hi", "#ff0000") gives
        /// &lt;color="#ff0000"&gt;Hi&lt;/color&gt;.
        /// </summary>
        public static string StringColor(string source, string colorHTMLformat)
        {
            return "<color=\"" + colorHTMLformat + "\">" + source + "</color>";
        }

        public static string StringSize(string source, int fontSize)
        {
            return "<size=" + fontSize + ">" + source + "</size>";
        }

        public static string StringBoldface(string source)
        {
            return "<b>" + source + "</b>";
        }

        public static string StringItalics(string source)
        {
            return "<i>" + source + "</i>";
        }

        /// <summary>
        /// Subtracts raw ticks without looking at iDate.Kind, so a local time is counted as if it
        /// were UTC. The result is truncated to whole units, e.g. 1970-01-02 00:00 with "hours"
        /// gives 24. Format matching is case-sensitive, an unknown format returns 0, and a null
        /// format throws.
        /// </summary>
        public static long calculatingDateTime(System.DateTime iDate, string format)
        {
            long ticks = iDate.Ticks - DateTimeBegin.Ticks;
            System.TimeSpan myspan = new System.TimeSpan(ticks);
            long ret = 0;
            if( format.Equals("milliseconds"))
            {
                ret = (long) myspan.TotalMilliseconds;
            }else if( format.Equals("seconds"))
            {
                ret = (long)myspan.TotalSeconds;
            }else if( format.Equals("minutes"))
            {
                ret = (long)myspan.TotalMinutes;
            }else if( format.Equals("hours"))
            {
                ret = (long)myspan.TotalHours;
            }else if( format.Equals("days"))
            {
                ret = (long)myspan.TotalDays;
            }
            return ret;
        }

        /// <summary>
        /// Whole seconds from iDate until DateTime.Now, truncated. iDate should be local time, and
        /// a future date gives a negative count.
        /// </summary>
        public static long calculatingTimePass(System.DateTime iDate)
        {
            long passTicks = DateTime.Now.Ticks - iDate.Ticks;
            return (long) TimeSpan.FromTicks(passTicks).TotalSeconds;
        }

        /// <summary>
        /// "ss" only pads below 10 and does not split into minutes, so 75 gives "75". The other
        /// formats split the value first: 3725 gives hour 1, minutes 2, seconds 5.
        /// </summary>
        public static string calculatingTimeDisplay(long remainSeconds,string format)
        {
            if (format.Equals("ss"))
            {
                if (remainSeconds < 10)
                {
                    return string.Format("0{0}", remainSeconds);
                }else
                {
                    return string.Format("{0}",remainSeconds);
                }
            }

            long hour = remainSeconds / 3600;
            long minutes = (remainSeconds - hour * 3600) / 60;
            long seconds = remainSeconds - (hour * 3600 + minutes * 60);

            // Pads to two digits only. Hours of 100 or more print in full.
            string shour = hour < 10 ? "0" + hour : string.Empty + hour;
            string sminutes = minutes < 10 ? "0" + minutes : string.Empty + minutes;
            string sseconds = seconds < 10 ? "0" + seconds : string.Empty + seconds;
            // With the 3725 example, "hh/mm/ss" gives "01:02:05", "hh/mm" gives "01:02", and
            // "mm/ss" folds hours into minutes for "62:05". Any other format returns an empty
            // string.
            if (format.Equals("hh/mm/ss"))
            {
                return string.Format("{0}:{1}:{2}",shour,sminutes,sseconds);
            }else if( format == "hh/mm"){
                return string.Format("{0}:{1}", shour, sminutes);
            }else if (format.Equals("mm/ss"))
            {
                minutes = minutes + (hour * 60); //convert hours to minutes
                if (seconds < 10)
                {
                    return string.Format("{0}:0{1}",minutes,seconds);
                }else
                {
                    return string.Format("{0}:{1}", minutes, seconds);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The argument is read as milliseconds since the epoch in UTC. The result is a short
        /// "ago" label.
        /// </summary>
        public static string getTimeDisplay(long timestampMilliseconds)
        {
            //Parse TimeStamp to DateTime
            long epochMilliseconds = DateTimeBegin.Ticks / 10000;
            // Adds the epoch offset in milliseconds and multiplies by 10000 ticks per millisecond.
            // The new DateTime has Kind Unspecified, which ToLocalTime treats as UTC before
            // converting to local time.
            DateTime iDate = new DateTime((timestampMilliseconds + epochMilliseconds) * 10000).ToLocalTime();
            //Calculate time pass
            long passTicks = DateTime.Now.Ticks - iDate.Ticks;
            // Truncates to whole seconds. A timestamp in the future gives a negative count and
            // falls through to "now".
            int totalSeconds = (int) TimeSpan.FromTicks(passTicks).TotalSeconds;
            //Display time ago
            int hour = totalSeconds / 3600;
            int minutes = (totalSeconds - hour * 3600) / 60;
            int seconds = totalSeconds - (hour * 3600 + minutes * 60);
            // At a day or more, the label shows leftover hours, or minutes only when those hours
            // are zero. 90000 s gives hour 25, so "1d 1h ago". 86460 s gives "1d 1m ago".
            if (hour >= 24)
            {
                int day = hour / 24;
                int hh = hour - day * 24;
                string sReturn = day + "d ";
                if (hh >= 1)
                {
                    sReturn = sReturn + hh + "h ";
                }else if( minutes >= 1)
                {
                    sReturn = sReturn + minutes + "m ";
                }
                return  sReturn + "ago";
            }else if( hour >= 1)
            {
                string sReturn = hour  + "h ";
                // The strict comparison drops a single minute: 3660 s gives "1h ago".
                if( minutes > 1){
                    sReturn = sReturn + minutes + "m ";
                }
                return sReturn + "ago";
            }else if( minutes > 1)
            {
                return minutes + "m ago";
            }

            return "now";
        }

        public static void LoadScene(string sceneName)
        {
            // The scene must be included in the build for the name to resolve.
            Application.LoadLevel(sceneName);
        }

        /// <summary>
        /// Scales a screen point into canvas reference units. Only an exact matchWidthOrHeight of 0
        /// uses the width ratio; any other value, including 0.5, uses height. Example: reference
        /// width 1080, screen width 540 and match 0 give factor 2, so screen x 100 becomes 200. z
        /// keeps the camera distance, and Camera.main must exist.
        /// </summary>
        public static Vector3 WorldToCanvasPoint(CanvasScaler canvasScaler, Vector3 worldPoint)
        {
            float refX = canvasScaler.referenceResolution.x;
            float refY = canvasScaler.referenceResolution.y;
            bool isMatchWidth = canvasScaler.matchWidthOrHeight == 0;
            Vector3 temp = Camera.main.WorldToScreenPoint(worldPoint);
            float factor = 1f;
            if (isMatchWidth)
            {
                factor = refX / UnityEngine.Screen.width;
            }else
            {
                factor = refY / UnityEngine.Screen.height;
            }
            temp.x *= factor;
            temp.y *= factor;
            return temp;
        }

        /// <summary>
        /// Does nothing for null and only calls SetActive when the active state would change. hide
        /// below mirrors this.
        /// </summary>
        public static void show(this GameObject go)
        {
            if (go == null)
            {
                return;
            }
            if (!go.activeSelf)
            {
                go.SetActive(true);
            }
        }
        public static void hide(this GameObject go)
        {
            if (go == null)
            {
                return;
            }
            if (go.activeSelf)
            {
                go.SetActive(false);
            }
        }
        /// <summary>
        /// Looked up by name on every access. GameObject.Find only sees active objects and returns
        /// null otherwise, and reading transform then throws.
        /// </summary>
        public static Transform CanvasPanel
        {
            get { return GameObject.Find("Canvas").transform.Find("Panel"); }
        }

        public static Transform CanvasPopupPanel
        {
            get { return GameObject.Find("CanvasPopup").transform.Find("Panel"); }
        }
        /// <summary>
        /// Setter-only property. Assigning a transform zeroes its RectTransform offsets so it
        /// stretches over its parent's rect, and resets local position and scale. The object must
        /// carry a RectTransform.
        /// </summary>
        public static Transform ResetPopupTrans
        {
            set
            {
                RectTransform trans = value.GetComponent<RectTransform>();
                trans.offsetMax = Vector2.zero;
                trans.offsetMin = Vector2.zero;
                trans.transform.localPosition = Vector3.zero;
                trans.transform.localScale = Vector3.one;
            }
        }


        #endregion

        /// <summary>
        /// Returns false for null. Otherwise the tag must equal Constants.TAG_JEWELS exactly.
        /// </summary>
        public static bool IsJewel(this GameObject go)
        {
            if (go != null)
            {
                if( go.tag.Equals(Constants.TAG_JEWELS))
                {
                    return true;
                }else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Expects a non-null object, since the tag is read directly.
        /// </summary>
        public static bool IsStone(this GameObject go)
        {
            if (go.tag.Equals(Constants.TAG_STONES))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Slot origin plus column times SlotSize.x and row times SlotSize.y, with z taken from
        /// bottomLeft. With SlotSize (1,1), row 2 and column 3 give bottomLeft + (3,2,0).
        /// </summary>
        public static Vector3 MaterialPos(Vector3 bottomLeft, int row, int column)
        {
            return bottomLeft + new Vector3(column * Constants.SlotSize.x, row * Constants.SlotSize.y);
        }

        /// <summary>
        /// Requires a shared row or column and a distance of at most 1, so diagonals are rejected.
        /// (2,3)-(2,4) is true, (2,3)-(3,4) is false, and the same cell also counts as true.
        /// </summary>
        public static bool AreVerOrHorNeighbors(this Shape s1, Shape s2)
        {
            if (s1 == null)
            {
                throw new System.ArgumentException("s1 null");
            }
            if (s2 == null)
            {
                throw new System.ArgumentException("s2 null");
            }
            return ((s1.Column == s2.Column || s1.Row == s2.Row)
                && Mathf.Abs(s1.Column - s2.Column) <= 1
                && Mathf.Abs(s1.Row - s2.Row) <= 1);
        }

        public static Sprite CreateSpriteJewel(string type,BonusType bonus)
        {
            // Constants.SUFFIX must hold an entry for this bonus, or the indexer throws.
            string path = "Images/Jewels/" + type + Constants.SUFFIX[bonus];
            return createSprite(path);
        }

        /// <summary>
        /// The integer Random.Range excludes its maximum, so idStone is 1, 2 or 3. A level-1 stone
        /// with a gift uses the "_gift" image instead: type T at level 2 with idStone 3 loads
        /// "Images/Stones/T_2_3".
        /// </summary>
        public static Sprite CreateSpriteStone(string type,int level , int giftId)
        {
            int idStone = UnityEngine.Random.Range(1, 4);
            string suffix = giftId > 0 && level == 1 ? "_gift" : "_" + idStone;
            string path = "Images/Stones/" + type + "_" + level + suffix;
            return createSprite(path);
        }
        public static Sprite CreateSpriteGift(int giftId)
        {
            string path = "Images/Gifts/gift_" + giftId;
            return createSprite(path);
        }
        public static UnityEngine.Object createPrefabEffect(string name)
        {
            string path = "Prefabs/Effects/" + name;
            return createPrefab(path);
        }

        #region Minor algorithms

        /// <summary>
        /// Turns the depth's three stone shares into cumulative thresholds and compares one
        /// Random.value in [0,1] against them. Shares 0.75, 0.25, 0 with rnd 0.8 give level 2. If
        /// rnd lands above the total, the default 1 is kept. Keys 1 to 3 must exist in dictStones.
        /// </summary>
        public static int GetLevelPreStoneByDepth(int depth)
        {
            int ret = 1; // default
            DepthInfoEntity current = Database.dictDepthInfo.ContainsKey(depth) ? Database.dictDepthInfo[depth] : Database.dictDepthInfo.Values.Last();
            float percent1 = current.dictStones[1];
            float percent2 = current.dictStones[1] + current.dictStones[2];
            float percent3 = current.dictStones[1] + current.dictStones[2] + current.dictStones[3];
            float rnd = UnityEngine.Random.value;
            if (rnd <= percent1)
            {
                ret = 1;
            }else if (rnd > percent1 && rnd <= percent2)
            {
                ret = 2;
            }else if( rnd > percent2 && rnd <= percent3)
            {
                ret = 3;
            }
            return ret;
        }

        /// <summary>
        /// Same threshold walk over gift shares, but the default is 0, meaning no gift. With 0.1
        /// for each id, rnd 0.15 gives 2 and rnd 0.5 gives 0.
        /// </summary>
        public static int GetGiftIdByDepth(int depth)
        {
            int ret = 0; // default
            DepthInfoEntity current = Database.dictDepthInfo.ContainsKey(depth) ? Database.dictDepthInfo[depth] : Database.dictDepthInfo.Values.Last();
            float percent1 = current.dictGifts[1];
            float percent2 = current.dictGifts[1] + current.dictGifts[2];
            float percent3 = current.dictGifts[1] + current.dictGifts[2] + current.dictGifts[3];
            float rnd = UnityEngine.Random.value;
            if (rnd <= percent1)
            {
                ret = 1;
            }
            else if (rnd > percent1 && rnd <= percent2)
            {
                ret = 2;
            }
            else if (rnd > percent2 && rnd <= percent3)
            {
                ret = 3;
            }
            return ret;
        }
        public static int GetMaxGiftByDepth(int depth)
        {
            DepthInfoEntity current = Database.dictDepthInfo.ContainsKey(depth) ? Database.dictDepthInfo[depth] : Database.dictDepthInfo.Values.Last();
            return current.max_gift;
        }

        #endregion

        #region Animation

        /// <summary>
        /// Each object must carry a Shape whose Row and Column already hold its new slot. Travel
        /// time is distance over MatCollapseVelocity, capped at MatMoveMaxDuration. The return
        /// value is the longest total, so callers can wait for every object. Distance 3 at velocity
        /// 10 gives 0.3 + 2 × BounceDuration, and an empty list gives 0.
        /// </summary>
        public static float MaterialMoveCollapse(Vector3 bottomLeft, List<GameObject> movedGo)
        {
            float ret = 0;
            foreach(GameObject go in movedGo)
            {
                Shape s = go.GetComponent<Shape>();
                Vector3 target = MaterialPos(bottomLeft, s.Row, s.Column);
                float duration = Mathf.Min(Vector3.Distance(go.transform.position, target) / Constants.MatCollapseVelocity, Constants.MatMoveMaxDuration);
                GoTweenConfig moveConfig = new GoTweenConfig()
                .position(target);
                GoTweenConfig bounceUpConfig = new GoTweenConfig()
                .position(target + new Vector3(0, 0.1f));
                GoTweenChain bounceTweenSequence = new GoTweenChain();
                    // Chain order: travel to the slot, rise 0.1 units, then drop back onto the
                    // slot.
                    bounceTweenSequence.append(new GoTween(go.transform, duration, moveConfig))
                        .append(new GoTween(go.transform, Constants.BounceDuration, bounceUpConfig))
                        .append(new GoTween(go.transform, Constants.BounceDuration, moveConfig));
                bounceTweenSequence.play();
                bounceTweenSequence.autoRemoveOnComplete = true;
                if ((duration + 2f * Constants.BounceDuration) > ret)
                {
                    ret = duration + 2f * Constants.BounceDuration;
                }
            }
            return ret;
        }
        /// <summary>
        /// Uses a fixed MatUpDuration per object and returns nothing to wait on, unlike
        /// MaterialMoveCollapse.
        /// </summary>
        public static void MaterialMoveUp(Vector3 bottomLeft, List<GameObject> movedGo)
        {
            foreach(GameObject go in movedGo)
            {
                Shape s = go.GetComponent<Shape>();
                Vector3 target = MaterialPos(bottomLeft, s.Row, s.Column);
                go.transform.positionTo(Constants.MatUpDuration, target);                
            }
        }

        /// <summary>
        /// A coroutine to be run with StartCoroutine. It pulses the hint objects to 1.3 and back
        /// three times, taking 6 × AnimPotentialDelay in all. The null checks skip objects
        /// destroyed between yields.
        /// </summary>
        public static IEnumerator AnimPotentialMatches(List<GameObject> potentialMatches)
        {
            int count = 0;
            while (count < 3)
            {
                foreach (GameObject go in potentialMatches)
                {
                    if (go != null)
                    {
                        go.transform.scaleTo(Constants.AnimPotentialDelay, 1.3f);
                    }
                }
                yield return new WaitForSeconds(Constants.AnimPotentialDelay);
                foreach (GameObject go in potentialMatches)
                {
                    if (go != null)
                    {
                        go.transform.scaleTo(Constants.AnimPotentialDelay, 1f);
                    }
                }
                yield return new WaitForSeconds(Constants.AnimPotentialDelay);
                count++;
            }
        }

        /// <summary>
        /// Scales the object to 1 over ExplosionDuration, bounces it to 1.5 and back, and returns
        /// the whole chain's duration.
        /// </summary>
        public static float BonusScale(this GameObject bonus)
        {
            GoTweenConfig configShow = new GoTweenConfig()
                .scale(1f);
            GoTweenConfig bounceUpConfig = new GoTweenConfig()
                .scale(1.5f);
            GoTweenChain bounceTweenSequence = new GoTweenChain();
            bounceTweenSequence.append(new GoTween(bonus.transform, Constants.ExplosionDuration, configShow))
                .append(new GoTween(bonus.transform, Constants.BounceDuration, bounceUpConfig))
                .append(new GoTween(bonus.transform, Constants.BounceDuration, configShow));
            bounceTweenSequence.play();
            bounceTweenSequence.autoRemoveOnComplete = true;
            return Constants.ExplosionDuration + 2f * Constants.BounceDuration;
        }
        #endregion
        #region Others
        /// <summary>
        /// After the count check this compares as sets, both ways, so duplicates are ignored:
        /// [a, a, b] and [a, b, b] count as equal, [a, a] and [a, b] do not.
        /// </summary>
        public static bool EqualListGo(this List<GameObject> lst1, List<GameObject> lst2)
        {
            // The count check catches lists that differ only by repetition counts, which the set
            // comparison below cannot see.
            if(lst1.Count != lst2.Count)
            {
                return false;
            }
            var difference = lst1.Except(lst2).Union(lst2.Except(lst1));
            if (difference.Count() == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws from [min, max) until it gets a value not in usedValues, then records it. With min
        /// 0 and max 3 it might return 2, 0, 1 and then clear the list so a new cycle starts. max
        /// must exceed min, and usedValues must leave a free value in range, or the loop keeps
        /// drawing.
        /// </summary>
        public static int UniqueRandomInt(int min, int max, List<int> usedValues)
        {
            int newValue = UnityEngine.Random.Range(min, max);
            while (usedValues.Contains(newValue))
            {
                newValue = UnityEngine.Random.Range(min, max);
            }
            usedValues.Add(newValue);

            // Once every value in the range has been handed out, the history is reset.
            if (usedValues.Count >= max - min)
            {
                usedValues.Clear();
            }
            return newValue;
        }
        /// <summary>
        /// Reuses an active "Toast"-tagged object that already shows the same text in the same
        /// bitmap mode, so repeated identical messages do not stack. Otherwise it instantiates the
        /// prefab. initData then restarts the chosen toast.
        /// </summary>
        public static void ToastMsg(string msg, float timeInSecond = 2, bool useBitmap = false)
        {
            GameObject toast = null;
            GameObject [] lstGoToast = GameObject.FindGameObjectsWithTag("Toast");
            // Toast.bitmap is compared as an int, so the flag is mapped to 1 or 0.
            int iBitmap = useBitmap ? 1 : 0;
            if (lstGoToast.Length > 0)
            {
                foreach(GameObject go in lstGoToast)
                {
                    if(go.GetComponentInChildren<Toast>().msg.Equals(msg)
                        && go.GetComponentInChildren<Toast>().bitmap == iBitmap )
                    {
                        toast = go;
                        break;
                    }
                }
            }
            if (toast == null)
            {
                UnityEngine.Object obj = Resources.Load("Prefabs/Common/Toast", typeof(UnityEngine.Object));
                toast = UnityEngine.Object.Instantiate(obj) as GameObject;
                toast.name = "Toast";
            }
            toast.GetComponentInChildren<Toast>().initData(msg, timeInSecond, useBitmap);
        }
        #endregion
    }
}
