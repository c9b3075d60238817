// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core): 3D vector.
// Arithmetic is handed to System.Numerics.Vector3; methods return new values, nothing is mutated.

using NVector3 = System.Numerics.Vector3;

namespace Sce.PlayStation.Core
{
	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public float Length()
		{
			return ToNumerics().Length();
		}

		/// <summary>Returns a normalised copy; this vector is left as it is.</summary>
		public Vector3 Normalize()
		{
			return FromNumerics(NVector3.Normalize(ToNumerics()));
		}

		/// <summary>Plain linear interpolation from this vector (f = 0) to v (f = 1).</summary>
		public Vector3 Lerp(Vector3 v, float f)
		{
			return FromNumerics(NVector3.Lerp(ToNumerics(), v.ToNumerics(), f));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return FromNumerics(a.ToNumerics() + b.ToNumerics());
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return FromNumerics(a.ToNumerics() - b.ToNumerics());
		}

		public static Vector3 operator *(Vector3 a, float f)
		{
			return FromNumerics(a.ToNumerics() * f);
		}

		public static Vector3 operator /(Vector3 a, float f)
		{
			return FromNumerics(a.ToNumerics() / f);
		}

		internal NVector3 ToNumerics()
		{
			return new NVector3(X, Y, Z);
		}

		internal static Vector3 FromNumerics(NVector3 v)
		{
			return new Vector3(v.X, v.Y, v.Z);
		}
	}
}
