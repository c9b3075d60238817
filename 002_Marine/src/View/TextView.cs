/*
 * A WindowBase whose constructor sets the ViewSprite mesh name, sets all four edges to zero and
 * turns HasSprite off. It adds no members of its own.
 */
using Algo = System.Linq.Enumerable;
using System.Collections.Concurrent;
using System.Diagnostics.Contracts;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Rat;
using Rat.Gra;
using Rat.Sys;
using Rat.Ble;
using Rat.Wnd;


namespace Marine.View
{
	public class TextView : WindowBase
	{
		public TextView( )
		{
			MeshName = "ViewSprite";
			Left = 0.0f;
			Right = 0.0f;
			Bottom = 0.0f;
			Top = 0.0f;
			HasSprite = false;
		}
	}
}
