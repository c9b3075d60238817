/*
 * Keeps the state of a perspective camera and builds its view, projection and combined matrices
 * lazily. Setters change the position, the target or the projection parameters and clear a
 * validity flag. The matrix getters call checkUpdate, which rebuilds only the stale matrices and
 * then marks both valid. Every setter that moves the position or the target refuses a change that
 * would put the camera exactly on its target.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

using Rat;
using Rat.Dbg;

namespace Rat
{
	public class PerspectCamera
	{
		/// <summary>
		/// Both flags start false, so the first matrix request builds both matrices from the
		/// constructor's values.
		/// </summary>
		private bool viewMatIsValid = false;
		private bool projMatIsValid = false;
		private Vector3	pos = new Vector3(0.0f, 0.0f, 0.0f);
		private Vector3	lookAt = new Vector3(0.0f, 0.0f, 1.0f);
		private Vector3	up = new Vector3(0.0f, 1.0f, 0.0f);
		private float fovDeg = 80.0f;
		private float aspect = 1.0f;
		private float near = 1.0f;
		private float far = 3000.0f;
		private Matrix4 viewMat;
		private Matrix4 projMat;
		private Matrix4 viewProjMat;
	    //both valid viewProjMat is ok
		public PerspectCamera(float newFovDeg, float newAspect, float newNear, float newFar)
		{
			fovDeg = newFovDeg;
			aspect = newAspect;
			near = newNear;
			far = newFar;
		}
		/// <summary>
		/// Distance at which a half-height of maxYAtZ0 exactly fills the vertical field of view: a
		/// 90 degree view and maxYAtZ0 100 give tan 45 = 1, so the result is 100.
		/// </summary>
		public static float CalcuCameraDistance(float fovDegFull, float maxYAtZ0)
		{
			float val = fovDegFull * 0.5f;
			float tan = (float)Math.Tan((float)System.Math.PI * val / 180.0f );
			return maxYAtZ0/tan;
		}
		public float GetWorldMinXAt(float z)
		{
			float val = fovDeg * 0.5f;
			float tan = (float)Math.Tan((float)System.Math.PI * val / 180.0f );
			// Centres on lookAt and measures depth only along Z, so the extent matches the view
			// only for a camera looking along the Z axis. Fov 90, aspect 1.5, pos.Z -100 and z 0
			// give a half-width of 150 around lookAt.X.
			return lookAt.X - tan * Math.Abs(pos.Z - z) * aspect;
		}
		public float GetWorldMaxXAt(float z)
		{
			float val = fovDeg * 0.5f;
			float tan = (float)Math.Tan((float)System.Math.PI * val / 180.0f );
			return lookAt.X + tan * Math.Abs(pos.Z - z) * aspect;
		}
		public float GetWorldMinYAt(float z)
		{
			float val = fovDeg * 0.5f;
			float tan = (float)Math.Tan((float)System.Math.PI * val / 180.0f );
			return lookAt.Y - tan * Math.Abs(pos.Z - z);
		}
		public float GetWorldMaxYAt(float z)
		{
			float val = fovDeg * 0.5f;
			float tan = (float)Math.Tan((float)System.Math.PI * val / 180.0f );
			return lookAt.Y + tan * Math.Abs(pos.Z - z);
		}
		public void SetPosLookAtUp(Vector3 newPos, Vector3 newLookAt, Vector3 newUp)
		{	
			if(newPos.X == newLookAt.X && newPos.Y == newLookAt.Y && newPos.Z == newLookAt.Z)return;	
			pos = newPos;
			lookAt = newLookAt;
			up = newUp;
			
			viewMatIsValid = false;
		}
		public float GetDistance()
		{
			Vector3 v = pos - lookAt;
			float dist = v.Length();
			return dist;
		}
		/// <summary>
		/// Moves the camera along the target-to-camera direction, and a positive sub moves it away.
		/// From distance 10, sub -4 leaves a distance of 6, while sub -10 would reach the target
		/// and is ignored.
		/// </summary>
		public void ChangeDistance(float sub)
		{
			Vector3 v = pos - lookAt;
			float dist = v.Length();
			Vector3 z = v / dist;
			Vector3 newPos = pos + z * sub;
			if(newPos.X == lookAt.X && newPos.Y == lookAt.Y && newPos.Z == lookAt.Z)return;
			// A negative sub moves the camera toward lookAt; this check stops the move
			// before it reaches or passes the target.
			if( sub < 0.0f)
			{
				Vector3 d2 = newPos - pos;	
				if( d2.Length() >= dist)return;
			}
			
			pos = pos + z * sub;
			viewMatIsValid = false;
		}
		public void ChangeDistanceGradual(float target, float maxChange)
		{
			Vector3 v = pos - lookAt;
			float dist = v.Length();
			Vector3 z = v / dist;
			
			float change = maxChange;
			// Steps toward target by at most maxChange and never overshoots: distance 7, target 5
			// and maxChange 3 give a change of -2 instead of -3.
			if(target < dist)
			{
				change = -maxChange;
				if( dist + change < target)
				{
					change = target - dist;
				}
			}
			else
			{
				change = maxChange;
				if( dist + change > target)
				{
					change = target - dist;
				}				
			}
			
			Vector3 newPos = pos + z * change;
			if(newPos.X == lookAt.X && newPos.Y == lookAt.Y && newPos.Z == lookAt.Z)return;
			if( change < 0.0f)
			{
				Vector3 d2 = newPos - pos;	
				if( d2.Length() >= dist)return;
			}
			
			pos = pos + z * change;
			viewMatIsValid = false;
		}
		public void SetPos(float srcX, float srcY, float srcZ)
		{
			if(srcX == lookAt.X && srcY == lookAt.Y && srcZ == lookAt.Z)return;	
			pos.X = srcX;
			pos.Y = srcY;
			pos.Z = srcZ;
			viewMatIsValid = false;
		}
		public void MovePos(float subX, float subY, float subZ)
		{
			if(pos.X + subX == lookAt.X && pos.Y + subY == lookAt.Y && pos.Z + subZ == lookAt.Z)return;	
			pos.X += subX;
			pos.Y += subY;
			pos.Z += subZ;		
			viewMatIsValid = false;
		}
		public void MoveLookAt(float subX, float subY, float subZ)
		{
			if(pos.X == lookAt.X + subX && pos.Y == lookAt.Y + subY && pos.Z == lookAt.Z + subZ)return;	
			lookAt.X += subX;
			lookAt.Y += subY;
			lookAt.Z += subZ;		
			viewMatIsValid = false;

		}
		public void SetProjParams(float newFovDeg, float newAspect, float newNear, float newFar)
		{
			fovDeg = newFovDeg;
			aspect = newAspect;
			near = newNear;
			far = newFar;
			projMatIsValid = false;
		}
		public float GetFoVDeg(){
			return fovDeg;	
		}
		public Vector3 GetPos(){
			// Returns copies, so changing the result does not move the camera.
			Vector3 ret = new Vector3(pos.X, pos.Y, pos.Z);
		    return ret;	
		}
		public Vector3 GetLookAt(){
			Vector3 ret = new Vector3(lookAt.X, lookAt.Y, lookAt.Z);
			return ret;	
		}
		public Matrix4 GetViewMatrix()
		{
			checkUpdate();
			return viewMat;
		}
		public Matrix4 GetProjectionMatrix()
		{
			checkUpdate();
			return projMat;
		}
		public Matrix4 GetViewProjMatrix()
		{
			checkUpdate();
			return viewProjMat;
		}
		//enable view and proj in global variable
		private void checkUpdate()
		{
			if(!viewMatIsValid)viewMat = Matrix4.LookAt(pos, lookAt, up);
			if(!projMatIsValid)
			{
				// fovDeg is the full vertical angle, and it is converted to radians for
				// Matrix4.Perspective.
				float fovRad = (float)System.Math.PI * (fovDeg / 180.0f);
				projMat = Matrix4.Perspective(fovRad, aspect, near, far);
			}
			if(!viewMatIsValid || !projMatIsValid)
			{
				// The product is projection times view, so a vertex is transformed by the view
				// matrix first.
				viewProjMat = projMat * viewMat;	
			}
			
			viewMatIsValid = true;
			projMatIsValid = true;
		}
		
	}
		
	
}
