/*
 * Holds camp scene state: the parent MainData, a phase number and an AssemblyView.
 */
using Rat.Scn;
using Rat.Sys;
using Marine.View;

namespace Marine.Scene
{
	public class CampData : SceneDataBase
	{
		public MainData parentDataRef;
		
		public int Phase;
		
		public AssemblyView AssmblyView;
		
		
		public CampData (MainData parentData)
		{
			parentDataRef=parentData;
		}

	}
	           
}
