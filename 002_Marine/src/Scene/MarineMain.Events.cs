using System;
using Rat.Snd;
using Marine.Actor;

namespace Marine.Scene
{
	/// <summary>
	/// Events, the game over and the endings.
	/// </summary>
	public partial class MarineMain
	{
		/// <summary>
		/// The areas are the world's 1000-unit squares (MapColl), its bands the rows. The cave's
		/// events go by how many squares the craft is from the start's, those of the ruins and
		/// the city by how many it is from the band's middle two: the ruins are entered at their
		/// ends and left by the middle, the city entered by the middle.
		/// </summary>
		private static readonly string[] caveEvents = { EventDef.EventCave0, EventDef.EventCave1, EventDef.EventCave2, EventDef.EventCave3 };
		private static readonly string[] ruinsEvents = { EventDef.EventRuins3, EventDef.EventRuins2, EventDef.EventRuins1 };
		private static readonly string[] cityEvents = { EventDef.EventCity1, EventDef.EventCity2, EventDef.EventCity3 };

		/// <summary>
		/// Starts at most one event a frame, each once: the opening of a new game, the death hint
		/// on the dive resumed after a game over, the hints for this frame's signals, the areas,
		/// then the ending's events and the epilogue. A signal whose event cannot start this frame
		/// is kept for the next.
		/// </summary>
		protected void updateEvents ()
		{
			if (SubScene != null) {
				return;
			}
			if (gameData.CallEpilogue) {
				gameData.CallEpilogue = false;
				mainData.Denouement = gameData.DebugDenouement;
				startSubScene (new EpilogueScene ());
				return;
			}
			if (!gameData.LoadRecord && startEventOnce (EventDef.FlagOpening, EventDef.EventOpening)) {
				return;
			}
			if (gameData.LoadRecord && CoreData.DeathCount > 0 && startEventOnce (EventDef.FlagDeathInst, EventDef.EventDeathInst)) {
				return;
			}
			if (takeSignal (ref mainData.PlacedCapt, EventDef.FlagPlacedInst, EventDef.EventPlacedInst) ||
				takeSignal (ref mainData.AmmoCapt, EventDef.FlagAmmoInst, EventDef.EventAmmoInst) ||
				takeSignal (ref mainData.ScaleCapt, EventDef.FlagScaleInst, EventDef.EventScaleInst) ||
				takeSignal (ref mainData.CampFound, EventDef.FlagCampInst, EventDef.EventCampInst) ||
				takeSignal (ref mainData.LostAll, EventDef.FlagLostInst, EventDef.EventLostInst) ||
				takeSignal (ref mainData.E2Found, EventDef.FlagSneakingInst, EventDef.EventSneakingInst) ||
				takeSignal (ref mainData.E3Found, EventDef.FlagE3Inst, EventDef.EventE3Inst) ||
				takeSignal (ref mainData.E4Found, EventDef.FlagE4Inst, EventDef.EventE4Inst)) {
				return;
			}
			// No script is written for these.
			mainData.RewardCapt = false;
			mainData.CorpseCapt = false;
			// The climax comes with the last artifact; the event's end counts the artifacts.
			if (mainData.ArtifactCapt == Config.MaxArtifactCount - 1 && startEventOnce (EventDef.FlagClimax, EventDef.EventClimax)) {
				return;
			}

			if (startAreaEvent ()) {
				return;
			}
			if (mainData.TransEpilogue) {
				string end = mainData.Denouement ? EventDef.EventEnd1 : EventDef.EventEnd2;
				if (!startEventOnce (EventDef.FlagClimax, EventDef.EventClimax) && !startEventOnce (end, end)) {
					startSubScene (new EpilogueScene ());
				}
			}
		}

		private bool startAreaEvent ()
		{
			// Kept in the world's columns: the debug free move leaves the walls.
			int col = Math.Max (0, Math.Min (MapColl.DefFileCountX - 1, (int)(CoreData.PCraftRef.Pos.X / MapColl.DefSizeX)));
			int row = (int)(-CoreData.PCraftRef.Pos.Y / MapColl.DefSizeY);
			int fromMiddle = Math.Min (Math.Abs (col - 2), Math.Abs (col - 3));
			switch (row) {
			case 1:
				string cave = caveEvents [Math.Abs (col - (int)(Config.CraftStartPosX / MapColl.DefSizeX))];
				return startEventOnce (cave, cave);
			case 2:
				// The shafts down to the ruins.
				return startEventOnce (EventDef.FlagEntrance, EventDef.EventEntrance);
			case 3:
				return startEventOnce (ruinsEvents [fromMiddle], ruinsEvents [fromMiddle]);
			case 5:
				return startEventOnce (cityEvents [fromMiddle], cityEvents [fromMiddle]);
			}
			return false;
		}

		/// <summary>
		/// Reads and clears a signal; true when it started its event.
		/// </summary>
		private bool takeSignal (ref bool signal, string flag, string eventPath)
		{
			if (!signal) {
				return false;
			}
			signal = false;
			return startEventOnce (flag, eventPath);
		}

		/// <summary>
		/// Starts the event unless its flag is already set, and sets it.
		/// </summary>
		private bool startEventOnce (string flag, string eventPath)
		{
			if (mainData.EventFlags.ContainsKey (flag)) {
				return false;
			}
			mainData.EventFlags [flag] = 1;
			mainData.EventPath = eventPath;
			startSubScene (new EventScene ());
			return true;
		}

		private void startSubScene (MarineMain scene)
		{
			SubScene = scene;
			SubScene.Initialize (mainData);
		}

		/// <summary>
		/// The craft is lost when its health or its oxygen is gone: the death is counted and its
		/// place kept for the map, and FailScene plays the game over, saves and goes back to the
		/// root, which resumes from the record.
		/// </summary>
		protected void updateFail ()
		{
			PlayerCraft craft = CoreData.PCraftRef;
			if (SubScene != null || (craft.Health > 0 && CoreData.Inventory.GetO2 () > 0)) {
				return;
			}
			CoreData.DeathCount++;
			CoreData.LastKilledValid = 1;
			CoreData.LastKilledX = craft.Pos.X;
			CoreData.LastKilledY = craft.Pos.Y;
			SoundEffecter.PlaySound (MarineSE.ExplostionID, 1.0f);
			startSubScene (new FailScene ());
		}
	}
}
