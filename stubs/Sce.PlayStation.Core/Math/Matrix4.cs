// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core): 4x4 matrix.
// Layout as the callers use it (R:Calcu.cs): a point transforms as
//   x' = M11*x + M21*y + M31*z + M41   (likewise y', z'; w' = M14*x + M24*y + M34*z + M44),
// so the translation sits in M41..M43. This is the storage of System.Numerics.Matrix4x4,
// which does the arithmetic. A * B applies B first (R:Mot/Posture.cs, R:PerspectCamera.cs).
// Angles are radians.

using System;
using NMatrix = System.Numerics.Matrix4x4;

namespace Sce.PlayStation.Core
{
	public struct Matrix4
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static readonly Matrix4 Identity = new Matrix4(
			1, 0, 0, 0,
			0, 1, 0, 0,
			0, 0, 1, 0,
			0, 0, 0, 1);

		public Matrix4(float m11, float m12, float m13, float m14,
		               float m21, float m22, float m23, float m24,
		               float m31, float m32, float m33, float m34,
		               float m41, float m42, float m43, float m44)
		{
			M11 = m11; M12 = m12; M13 = m13; M14 = m14;
			M21 = m21; M22 = m22; M23 = m23; M24 = m24;
			M31 = m31; M32 = m32; M33 = m33; M34 = m34;
			M41 = m41; M42 = m42; M43 = m43; M44 = m44;
		}

		/// <summary>A * B: the transform that applies B first, then A.</summary>
		public static Matrix4 operator *(Matrix4 a, Matrix4 b)
		{
			// System.Numerics multiplies in application order (left first), hence b * a.
			return FromNumerics(b.ToNumerics() * a.ToNumerics());
		}

		/// <summary>Returns the inverse; a singular matrix gives NaN elements.</summary>
		public Matrix4 Inverse()
		{
			NMatrix result;
			NMatrix.Invert(ToNumerics(), out result);
			return FromNumerics(result);
		}

		public static void Translation(float x, float y, float z, out Matrix4 result)
		{
			result = FromNumerics(NMatrix.CreateTranslation(x, y, z));
		}

		public static void Translation(ref Vector3 v, out Matrix4 result)
		{
			result = FromNumerics(NMatrix.CreateTranslation(v.X, v.Y, v.Z));
		}

		public static Matrix4 Scale(Vector3 v)
		{
			return FromNumerics(NMatrix.CreateScale(v.X, v.Y, v.Z));
		}

		/// <summary>Rotation about the X axis by rad radians (Y turns toward Z).</summary>
		public static Matrix4 RotationX(float rad)
		{
			return FromNumerics(NMatrix.CreateRotationX(rad));
		}

		/// <summary>
		/// Right-handed view matrix: eye goes to the origin and the camera looks down -Z with up
		/// toward +Y.
		/// </summary>
		public static Matrix4 LookAt(Vector3 eye, Vector3 center, Vector3 up)
		{
			return FromNumerics(NMatrix.CreateLookAt(eye.ToNumerics(), center.ToNumerics(), up.ToNumerics()));
		}

		/// <summary>
		/// Right-handed perspective projection for a view looking down -Z, fovy in radians.
		/// Clip w is the distance in front of the camera; depth maps near..far to -1..1 in
		/// normalised device coordinates (GL clip range, as on the device).
		/// </summary>
		public static Matrix4 Perspective(float fovy, float aspect, float near, float far)
		{
			float f = 1.0f / (float)Math.Tan(fovy * 0.5f);
			float range = near - far;
			return new Matrix4(
				f / aspect, 0, 0, 0,
				0, f, 0, 0,
				0, 0, (far + near) / range, -1,
				0, 0, 2.0f * far * near / range, 0);
		}

		internal NMatrix ToNumerics()
		{
			return new NMatrix(
				M11, M12, M13, M14,
				M21, M22, M23, M24,
				M31, M32, M33, M34,
				M41, M42, M43, M44);
		}

		internal static Matrix4 FromNumerics(NMatrix m)
		{
			return new Matrix4(
				m.M11, m.M12, m.M13, m.M14,
				m.M21, m.M22, m.M23, m.M24,
				m.M31, m.M32, m.M33, m.M34,
				m.M41, m.M42, m.M43, m.M44);
		}
	}
}
