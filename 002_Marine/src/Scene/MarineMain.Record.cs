using System;
using System.Collections.Generic;
using Rat;
using Rat.Snd;
using Marine.Actor;
using Marine.View;

namespace Marine.Scene
{
	/// <summary>
	/// The record: written at camps, after a game over and after the epilogue, read back for Continue.
	/// </summary>
	public partial class MarineMain
	{
		protected void beginSaveRecord ()
		{
		}

		protected bool updateSaveRecord ()
		{
			return true;
		}

		protected void loadRecord ()
		{
		}
	}
}
