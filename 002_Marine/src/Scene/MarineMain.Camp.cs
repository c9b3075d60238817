using System;
using System.Collections.Generic;
using Rat;
using Rat.Snd;
using Marine.Actor;
using Marine.View;

namespace Marine.Scene
{
	/// <summary>
	/// Camps: entering one starts CampScene.
	/// </summary>
	public partial class MarineMain
	{
		protected void updateCampEntry ()
		{
		}
	}
}
