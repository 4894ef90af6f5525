/*
 * Vector helpers for the lightning code that take ref parameters and mostly use an approximate
 * reciprocal square root instead of Mathf.Sqrt. InvSqrt reads a float's bits as an int through an
 * overlaid struct and adjusts them with a shift and a subtraction. It then refines that guess with
 * one Newton step. GetRightVector and InvSqrt keep their intermediate values in static fields
 * shared by all callers.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

namespace Lightning.Utils
{
	internal static class MathUtils
	{

        #region fields
        private static Vector3 container1 = Vector3.zero;
        private static Vector3 container2 = Vector3.zero;
        private static IntFloat int2float = new IntFloat();
		#endregion

		#region methods
		/// <summary>
		/// Turns both points into unit directions from position using the approximate inverse
		/// distance. It then aims the transform along the first direction, with the second as up.
		/// </summary>
		internal static void SetRotation(Transform rotationTarget, Vector3 position, Vector3 lookAtPoint, Vector3 upPoint)
		{
			float distance = InvDistance(ref lookAtPoint, ref position);
			lookAtPoint.x = (( lookAtPoint.x-position.x ))*distance;
			lookAtPoint.y = (( lookAtPoint.y-position.y ) )*distance;
			lookAtPoint.z = (( lookAtPoint.z-position.z ))*distance;
			
			distance = InvDistance(ref upPoint, ref position);
			upPoint.x = (( upPoint.x-position.x ))*distance;
			upPoint.y = (( upPoint.y-position.y ))*distance;
			upPoint.z = (( upPoint.z-position.z ))*distance;

			rotationTarget.rotation = Quaternion.LookRotation(lookAtPoint, upPoint);
		}

		internal static float InvDistance(ref Vector3 from, ref Vector3 to)
		{
			float x = from.x - to.x;
			float y = from.y - to.y;
			float z = from.z - to.z;
			return InvSqrt(x*x + y*y + z*z);
		}

		internal static float InvLength(ref Vector3 vec)
		{
			return InvSqrt(vec.x*vec.x + vec.y* vec.y+ vec.z*vec.z);
		}

		internal static void FastNormalize(ref Vector3 vec)
		{
			float invLen = InvLength(ref vec);
			vec.x *= invLen;
			vec.y *= invLen;
			vec.z *= invLen;
		}

		internal static void GetDirection(ref Vector3 from, ref Vector3 to, ref Vector3 direction)
		{
			direction.x = to.x - from.x;
			direction.y = to.y - from.y;
			direction.z = to.z - from.z;
			FastNormalize(ref direction);
		}

		/// <summary>
		/// Exact distance, unlike InvDistance, which returns an approximate reciprocal.
		/// </summary>
		internal static float Distance(ref Vector3 from, ref Vector3 to)
		{
			float x = from.x - to.x;
			float y = from.y - to.y;
			float z = from.z - to.z;
			return Mathf.Sqrt(x*x + y*y + z*z);
		}

        /// <summary>
        /// Components are written one at a time, so result must not be the same variable as u or v;
        /// otherwise later components would read values already overwritten.
        /// </summary>
        internal static void Cross(ref Vector3 u, ref Vector3 v, ref Vector3 result)
        {
            result.x = u.y * v.z - u.z * v.y;
            result.y = u.z * v.x - u.x * v.z;
            result.z = u.x * v.y - u.y * v.x;
        }

		internal static float RandomizeOffset(float amount)
		{
			// Uniform random value between -amount and amount.
			return UnityEngine.Random.Range(-amount, amount);
		}

		/// <summary>
		/// Overwrites upDirection with the normalized cross product of the from→to direction and
		/// the original up, which is perpendicular to both.
		/// </summary>
		internal static void GetRightVector(ref Vector3 fromPoint, ref Vector3 toPoint, ref Vector3 upDirection)
		{
			GetDirection(ref fromPoint,ref toPoint, ref container1);
			Cross(ref container1, ref upDirection, ref container2);
            FastNormalize(ref container2);
            upDirection.x = container2.x;
            upDirection.y = container2.y;
            upDirection.z = container2.z;
		}

	    #endregion

		#region Quick maths
        /// <summary>
        /// Returns an approximation, not the exact reciprocal square root.
        /// </summary>
        internal static float InvSqrt(float x)
        {
            // Stores the value as a float and reads its raw bits back as an int from the same four
            // bytes.
            int2float.floatValue = x;
			float xhalf = 0.5f * x;
			int2float.intValue = 0x5f3759df - (int2float.intValue >> 1);
			x = int2float.floatValue;
			// One Newton-Raphson step applied to the guess built from the bits.
			x = x * (1.5f - xhalf * x * x);
			return x;
        }

		private static float InvSqrtSafe(float x)
		{
			// Exact reciprocal using Mathf.Sqrt; an input of zero gives infinity.
			return 1.0f/Mathf.Sqrt(x);
		}

		private static float InvSqrtUnSafe(float x)
		{
            int2float.floatValue = x;
			float xhalf = 0.5f * x;
			int2float.intValue = 0x5f3759df - (int2float.intValue >> 1);
			x = int2float.floatValue;
			x = x * (1.5f - xhalf * x * x);
			return x;
		}

		/// <summary>
		/// Both fields sit at offset 0 in a four-byte struct, so writing one and reading the other
		/// exposes the same bits.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 4)]
		private struct IntFloat
		{
			[FieldOffset(0)]
			public float floatValue;
			[FieldOffset(0)]
			public int intValue;

			IntFloat(int x)
			{
				floatValue = 0;
				intValue = x;
			}
			IntFloat(float x)
			{
				intValue = 0;
				floatValue = x;
			}
		}
		#endregion
	}
}
