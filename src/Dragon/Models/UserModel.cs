/*
 * Lazily created singleton for player data. Score and Depth live only in memory, while BestScore
 * and NoAds are read from and written straight to PlayerPrefs, saving on every set. initPayment
 * creates the payment listener and starts a product query.
 */
using UnityEngine;
using Dragon.Sounds;

namespace Dragon.Models
{
	public class UserModel
	{
		public PaymentListener payment;

		public int Score{get;set;}
		public int Depth{get;set;}

		private static readonly string KEY_BEST_SCORE = "BestScore";
		private static readonly string KEY_NO_ADS = "NoAds";

        private static UserModel instanse;

		public int BestScore
		{
			get
			{
				return PlayerPrefs.GetInt (KEY_BEST_SCORE,0);
			} 
			set 
			{
		    	PlayerPrefs.SetInt (KEY_BEST_SCORE, value);
		    	PlayerPrefs.Save ();
			}
		}

        // Remove Ads
        public bool NoAds
        {
            get
            {
                var i = PlayerPrefs.GetInt(KEY_NO_ADS, 0);
                // Any positive stored value counts as true; the default of 0 means ads are shown.
                if (i > 0)
                    return true;
                return false;
            }
            set
            {
                int v = value ? 1 : 0;
                PlayerPrefs.SetInt (KEY_NO_ADS, v);
                PlayerPrefs.Save ();
            }
        }

		public void initPayment()
		{
			// Each call creates a new listener, and with it a new AndroidPayment that has its own
			// event subscriptions.
			payment = new PaymentListener ();
			if (payment != null) {
				payment.QueryProduct ();
			}
		}

		public void ResetData()
		{					
			Score = 0;
			Depth = 0;	
		}

		public void CheckBestScore()
		{
			// BestScore reads PlayerPrefs each time, and it is only written when the score
			// strictly beats it.
			if (Score > BestScore)
			{
				BestScore = Score;
			}
		}

        public static UserModel getInstanse()
        {
            if (instanse == null)
            {
                instanse = new UserModel();
            }
            return instanse;
        }
	}
}
