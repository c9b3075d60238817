/*
 * Animates an armature. Posture keeps one BoneStatus and one matrix per bone, advances the time
 * through the current motion, and rebuilds the matrices lazily when GetMotMatsRef is called after
 * a change. updatePosture finds the key frames on either side of the current time and blends each
 * bone's rotation, location and scale linearly. It then walks the bone tree from the root,
 * composing each bone's matrix with its parent's. Without a motion, the reachable matrices are
 * reset to identity.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
namespace Rat.Mot
{
	public class BoneStatus : BonePosture
	{
		/// <summary>
		/// x=0 gives a and x=1 gives b; at 0.25 each value lies a quarter of the way from a to b.
		/// The lerped quaternion is not unit length, and shapeMatrix normalizes it.
		/// </summary>
		public void SetLerp( BonePosture a, BonePosture b, float x)
		{
			this.Quat = (a.Quat).Lerp( b.Quat, x);
			this.Location = (a.Location).Lerp( b.Location, x);
			this.Scale = (a.Scale).Lerp( b.Scale, x);
		}
	}
	
	public class Posture
	{
		private Armature armatureRef;
		
		private List< BoneStatus> statuses = new List<BoneStatus>();
		private List< Matrix4> mats = new List< Matrix4>();
		
		private Motion motionRef;
		// the time in the posture
		private float time = 0.0f;
		private bool matsAreValid = false;
			
		private RepeatMode repeatMode = RepeatMode.Original;
		
		public Posture( Armature newArmature)
		{
			armatureRef = newArmature;
			for( int i=0; i<armatureRef.Bones.Count; i++)
			{
				statuses.Add( new BoneStatus());
				mats.Add( new Matrix4());
			}
		}
		
		public void SetMotionWithReset( Motion src, float newTime, RepeatMode newRepeat)
		{
			// Indexing KeyFrames[0] requires the motion to have at least one key frame.
			int pc = src.KeyFrames[0].Postures.Count;
			int bc = armatureRef.Bones.Count;
			
			motionRef = src;
			time = newTime;
			matsAreValid = false;
			repeatMode = newRepeat;
		}
		
		public void SetMotionNoReset( Motion src, float newTime, RepeatMode newRepeat)
		{
			if( motionRef != null)
			{
				// If the same motion is requested again, it keeps running at its current time
				// instead of restarting.
				if( src.Name == motionRef.Name)
				{
					return;
				}
			}

			motionRef = src;
			time = newTime;
			matsAreValid = false;
			repeatMode = newRepeat;
		}
		
		public bool IsModtionSet()
		{
			if( motionRef == null)
			{
				return( false);
			}
			return( true);
		}
		
		public void Progress( float subTime)
		{
			if( motionRef != null)
			{
				time += subTime;
				bool applyRepeat = false;
				if( repeatMode == RepeatMode.Repeat)
				{
					applyRepeat = true;
				}
				// Original defers to the motion's own Repeat flag, while Repeat forces wrapping.
				if( repeatMode ==  RepeatMode.Original)
				{
					if( motionRef.Repeat == true)
					{
						applyRepeat = true;
					}
				}
				if( applyRepeat == true)
				{
					// Wrapping subtracts TotalTime at most ten times. Example: with TotalTime 30,
					// a time of 65 becomes 35 and then 5.
					int breaker = 10;
					while( time > motionRef.TotalTime)
					{
						time -= motionRef.TotalTime;
						breaker--;
						if( breaker <=0 ) break;
					}
				}
				else if( time > motionRef.TotalTime)
				{
					time = motionRef.TotalTime;
				}
				matsAreValid = false;
			}
		}
		
		public float GetTime()
		{
			return( time);
		}

		public string GetMotName()
		{
			if( motionRef != null)
			{
				return( motionRef.Name);
			}
			return( "");
		}
		
		public List<Matrix4> GetMotMatsRef()
		{
			if( !matsAreValid)
			{
				this.updatePosture();
			}
			return( mats);
		}
		
		private void updatePosture()
		{
			if( motionRef != null)
			{
				// Set to the first key frame whose time is strictly later than the current time,
				// or left at -1 if there is none.
				int leftKeyNext = -1;
				for( int i=0; i<motionRef.KeyFrames.Count; i++)
				{
					if( motionRef.KeyFrames[i].Time > time)
					{
						leftKeyNext = i;
						break;
					}
				}
				
				int leftKeyIndex = 0;// index of leftKey
				float subTime = 0.0f;	// progressed time between leftKeyTime & rightPosture
				float timeRate = 0.0f;	// rate of rightPosture & leftPosture
				// Before the first key frame the first posture is held (rate 0). With a single
				// frame, both indices are 0.
				if( leftKeyNext == 0)	// 1st time
				{
					leftKeyIndex = 0;
					leftKeyNext = Math.Min( 1, motionRef.KeyFrames.Count - 1);
					timeRate = 0.0f;
				}
				else if( leftKeyNext <= -1)	// out of time
				{
					leftKeyIndex = Math.Max( 0, motionRef.KeyFrames.Count -1 - 1);// 1 from last
					leftKeyNext = motionRef.KeyFrames.Count -1;
					timeRate = 1.0f;
				}
				else
				{
					// Example: with frames at 0 and 10, a SubTimeToNext of 10 and a time of 4, the
					// left frame is 0 and the rate is 0.4. SubTimeToNext must therefore be nonzero
					// and equal to the gap between the two frames.
					leftKeyIndex = leftKeyNext -1;
					subTime = time - motionRef.KeyFrames[leftKeyIndex].Time;
					timeRate = subTime / motionRef.KeyFrames[leftKeyIndex].SubTimeToNext;
				}
				
			    for( int i=0; i<statuses.Count; i++)
			    {
					statuses[i].SetLerp(
				        motionRef.KeyFrames[leftKeyIndex].Postures[i],
				        motionRef.KeyFrames[leftKeyNext].Postures[i],
				        timeRate);
			    }
				shapeMatrix( armatureRef.RootIndex, Matrix4.Identity);
				matsAreValid = true;
			}
			else
			{
				this.resetMatToIdentity( armatureRef.RootIndex);
			}
		 }
		
		// fill mats[i] from root to children
		private void shapeMatrix(
			int index,	// index it is draging
			Matrix4 parentMat)	// parent connecting tail
		{
			Matrix4 originBackInverse;	// back matrix which move head to origin
			Matrix4.Translation( armatureRef.Bones[index].Head.X * -1.0f,
				armatureRef.Bones[index].Head.Y * -1.0f,
		        armatureRef.Bones[index].Head.Z * -1.0f, out originBackInverse);
			
			Matrix4 scaleMat = Matrix4.Scale( statuses[index].Scale);
			
			Matrix4 quatMat;
			statuses[index].Quat.Normalize().ToMatrix4( out quatMat);

			Matrix4 coordMat = armatureRef.Bones[index].Mat;
			Matrix4 coordMatInverse = coordMat.Inverse();

			Matrix4 coordMoveMat;
			Matrix4.Translation( ref armatureRef.Bones[index].Head, out coordMoveMat);
			
			// Reading right to left as applied to a vertex: move the head to the origin, enter the
			// bone's local axes, scale, rotate, leave the axes, move back to the head, then apply
			// the parent's matrix.
			mats[index] =
				( parentMat)		// ...Z = connecting to parent's tail("." in the B++)
				* ( coordMoveMat) * ( coordMatInverse )* quatMat* scaleMat*( coordMat ) *(originBackInverse);	// = to Z'
			
		  	
			// Children receive this bone's finished matrix. The child indices must form a tree, or
			// the recursion never ends.
			foreach( int cIndex in armatureRef.Bones[index].ChildIndices)
			{
				this.shapeMatrix( cIndex, mats[index]);
		  	}
		}
		
		private void resetMatToIdentity( int index)
		{
			// Out-of-range indices are ignored here, though shapeMatrix has no such check.
			if( index > mats.Count - 1)
			{
				return;
			}
			mats[index] = Matrix4.Identity;
			foreach( int cIndex in armatureRef.Bones[index].ChildIndices)
			{
				this.resetMatToIdentity( cIndex);
		  	}
		}
	}
}
