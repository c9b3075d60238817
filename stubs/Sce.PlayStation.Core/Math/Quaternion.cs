// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core): rotation quaternion.
// Arithmetic is handed to System.Numerics.Quaternion. a * b applies b first, like Matrix4.
// Angles are radians; methods return new values, nothing is mutated.

using NQuaternion = System.Numerics.Quaternion;
using NVector3 = System.Numerics.Vector3;
using NMatrix = System.Numerics.Matrix4x4;

namespace Sce.PlayStation.Core
{
	public struct Quaternion
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public static readonly Quaternion Identity = new Quaternion(0, 0, 0, 1);

		public Quaternion(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}

		/// <summary>Rotation of angle radians about axis (the axis is used as given).</summary>
		public static Quaternion RotationAxis(Vector3 axis, float angle)
		{
			return FromNumerics(NQuaternion.CreateFromAxisAngle(axis.ToNumerics(), angle));
		}

		public static Quaternion RotationX(float angle)
		{
			return FromNumerics(NQuaternion.CreateFromAxisAngle(NVector3.UnitX, angle));
		}

		public static Quaternion RotationZ(float angle)
		{
			return FromNumerics(NQuaternion.CreateFromAxisAngle(NVector3.UnitZ, angle));
		}

		/// <summary>Rotates about X by angles.X, then about Y by angles.Y, then about Z by angles.Z.</summary>
		public static Quaternion RotationXyz(Vector3 angles)
		{
			NQuaternion x = NQuaternion.CreateFromAxisAngle(NVector3.UnitX, angles.X);
			NQuaternion y = NQuaternion.CreateFromAxisAngle(NVector3.UnitY, angles.Y);
			NQuaternion z = NQuaternion.CreateFromAxisAngle(NVector3.UnitZ, angles.Z);
			return FromNumerics(z * y * x);
		}

		/// <summary>Hamilton product: the rotation b followed by a.</summary>
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return FromNumerics(a.ToNumerics() * b.ToNumerics());
		}

		/// <summary>Returns a normalised copy; this quaternion is left as it is.</summary>
		public Quaternion Normalize()
		{
			return FromNumerics(NQuaternion.Normalize(ToNumerics()));
		}

		/// <summary>Plain component-wise lerp from this (f = 0) to q (f = 1); not normalised.</summary>
		public Quaternion Lerp(Quaternion q, float f)
		{
			return new Quaternion(
				X + (q.X - X) * f,
				Y + (q.Y - Y) * f,
				Z + (q.Z - Z) * f,
				W + (q.W - W) * f);
		}

		public void ToMatrix4(out Matrix4 result)
		{
			result = Matrix4.FromNumerics(NMatrix.CreateFromQuaternion(ToNumerics()));
		}

		public Matrix4 ToMatrix4()
		{
			Matrix4 result;
			ToMatrix4(out result);
			return result;
		}

		internal NQuaternion ToNumerics()
		{
			return new NQuaternion(X, Y, Z, W);
		}

		internal static Quaternion FromNumerics(NQuaternion q)
		{
			return new Quaternion(q.X, q.Y, q.Z, q.W);
		}
	}
}
