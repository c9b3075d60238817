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
}
