/*
 * Builds a native alpha-shape handle from 2D points, keeps the triangle mesh it yields, and then
 * filters that mesh by alpha value or by level index. The constructor converts the points to
 * native lists and lets AlphaShapes_Init fill the handle, the face list and the alpha list. It
 * then turns the faces into a mesh with TriangleToMeshConverter2D and frees the native lists. Both
 * compute methods get one classification per mesh element from the handle and keep the interior
 * triangles, and Dispose releases the handle after the last compute call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.CGAPINet.AdvancedGeometry;

namespace DALSARIO.CGAPINet {

    public class AlphaShapeManager2D : IDisposable {

        /// <summary>
        /// Candidate alpha values from the native init call; this stays null when fewer than three
        /// points are given.
        /// </summary>
        public List<double> AlphaLevels { get; private set; }

        /// <summary>
        /// Set to -1 for fewer than three points, which both compute methods read as a request to
        /// return an empty mesh.
        /// </summary>
        public double OptimalAlpha { get; private set; }

        /// <summary>
        /// Element i of this mesh is paired with classification i from the handle, so the element
        /// order must not change.
        /// </summary>
        private ElementCoordinate2D Mesh { get; set; }

        private AlphaShapeCg _alphaShapeHandler;
        
        public AlphaShapeManager2D(List<PointD> surveyorPoints, AlphaShapeMode mode) {
            
            // With two or fewer points the native layer is never called and the handle keeps its
            // default value.
            if (surveyorPoints.Count <= 2) {
                this.OptimalAlpha = -1;
                this.Mesh = new ElementCoordinate2D() {
                    Coordinates = new List<PointD>(),
                    Elements = new List<Element>(),
                };
                return;
            }

            PointCgList surveyorPointsCg = CGAPIInteropWrapper.PointDConvertor(surveyorPoints);
            FaceCgList faceList = new FaceCgList();
            DoubleCgList optimalAlphaLevels = new DoubleCgList();
            _alphaShapeHandler = default(AlphaShapeCg);

            OptimalAlpha = CGAPIInterop.AlphaShapes_Init(
                ref surveyorPointsCg,
                mode,
                ref _alphaShapeHandler,
                ref faceList,
                ref optimalAlphaLevels);

            this.AlphaLevels = CGAPIInteropWrapper.DoubleCgConvertor(optimalAlphaLevels);

            TriangleToMeshConverter2D converter = new TriangleToMeshConverter2D(
                Epsilon.WithValue(0, () => CGAPIInteropWrapper.PolygonListConvertor(faceList))
            );
            converter.Convert();

            this.Mesh = converter.ElementCoord;
         
            // The native lists are freed only after the conversions above have copied their
            // contents into managed objects.
            CGAPIInteropWrapper.Free(surveyorPointsCg);
            CGAPIInteropWrapper.NativeFree(ref optimalAlphaLevels);
            CGAPIInteropWrapper.NativeFree(ref faceList);
            
        }

        public ElementCoordinate2D ComputeAlphaLevel(double alphaLevel) {

            if (OptimalAlpha < 0) {
                return new ElementCoordinate2D() {
                    Coordinates = new List<PointD>(),
                    Elements = new List<Element>(),
                };
            }

            var classificationList = CGAPIInteropWrapper.AlphaShapeConvertor(
                CGAPIInterop.AlphaShapes_ComputeAlpha(ref _alphaShapeHandler, alphaLevel)
            );

            // Coordinates is the same list object as Mesh.Coordinates, so editing one result's
            // coordinates changes every later result.
            ElementCoordinate2D result = new ElementCoordinate2D() {
                Elements = new List<Element>(),
                Coordinates = this.Mesh.Coordinates
            };

            // The native list must not be longer than Mesh.Elements; for example, 5
            // classifications where only elements 0 and 3 are INTERIOR triangles give a mesh of
            // those two.
            for(int i = 0; i < classificationList.Count; i++) {
                var element = Mesh.Elements[i];
                if (classificationList[i] == AlphaShapeClassificationType.INTERIOR && element.NodeList.Count == 3) {
                    result.Elements.Add(element);
                }
            }

            return result;
        }

        /// <summary>
        /// Same filtering as ComputeAlphaLevel, but the alpha is chosen by an integer index passed
        /// to AlphaShapes_ComputeAlpha2.
        /// </summary>
        public ElementCoordinate2D ComputeAlphaLevel2(int alphaIndex) {

            if (OptimalAlpha < 0) {
                return new ElementCoordinate2D() {
                    Coordinates = new List<PointD>(),
                    Elements = new List<Element>(),
                };
            }

            var classificationList = CGAPIInteropWrapper.AlphaShapeConvertor(
                CGAPIInterop.AlphaShapes_ComputeAlpha2(ref _alphaShapeHandler, alphaIndex)
            );

            ElementCoordinate2D result = new ElementCoordinate2D() {
                Elements = new List<Element>(),
                Coordinates = this.Mesh.Coordinates
            };

            for (int i = 0; i < classificationList.Count; i++) {
                var element = Mesh.Elements[i];
                if (classificationList[i] == AlphaShapeClassificationType.INTERIOR && element.NodeList.Count == 3) {
                    result.Elements.Add(element);
                }
            }

            return result;
        }

        public void Dispose() {
            CGAPIInterop.AlphaShapes_Dispose(ref _alphaShapeHandler);
        }
    }

}
