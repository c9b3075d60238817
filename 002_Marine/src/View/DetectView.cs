/*
 * Converts a detection flag and a squared distance into a nearness value and a beep sound, then
 * passes both to a child RadarView. When nothing is detected it passes 1 with DetectXID, which
 * stops the radar pulse.
 */
namespace Marine.View
{
	public class DetectView : Rat.Wnd.WindowBase
	{
		private RadarView Rader;
		public DetectView()
		{
			Rader = new RadarView(this);
			SubWindow.Add(Rader);
		}
		public void SetDetectionParams(bool detected, float distance2)
		{
			var near_val=1f;
			int sound_id=MarineSE.DetectXID;
			if(detected)
			{
				// The thresholds are the squares of 50, 200, 300, 400 and 500. For example, a
				// distance of 250 gives 62500, which lands in the third band: 0.4 with Detect1ID.
				if(distance2<=2500f)
				{
					near_val=0.01f;
					sound_id=MarineSE.Detect0ID;
				}
				else if(distance2<=40000f)
				{
					near_val=0.2f;
					sound_id=MarineSE.Detect0ID;
				}
				else if(distance2<=90000f)
				{
					near_val=0.4f;
					sound_id=MarineSE.Detect1ID;
				}
				else if(distance2<=160000f)
				{
					near_val=0.5f;
					sound_id=MarineSE.Detect2ID;
				}
				else if(distance2<=250000f)
				{
					near_val=0.7f;
					sound_id=MarineSE.Detect3ID;
				}
				else
				{
					// Even the farthest band uses 0.99, which stays below 1, so a detected target
					// always keeps the radar pulsing.
					near_val=0.99f;
					sound_id=MarineSE.DetectXID;
				}
			}
			Rader.SetDistance(near_val, sound_id);
		}
	}
}
