/*
 * Lazily created singleton holding per-game bonus state. ResetData zeroes the gift count and
 * replaces both bonus objects, so miniFreezeTime and miniDoublePoints are null until it runs.
 */
using UnityEngine;
using Dragon.Utillities;
using Dragon.Entity;

namespace Dragon.Models
{
    public class MiniModel
    {

        public int countGiftInGame;

        public MiniFreezeTime miniFreezeTime;
        public MiniDoublePoints miniDoublePoints;

        private static MiniModel instanse;

        public static MiniModel getInstanse()
        {
            if (instanse == null)
            {
                instanse = new MiniModel();
            }
            return instanse;
        }

        public void ResetData()
        {
            countGiftInGame = 0;

            // The new instances start inactive, which drops any bonus that was running.
            miniFreezeTime = new MiniFreezeTime();
            miniDoublePoints = new MiniDoublePoints();
        }
    }
}
