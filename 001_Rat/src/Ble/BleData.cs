/*
 * Plain data holders for loaded skeletal animation: an animation maps string keys to actions, each
 * action holds one keyframe list per target bone, and an armature lists bones that point to their
 * parent by name.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace Rat.Ble
{
	public class BleKeyFrame
	{
		public float Time;
		public Quaternion Quat = new Quaternion();
		public Vector3 Location = new Vector3();
		public Vector3 Scale = new Vector3();
	}
	
	public class BleBoneAction
	{
		public string TargetBone = "";
		public List<BleKeyFrame> KeyFrames = new List<BleKeyFrame>();
	}
	
	public class BleAction
	{
		public int KeyFrameCount;
		public int BoneNum;
		public string Name = "";
		public bool Loop = true;
		public List<BleBoneAction> BoneActions = new List<BleBoneAction>();
	}
	
	public class BleAnimation
	{
		public Dictionary<string, BleAction> Actions = new Dictionary<string, BleAction>();
	}
	
	public class BleBone
	{
		public string Name = "";
		public Matrix4 Mat = Matrix4.Identity;
		public Vector3 Head = new Vector3();
		public Vector3 Tail = new Vector3();
		/// <summary>
		/// The parent is linked by its name string, not by reference, and stays empty when none is
		/// set.
		/// </summary>
		public string ParentName = "";
	}
	
	public class BleArmature
	{
		public string Name = "";
		public List<BleBone> Bones = new List<BleBone>();
	}
}
