using System;
using System.Collections.Generic;
using Rat;
using Rat.Snd;
using Marine.Actor;
using Marine.View;

namespace Marine.Scene
{
	/// <summary>
	/// Enemies, drops and pick-ups: spawning from the spawn map, capturing what the craft touches, the artifact radar.
	/// </summary>
	public partial class MarineMain
	{
		protected void updateSpawn ()
		{
		}

		protected void updatePickups ()
		{
		}

		protected void updateDetection (float subTime)
		{
		}

		protected void checkArtifactCount ()
		{
		}
	}
}
