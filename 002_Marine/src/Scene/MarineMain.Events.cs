using System;
using System.Collections.Generic;
using Rat;
using Rat.Snd;
using Marine.Actor;
using Marine.View;

namespace Marine.Scene
{
	/// <summary>
	/// Events, the game over and the endings.
	/// </summary>
	public partial class MarineMain
	{
		protected void updateEvents ()
		{
		}

		protected void updateFail ()
		{
		}
	}
}
