/*
 * Defines skeleton and animation data. An armature is a flat list of bones linked by parent and
 * child indices, starting from a root index; each bone has head and tail positions and a local
 * matrix. A motion is an ordered list of key frames, each with a time, the gaps to its neighbors
 * and one posture per bone. Posture matches those postures to bones by list index.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace Rat.Mot
{
	public class Bone
	{
		public int ParentIndex;
		public Vector3 Head = new Vector3();
		public Vector3 Tail = new Vector3();
		public List<int> ChildIndices = new List<int>();
		
		public Matrix4 Mat = Matrix4.Identity;

		public Bone()
		{
		}
	}

	public class Armature
	{
		public string Name = "";
		public int RootIndex;
		public List<Bone> Bones = new List<Bone>();
		
		public Armature()
		{
		}
	}

	public class BonePosture	// vertex transformation is not included
	{
		public Quaternion Quat = new Quaternion();
		public Vector3 Location = new Vector3();
		public Vector3 Scale = new Vector3();
	}

	public class KeyFrame
	{
		public float SubTimeToNext=0.0f;
		public float SubTimeFromPrev=0.0f;
		
		public float Time;	// from top
		public List<BonePosture> Postures = new List<BonePosture>();
		
		public KeyFrame()
		{
		}
	}
	
	public class Motion
	{
		public string Name = "";
		public float TotalTime = 0.0f;	// frames
		public bool Repeat = true;

		public List<KeyFrame> KeyFrames = new List<KeyFrame>();

		public Motion()
		{
		}
	}
}
