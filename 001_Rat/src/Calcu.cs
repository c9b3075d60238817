using Sce.PlayStation.Core;


namespace Rat
{
	public static class Calcu
	{
		/// <summary>
		/// Steps src toward target by speed without overshooting: (1, 5, 3) gives 4, (4, 5, 3)
		/// gives 5. A negative speed moves src away from target.
		/// </summary>
		public static float GetCloseTo( float src, float target, float speed)
		{
			if( src < target)	// case lower than target
			{
				if( src + speed > target)
				{
					return( target);
				}
				return( src + speed);
			}
			
			if( src > target)	// case higher than target
			{
				if( src - speed < target)
				{
					return( target);
				}
				return( src - speed);
			}
			return( src);		// case no need to change
		}
		
		
		// 	同次座標での座標変換を行なう(w=1として充分)
		//		↓			↓				↓
		//	[dstX, dstY, dstZ]	=	GL_ProjMatrix	*	[srcX, srcY, srcZ, 1]
		//
		//
		//		[ a , b , c , d ]		[ srcX ]	
		//	  = 	[ f , g , h , i ]		[ srcY ]
		//		[ k , l , m , n ]		[ srcZ ]	
		//		[ o , p , q , r ]		[  1.0 ]	
		public static void TransPosProj( ref float dstX, ref float dstY, ref float dstZ,
			Matrix4 mat, float srcX, float srcY, float srcZ)
		{
			// Dividing by w turns the result back from homogeneous coordinates; w of zero gives
			// infinities or NaN.
			float	w = ( (mat.M14) * srcX + (mat.M24) * srcY + (mat.M34) * srcZ + (mat.M44) );
			float tmpX = ( (mat.M11) * srcX + (mat.M21) * srcY + (mat.M31) * srcZ + (mat.M41) ) / w;
			float tmpY = ( (mat.M12) * srcX + (mat.M22) * srcY + (mat.M32) * srcZ + (mat.M42) ) / w;
			float tmpZ = ( (mat.M13) * srcX + (mat.M23) * srcY + (mat.M33) * srcZ + (mat.M43) ) / w;
			
			// Results go into temporaries first, so the destination refs may alias the source
			// values.
			dstX = tmpX; dstY = tmpY; dstZ = tmpZ;
		}
		
		/// <summary>
		/// Affine transform only: the fourth column is ignored, so no perspective divide is done.
		/// </summary>
		public static void TransPos( ref float dstX, ref float dstY, ref float dstZ,
			Matrix4 mat, float srcX, float srcY, float srcZ)
		{
			float tmpX = (mat.M11) * srcX + (mat.M21) * srcY + (mat.M31) * srcZ + (mat.M41);
			float tmpY = (mat.M12) * srcX + (mat.M22) * srcY + (mat.M32) * srcZ + (mat.M42);
			float tmpZ = (mat.M13) * srcX + (mat.M23) * srcY + (mat.M33) * srcZ + (mat.M43);
			
			dstX = tmpX; dstY = tmpY; dstZ = tmpZ;
		}
		
		
		/// <summary>
		/// Squared distance; compare it against a squared radius to skip the square root.
		/// </summary>
		public static float Squares3DVec( Vector3 a, Vector3 b)
		{
			return( (a.X-b.X)*(a.X-b.X) + (a.Y-b.Y)*(a.Y-b.Y) + (a.Z-b.Z)*(a.Z-b.Z)) ;
		}
		public static float Squares3D( float aX, float aY, float aZ, float bX, float bY, float bZ)
		{
			return( (aX-bX)*(aX-bX) + (aY-bY)*(aY-bY) + (aZ-bZ)*(aZ-bZ)) ;
		}
		
		public static float Squares2D( float aX, float aY, float bX, float bY)
		{
			return( (aX-bX)*(aX-bX) + (aY-bY)*(aY-bY) ) ;
		}
	}
}
