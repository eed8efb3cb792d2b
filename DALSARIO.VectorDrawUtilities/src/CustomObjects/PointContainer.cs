/*
 * Wraps a point with an index so that containers compare and hash by their coordinates alone,
 * which lets hashed collections find matching points.
 */
using DALSARIO.Geometry;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
	internal class PointContainer
	{
		public readonly Point3D Point;
		public readonly int Index;

		public PointContainer( Point3D point, int index )
		{
			this.Point = point;
			this.Index = index;
		}

		/// <summary>
		/// Index plays no part here, so two containers at the same X, Y and Z are equal whatever
		/// their indices.
		/// </summary>
		public override bool Equals( object obj )
		{
			if ( obj is PointContainer otherContainer )
				if ( otherContainer.Point.X == Point.X )
					if ( otherContainer.Point.Y == Point.Y )
						if ( otherContainer.Point.Z == Point.Z )
							return true;

			return false;
		}

		public override int GetHashCode()
		{
			return Point.X.GetHashCode() + 7 * Point.Y.GetHashCode() + 31 * Point.Z.GetHashCode();
		}
	}
}
