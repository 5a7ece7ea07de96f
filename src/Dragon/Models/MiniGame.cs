/*
 * Timed bonus state. Each subclass of the empty MiniGame base records, when Active is called, that
 * the bonus is on, its duration and the local time it began, so elapsed time can be measured from
 * timeNow.
 */
using System;
using UnityEngine;

namespace Dragon.Models
{
    public class MiniGame
    {
    }

    public class MiniFreezeTime : MiniGame
    {
        public bool isFreezeTime;
        public long time;
        public DateTime timeNow;

        public void Active(long time)
        {
            isFreezeTime = true;
            this.time = time;
            timeNow = System.DateTime.Now;
        }
    }

    public class MiniDoublePoints : MiniGame
    {
        public int score;
        public bool isDoublePoints;
        public long time;
        public DateTime timeNow;

        public void Active(long time)
        {
            isDoublePoints = true;
            this.time = time;
            timeNow = System.DateTime.Now;
        }
    }
}
