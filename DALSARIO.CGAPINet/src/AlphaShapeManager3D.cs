/*
 * Lifts the 2D alpha-shape filtering into 3D by clustering the points and projecting them to
 * PointD for an AlphaShapeManager2D. The vertices of each kept triangle are then mapped back to
 * their 3D points through PointZReference. Disposing forwards to the 2D manager.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using DALSARIO.Geometry;

namespace DALSARIO.CGAPINet {

    /// <summary>
    /// Options passed unchanged to CGAPIInteropWrapper.ClusterPoints.
    /// </summary>
    public struct ClusterPointData {
        public readonly bool UseAllSurveyorPoints;
        public readonly double GridSize;
        
        public ClusterPointData(bool useAllSurveyorPoints, double gridSize) {
            this.UseAllSurveyorPoints = useAllSurveyorPoints;
            this.GridSize = gridSize;
        }
    }

    public class AlphaShapeManager3D : IDisposable {

        public AlphaShapeManager2D AlphaManager2D;

        public double OptimalAlpha {
            get {
                return AlphaManager2D.OptimalAlpha;
            }
        }
        
        public Dictionary<PointD, Point3D> PointZReference { get; }


        public AlphaShapeManager3D(List<Point3D> surveyerPoints, ClusterPointData clusterPointData) : this(surveyerPoints, AlphaShapeMode.REGULARIZED, clusterPointData) {
            
        }
        
        public AlphaShapeManager3D(List<Point3D> surveyerPoints, AlphaShapeMode mode, ClusterPointData clusterPointData) {

            var clusterPoints = CGAPIInteropWrapper.ClusterPoints(surveyerPoints, clusterPointData);
            this.AlphaManager2D = new AlphaShapeManager2D(clusterPoints.Select(pt => (PointD) pt).ToList(), mode); ;
            // The returned mesh is discarded; with fewer than three clustered points it would be
            // empty because OptimalAlpha is -1.
            this.AlphaManager2D.ComputeAlphaLevel(this.AlphaManager2D.OptimalAlpha);
            
            // Keys are compared with PointDEqualityTruncateComparer(6), and when clustered points
            // share a key the last one assigned is kept.
            this.PointZReference = new Dictionary<PointD, Point3D>(new PointDEqualityTruncateComparer(6));
            foreach(var vec in clusterPoints) {
                this.PointZReference[(PointD) vec] = vec;
            }
        }

        public ElementCoordinate3D ComputeAlphaLevel(double alphaLevel) {
            var mesh = AlphaManager2D.ComputeAlphaLevel(alphaLevel);
            // Every mesh coordinate must match a key under that comparer, or the lookup throws
            // KeyNotFoundException; Elements is the same list as in the 2D result.
            return new ElementCoordinate3D() {
                Coordinates = mesh.Coordinates.Select(pt => PointZReference[pt]).ToList(),
                Elements = mesh.Elements
            };

        }

        public ElementCoordinate3D ComputeAlphaLevel2(int alphaIndex) {
            var mesh = AlphaManager2D.ComputeAlphaLevel2(alphaIndex);
            return new ElementCoordinate3D() {
                Coordinates = mesh.Coordinates.Select(pt => PointZReference[pt]).ToList(),
                Elements = mesh.Elements
            };
        }

        public void Dispose() {
            this.AlphaManager2D.Dispose();
        }

    }

}
