namespace Rat.Mot
{
	/// <summary>
	/// Original matches Stop in not looping, but creates no final key.
	/// </summary>
	public enum RepeatMode
	{
		/// <summary> ループしない </summary>
		Stop,

		/// <summary> ループする </summary>
		Repeat,

		/// <summary> ループしない(最終キーを作らない) </summary>
		Original
	}
}
