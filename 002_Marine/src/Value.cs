namespace Marine
{
	//２値シンボル（普段からよく使うので、書きやすくしたい）
	public enum Side
	{
		/// <summary>
		/// None is the value for neither side.
		/// </summary>
		Player,            //側に状況型を定義
		Beast,
		None,
	}

	public enum LanguageID
	{
		English,
		Japanese,
	}

	public enum StepType
	{
		Talk,
		Message,
		Shake,
		SE,
		BGM,
		LastBGM,
	}

	/// <summary>
	/// Enemy ids of the enemies that name theirs; the others pass their id as a number.
	/// </summary>
	public enum CharID
	{
		BIT_PLANT1 = 11,
		RDS = 12,
		BBX = 13,
	}

	/// <summary>
	/// Turning sense of the craft, from the quickest turn to the slowest.
	/// </summary>
	public enum RotateSense
	{
		Hard,
		Slow,
		SlowNormal,
		FastNormal,
		Normal,
		Fast,
		Light,
	}
}
