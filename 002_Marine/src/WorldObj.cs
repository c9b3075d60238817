/*
 * Plain shared state for world objects: position, velocity, facing angle and rotation quaternion,
 * scale, color, an optional motion posture and mesh info. The fields are public and are changed
 * directly by WorldActor's helpers. MotPosture stays null until a subclass or WorldActor.Update
 * sets it.
 */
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




namespace Marine
{
	public class WorldObj
	{
		public Vector3 Pos = new Vector3( 0.0f, 0.0f, 0.0f );
		public Vector3 Veloc = new Vector3( 0.0f, 0.0f, 0.0f );
		public Angle Angle = new Angle();
		public Quaternion Quat = new Quaternion( 0.0f, 0.0f, 0.0f, 1.0f );
		public Vector3 Scalse = new Vector3( 1.0f, 1.0f, 1.0f );
		public Vector4 Color = new Vector4( 1.0f, 1.0f, 1.0f, 1.0f );

		public Posture MotPosture;

		public MeshInformation MeshInfo = new MeshInformation();
		public bool Blink = false;
	}
}
