using UnityEngine;

namespace Dragon.Sounds
{
	/// <summary>
	/// Music and effects settings, kept in PlayerPrefs as 1 or 0 and on by default. Playing is
	/// handed on to the GGSoundManagerEditor that the menu scene holds.
	/// </summary>
	public class GGSoundManager
	{
		private static readonly string KEY_MUSIC = "IsMusicOn";
		private static readonly string KEY_SFX = "IsSFXOn";

		private static GGSoundManager instance;
		private GGSoundManagerEditor editor;

		public static GGSoundManager getInstance()
		{
			if (instance == null)
			{
				instance = new GGSoundManager();
			}
			return instance;
		}

		public int IsMusicOn
		{
			get { return PlayerPrefs.GetInt(KEY_MUSIC, 1); }
			set
			{
				PlayerPrefs.SetInt(KEY_MUSIC, value);
				PlayerPrefs.Save();
			}
		}

		public int IsSFXOn
		{
			get { return PlayerPrefs.GetInt(KEY_SFX, 1); }
			set
			{
				PlayerPrefs.SetInt(KEY_SFX, value);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Found in the scene again once the one before has been destroyed.
		/// </summary>
		private GGSoundManagerEditor Editor
		{
			get
			{
				if (editor == null)
				{
					GameObject go = GameObject.Find("GGSoundManager");
					editor = go == null ? null : go.GetComponent<GGSoundManagerEditor>();
				}
				return editor;
			}
		}

		public void playSFX(string clipname, bool loop = false)
		{
			if (Editor != null)
			{
				Editor.playSFX(clipname, loop);
			}
		}

		public void stopSFX(string clipname)
		{
			if (Editor != null)
			{
				Editor.stopSFX(clipname);
			}
		}

		public void onOffMusic()
		{
			IsMusicOn = IsMusicOn == 1 ? 0 : 1;
			if (Editor != null)
			{
				Editor.MuteMusic();
			}
		}

		public void onOffSFX()
		{
			IsSFXOn = IsSFXOn == 1 ? 0 : 1;
		}

		public static void onDestroy()
		{
			if (getInstance().Editor != null)
			{
				getInstance().Editor.onDestroy();
			}
		}
	}
}
