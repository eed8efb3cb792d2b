/*
 * Abstracts a dialog that picks a tracing file and an origin point; ShowDialog returns a nullable
 * bool.
 */
using DALSARIO.Geometry;
using System;

namespace DALSARIO.VectorDrawUtilities.Interface
{
    public interface ILoadTracingService
    {
		bool? ShowDialog();
		PointD OriginPoint { get; set; }
		String InitialDirectory { get; set; }

		String Title { get; set; }

		String FilePath { get; set; }
	}
}
