using Rat.Scn;
using Marine.View;

namespace Marine.Scene
{
	/// <summary>
	/// Scene data for the game over, holding the parent data, its timers and the fade-out view.
	/// </summary>
	public class FailData : SceneDataBase
	{
		public MainData parentDataRef;
		
		public float FailTimer;
		public float ExplodeTimer;
		public float TransTimer;
		public bool SaveFinished;
		
		public GameOverView GameOverView;
		
		
		public FailData (MainData parentData)
		{
			parentDataRef=parentData;
		}

	}
	           
}
