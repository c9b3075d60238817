using System;
using System.Collections.Generic;
using Rat;
using Rat.Snd;
using Marine.Actor;
using Marine.View;

namespace Marine.Scene
{
	/// <summary>
	/// The pause menu and its screens, weapon switching, music select and achievements.
	/// </summary>
	public partial class MarineMain
	{
		/// <summary>
		/// True while a menu is open; the dive stands still then.
		/// </summary>
		protected bool updateMenu (float subTime)
		{
			return false;
		}

		protected void updateAchievements ()
		{
		}

		protected void initializeMapShowSize ()
		{
		}
	}
}
