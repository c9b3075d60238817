/*
 * Single-precision wrappers over double math. Sin2Pi takes x in turns, so x=0.25 gives
 * sin(pi/2)=1.
 */
using System;
using Sce.PlayStation.Core;


namespace Rat
{
	public static class RatMath
	{

		public const float Pi = (float)System.Math.PI;
		public const float Pi2 = (float)(2.0d * System.Math.PI);
		
		public static float Sin( float x)
		{
			return( (float)System.Math.Sin( (double)x) );
		}
		
		
		public static float Sin2Pi( float x)
		{
			return( (float)(System.Math.Sin( 2.0d * System.Math.PI * (double)x) ) );
		}
		
	}
}
