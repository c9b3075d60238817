using Rat;
using Marine.Actor;

namespace Marine.Scene
{
	/// <summary>
	/// Camps: entering one starts CampScene.
	/// </summary>
	public partial class MarineMain
	{
		/// <summary>
		/// The craft reaches a camp within this distance of it.
		/// </summary>
		protected const float CampReach = 10.0f;

		/// <summary>
		/// False until the craft has been out of every camp's reach, so a dive that starts at a
		/// camp, or a craft that has just left one, does not enter it again at once.
		/// </summary>
		private bool campReachLeft = false;

		/// <summary>
		/// A camp never visited that comes into the active area is reported as found; a camp
		/// reached is marked visited and the last one, and CampScene takes over from the next
		/// frame.
		/// </summary>
		protected void updateCampEntry ()
		{
			PlayerCraft craft = CoreData.PCraftRef;
			Camp reached = null;
			foreach (Camp camp in CoreData.Camps) {
				if (camp.Active && !CoreData.CampsStat.ContainsKey (camp.ID)) {
					mainData.CampFound = true;
				}
				if (Calcu.Squares2D (craft.Pos.X, craft.Pos.Y, camp.Pos.X, camp.Pos.Y) < CampReach * CampReach) {
					reached = camp;
				}
			}

			if (reached == null) {
				campReachLeft = true;
				return;
			}
			if (!campReachLeft || SubScene != null) {
				return;
			}
			campReachLeft = false;
			mainData.EnteringCampRef = reached;
			CoreData.CampsStat [reached.ID] = 1;
			CoreData.LastCampID = reached.ID;
			SubScene = new CampScene ();
			SubScene.Initialize (mainData);
		}
	}
}
