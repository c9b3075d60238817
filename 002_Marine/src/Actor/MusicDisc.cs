/*
 * World actor that shows a fixed music-icon mesh and carries an ID; GetMeshPathes adds its one
 * mesh file to a set, so repeated requests collapse.
 */
namespace Marine.Actor
{
	using System.Collections.Generic;
	using Sce.PlayStation.Core;

	public class MusicDisc : WorldActor
	{
		public const string MeshFilePath = "Actor/musicicon.txt";
		public const string MeshName = "musicicon@01_musicicon@1";

		public int ID;

		public static void GetMeshPathes(ref HashSet<string> list)
		{
			list.Add(MeshFilePath);
		}

		public MusicDisc(int newID) : base(Side.None, MeshFilePath, MeshName, false, false)
		{
			this.ID = newID;
		}

	}
}
