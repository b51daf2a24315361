using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	#region Interface IQuaternion

	/// <summary>
	/// Only IsNormalized quaternions represent a pure rotation; Conjugate equals Invert only for
	/// length one.
	/// </summary>
	public interface IQuaternion 
	{
		#region Properties and indexer

		/// <summary>
		/// Returns true, if this quaternion is NOT rotating.
		/// </summary>
		bool IsIdentity { get; }

		/// <summary>
		/// Returns true, if this quaternion is normalized to length one.
		/// </summary>
		bool IsNormalized { get; }

		/// <summary>
		/// Rotation angle about Axis in radians, as used by RotationAxis.
		/// </summary>
		double Angle { get; }

		IVector3 Axis { get; }

		/// <summary>
		/// Allows accessing the components of this quaternion as an array, eg. when doing
		/// calculations. 0=X, 1=Y, 2=Z, 3=W
		/// </summary>
		double this[int index] { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Conjugates this quaternion with itself, ie. only inverts the rotation part of this quaternion.
		/// Use this method to invert quaternions that are already normalized (length one), because it is faster
		/// than Invert.
		/// </summary>
		/// <seealso cref="Invert">Method Invert</seealso>
		void Conjugate();

		/// <summary>
		/// Inverts this quaternion with itself for cases when quaternion is not normalized. If this quaternion
		/// is already normalized use Conjugate instead, which gives the same result faster.
		/// </summary>
		/// <seealso cref="Conjugate">Method Conjugate</seealso>
		void Invert();

		/// <summary>
		/// sqrt(X²+Y²+Z²+W²); LengthSquared avoids the square root, e.g. for (0,0,0,2) Length is 2
		/// and LengthSquared is 4.
		/// </summary>
		double Length();

		double LengthSquared();

		/// <summary>
		/// Divides all four components by Length so it becomes 1; a zero-length quaternion cannot
		/// be scaled this way.
		/// </summary>
		void Normalize();


		/// <summary>
		/// Components in index order X, Y, Z, W, matching the indexer.
		/// </summary>
		double[] ToArray();

		/// <summary>
		/// Declared new to bring Object.ToString into the interface so COM and interface callers
		/// can reach it.
		/// </summary>
		new string ToString();

		string ToString(String format);

		string ToString(IFormatProvider formatProvider);

		string ToString(String format, IFormatProvider formatProvider);

		int GetHashCode();

		/// <summary>
		/// Compares component values; keep GetHashCode consistent with it.
		/// </summary>
		bool Equals(IQuaternion other);

		bool Equals(object value);


		#endregion

		#region Addition to the IMathLib interface

		double X
		{
			get;
			set;
		}

		double Y
		{
			get;
			set;
		}

		double Z
		{
			get;
			set;
		}

		/// <summary>
		/// W is the scalar part; a pure rotation with angle 0 has W = 1 and X = Y = Z = 0, which
		/// IsIdentity reports.
		/// </summary>
		double W
		{
			get;
			set;
		}

		/// <summary>
		/// Creates a rotation quaternion that rotates from vector 0 to vector 1 around the vector
		/// perpendicular to v0 and v1.
		/// </summary>
		IQuaternion RotationBetween(IVector3 v1, IVector3  v2);

		/// <summary>
		/// RotateVector rotates the vector q, by quaternion q.
		/// </summary>
		/// <param name="v">Vector to rotate</param>
		/// <param name="q">Quaternion that rotates the vector v.</param>
		/// <returns>rotated vector</returns>
		IVector3 RotateVector(IVector3 v, IQuaternion q);

		/// <summary>
		/// Set Rotation quaternion around a vector.
		/// </summary>
		/// <param name="axis">Away vector to turn around.</param>
		/// <param name="angle">Angle to turn around vector. Uses Radians!</param>
		/// <returns>quaternion</returns>
		IQuaternion RotationAxis(IVector3 axis, double angle);

		/// <summary>
		/// Creates a rotation quaternion that has the same rotation as the rotation matrix.
		/// </summary>
		/// <param name="matrix">Defines rotation.</param>
		/// <returns>quternion</returns>
		IQuaternion RotationMatrix(IMatrix matrix);

		#endregion
	}

	#endregion
}
