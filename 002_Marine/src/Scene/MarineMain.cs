using System;
using System.Collections.Generic;
using Rat;
using Rat.Gra;
using Rat.Inp;
using Rat.Snd;
using Marine.Actor;
using Marine.View;
using Sce.PlayStation.Core;

namespace Marine.Scene
{
	/// <summary>
	/// The scene that owns a dive: it builds the run's data, the craft and the HUD, hands over to
	/// its sub-scenes (load, camp, event, fail, epilogue) and runs the dive between them.
	/// </summary>
	public class MarineMain : MarineGame
	{
		protected MainData mainData;

		public MarineMain ()
		{
		}

		protected override void initializeImpl (object parentData)
		{
		}

		protected override bool updateImplMarine (float subTime)
		{
			return false;
		}

		protected void updateActor (bool updateCraft, bool updateChars, bool updateEffects, float subTime)
		{
		}

		protected void updateLight (float subTime, bool lightOn)
		{
		}

		protected void updateFoundArea ()
		{
		}

		protected void initializeMapShowSize ()
		{
		}

		protected void beginSaveRecord ()
		{
		}

		protected bool updateSaveRecord ()
		{
			return true;
		}

		protected void checkArtifactCount ()
		{
		}

		protected void updateDefsInner (out int read, out int all)
		{
			read = 0;
			all = 0;
		}

		protected void updateRectCountMaxMain ()
		{
		}
	}
}
