/*
 * String constants for clip names, of the kind GGSoundManager.playSFX and stopSFX take; changing a
 * value changes which clip is asked for.
 */
namespace Dragon.Sounds
{
	/// <summary>
	/// Names of the clips under Resources/Sounds.
	/// </summary>
	public class Sounds
	{
		public const string CRACK = "crack";
		public const string DROP = "drop";
		public const string WHEEL = "wheel";
		public const string HINT = "hint";
		public const string EFFECT_ZONE = "effect_zone";
		public const string EFFECT_NONE = "effect_none";
		public const string EFFECT_HV = "effect_hv";
		public const string FIX_EXPLODEA = "fix_explodea";
		public const string BUFF = "buff";
		public const string FREEZE = "freeze";
		public const string TIME_WARNING = "time_warning";
	}
}
