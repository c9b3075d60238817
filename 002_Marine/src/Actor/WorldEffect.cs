/*
 * Base for effect actors. Each is fixed to Side.None, so CheckEnemyColl never targets it, and
 * carries a blend mode and a lifetime. Subclasses override GetSpriteWorldRect to append sprite
 * data to shared position, UV and color lists.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Rat;
using Rat.Ble;
using Rat.Fil;
using Rat.Gra;
using Rat.Mdl;
using Rat.Mot;
using Rat.Scn;
using Rat.Snd;
using Rat.Sys;
using Rat.Wnd;




namespace Marine.Actor
{
	public abstract class WorldEffect : WorldActor
	{
		public WorldEffect( string defName, string objDefName, bool texAlpha, bool verAlpha )
			: base( Side.None, defName, objDefName, texAlpha, verAlpha )
		{
		}

		public AlphaBlend Blend;
		public float LifeTime = 1.0f;

		public virtual void GetSpriteWorldRect( ref List<float> posList, ref List<float> uvList, ref List<float> colorList, ref int count )
		{
		}
	}
}
