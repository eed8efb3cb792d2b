/*
 * Holds the mesh types. Element is a list of node indices, and ElementCoordinate2D and
 * ElementCoordinate3D pair a list of Elements with a coordinate list those indices point into.
 * Queries rebuild geometry by mapping each element's node indices through Coordinates. The
 * triangle helpers read only the first three nodes, while PolygonList, SurfaceList, Area2D and
 * Area3D read every node. ElementCoordinate3D also merges meshes, filters elements by containment,
 * and builds meshes from planes, either sharing equal points or keeping every corner separate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Utilities.DataStructures;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.CGAPINet
{
    /// <summary>
    /// Equality and hashing both delegate to extension helpers over the node indices. The two must
    /// stay consistent with each other for Element to work as a dictionary or set key.
    /// </summary>
    public class Element : IEnumerable<int>
    {
        public List<int> NodeList { get; private set; }

        public int this[int index] => NodeList[index];
        
        public IEnumerator<int> GetEnumerator()
        {
            return NodeList.GetEnumerator();
        }

        public override bool Equals(object obj)
        {
            Element element = (Element)obj;
            return this.AllItemSameWith(element.NodeList);
        }

        public override int GetHashCode()
        {
            return this.GetHashCodeOrderImportant();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Element(params int[] nodeList) : this(nodeList.ToList())
        {
        }
        /// <summary>
        /// The params overload copies into a new list, but this overload stores the caller's list
        /// itself, so later edits to that list change the element.
        /// </summary>
        public Element(List<int> nodeList)
        {
            NodeList = nodeList;
        }
    }

    public class ElementCoordinate2D
    {
        /// <summary>
        /// Emits C# source that rebuilds this mesh, with one "new Element(a,b,c)" entry per element
        /// and each coordinate written by PointD.ToTestCase. An element with nodes 0,1,2 becomes
        /// new Element(0,1,2). Joining an Element directly works because it enumerates its node
        /// indices.
        /// </summary>
        public string ToTestCase()
        {
            var elementStr = string.Join(",\n", Elements.Select(e => "new Element(" + string.Join(",", e) + ")"));
            var coorStr = string.Join(",\n", Coordinates.Select(e => e.ToTestCase()));
            return @"new ElementCoordinate2D {
                    Elements = new List<Element> 
                    {
                        " + elementStr + @"
                    },
                    Coordinates = new List<PointD> 
                    {
                        " + coorStr + @"
                    },
                }";
        }

        public List<Element> Elements { get; set; }
        public List<PointD> Coordinates { get; set; }

        /// <summary>
        /// Uses only the element's first three nodes; any extra nodes are ignored.
        /// </summary>
        public TriangleD FindTriangle(int index)
        {
            var node1 = Elements[index][0];
            var node2 = Elements[index][1];
            var node3 = Elements[index][2];
            return new TriangleD(Coordinates[node1], Coordinates[node2], Coordinates[node3]);
        }

        /// <summary>
        /// Like FindTriangle, reads only the first three nodes.
        /// </summary>
        public double ElementArea(int index)
        {
            var node1 = Elements[index][0];
            var node2 = Elements[index][1];
            var node3 = Elements[index][2];
            var poly = new PolygonD(new PointD[]{Coordinates[node1], Coordinates[node2], Coordinates[node3]});
            return poly.Area;
        }

        public List<TriangleD> TriangleList()
        {
            List<TriangleD> temp = new List<TriangleD>();

            for (int i = 0; i < Elements.Count; i++)
            {
                PointD pt1 = Coordinates[Elements[i][0]];
                PointD pt2 = Coordinates[Elements[i][1]];
                PointD pt3 = Coordinates[Elements[i][2]];
                temp.Add(new TriangleD(pt1, pt2, pt3));
            }

            return temp;
        }

        /// <summary>
        /// Unlike TriangleList, keeps every node of each element, so quads or larger elements come
        /// out whole.
        /// </summary>
        public List<PolygonD> PolygonList()
        {
            List<PolygonD> temp = new List<PolygonD>();

            for (int i = 0; i < Elements.Count; i++)
            {
                var nodeVertex = Elements[i].NodeList.Select(nodeIndex => Coordinates[nodeIndex]).ToList();
                temp.Add(new PolygonD(nodeVertex));
            }

            return temp;
        }
    }
    public class ElementCoordinate3D : INotifyPropertyChanged
    {
        public List<Element> Elements { get; set; }

        public List<Point3D> Coordinates { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shifts every coordinate in place. Element indices are untouched, so the mesh keeps its
        /// connectivity.
        /// </summary>
        public void Move(Point3D offset)
        {
            for (int i = 0; i < Coordinates.Count; i++)
            {
                Coordinates[i] += offset;
            }
        }

        /// <summary>
        /// The result shares this mesh's Elements list instance, so adding or removing elements
        /// through one mesh shows in the other. Its coordinates are new PointD values made by
        /// Point3D's explicit cast.
        /// </summary>
        public static explicit operator ElementCoordinate2D(ElementCoordinate3D elementCoordinate3D)
        {
            return new ElementCoordinate2D
            {
                Elements = elementCoordinate3D.Elements,
                Coordinates = elementCoordinate3D.Coordinates.Select(pt => (PointD)pt).ToList()
            };
        }

        public double Area3D()
        {
            double totalArea = 0;
            foreach (Element element in Elements)
            {
                List<Point3D> pts = element.NodeList.Select(node => Coordinates[node]).ToList();
                Polygon3D polygon3D = new Polygon3D(pts);
                totalArea += polygon3D.Area();
            }

            return totalArea;
        }

        /// <summary>
        /// Sums each element's area after casting its points to PointD, unlike Area3D, which
        /// measures each element as a Polygon3D.
        /// </summary>
        public double Area2D()
        {
            double totalArea = 0;
            foreach (Element element in Elements)
            {
                PolygonD poly = GetElementPoly(element);
                totalArea += poly.Area;
            }

            return totalArea;
        }

        public PolygonD GetElementPoly(Element element)
        {
            return GetPoly(element.NodeList);
        }

        private PolygonD GetPoly(List<int> nodeList)
        {
            return new PolygonD(nodeList.Select(node => (PointD)Coordinates[node]).ToList());
        }

        public static ElementCoordinate3D Merge(params ElementCoordinate3D[] elementCoordinate)
        {
            return Merge(elementCoordinate?.ToList());
        }

        /// <summary>
        /// Deduplicates points across all meshes with equalityComparer, giving each new point the
        /// next free index in first-seen order. It then remaps every element's first three corners
        /// to those shared indices. Meshes with a null or empty element list contribute no points.
        /// For example, mesh A with points P,Q,R and element (0,1,2) plus mesh B with Q,R,S and
        /// (0,1,2) give points P,Q,R,S and elements (0,1,2),(1,2,3).
        /// </summary>
        public static ElementCoordinate3D Merge(List<ElementCoordinate3D> elementCoordinate3Ds, IEqualityComparer<Point3D> equalityComparer)
        {
            if (!elementCoordinate3Ds.Any())
            {
                // An empty input yields a mesh whose Elements and Coordinates are both null.
                return new ElementCoordinate3D();
            }

            int count = 0;
            var biDictionary = new BiDictionary<int, Point3D>(EqualityComparer<int>.Default, equalityComparer);

            List<Element> elements = new List<Element>();
            foreach (ElementCoordinate3D elem3D in elementCoordinate3Ds)
            {
                if (elem3D.Elements == null || elem3D.Elements.Count == 0)
                {
                    continue;
                }
                // Every coordinate of a non-empty mesh is added, including points that no element
                // references.
                foreach (var pt in elem3D.Coordinates)
                {
                    if (!biDictionary.TryGetBySecond(pt))
                    {
                        biDictionary.Add(count++, pt);
                    }
                }

                foreach (Element element in elem3D.Elements)
                {
                    Point3D p1 = elem3D.Coordinates[element[0]];
                    Point3D p2 = elem3D.Coordinates[element[1]];
                    Point3D p3 = elem3D.Coordinates[element[2]];

                    elements.Add(new Element(
                        biDictionary.GetBySecond(p1),
                        biDictionary.GetBySecond(p2),
                        biDictionary.GetBySecond(p3)));
                }
            }

            // Indices run from 0 to Count-1 without gaps, so the array is filled by looking up
            // each index directly.
            var pts = new Point3D[biDictionary.Count];
            for (var a = 0; a < pts.Length; a++)
            {
                pts[a] = biDictionary.GetByFirst(a);
            }

            return new ElementCoordinate3D { Coordinates = pts.ToList(), Elements = elements };
        }


        public static ElementCoordinate3D Merge(List<ElementCoordinate3D> elementCoordinates)
        {
            return Merge(elementCoordinates, EqualityComparer<Point3D>.Default);
        }

        /// <summary>
        /// Keeps an element when the centroid of its 2D-cast polygon lies inside any given polygon.
        /// The result shares this mesh's Coordinates list unchanged, so node indices stay valid but
        /// unreferenced points remain. The polygon sequence is enumerated again for every element.
        /// </summary>
        public ElementCoordinate3D GetIncludedElements(IEnumerable<PolygonD> polygonD)
        {
            List<Element> elements = Elements.Select(element =>
                new
                {
                    element,
                    centroid = GetPoly(element.NodeList).Centroid
                }).Where(a => polygonD.Any(poly => poly.Contains(a.centroid))).Select(a => a.element).ToList();

            return new ElementCoordinate3D { Coordinates = Coordinates, Elements = elements };
        }

        public List<Polygon3D> SurfaceList()
        {
            List<Polygon3D> temp = new List<Polygon3D>();
            // Returns an empty list rather than throwing when either list is unset.
            if (Elements == null || Coordinates == null)
            {
                return temp;
            }
            for (int i = 0; i < Elements.Count; i++)
            {
                var nodeVertex = Elements[i].NodeList.Select(nodeIndex => Coordinates[nodeIndex]).ToList();
                temp.Add(new Polygon3D(nodeVertex));
            }

            return temp;
        }

        public Plane3D GetTriangle(int elementIndex)
        {
            int node1 = Elements[elementIndex][0];
            int node2 = Elements[elementIndex][1];
            int node3 = Elements[elementIndex][2];
            return new Plane3D(Coordinates[node1], Coordinates[node2], Coordinates[node3]);
        }

        public List<Plane3D> TriangleList()
        {
            List<Plane3D> temp = new List<Plane3D>();

            for (int i = 0; i < Elements.Count; i++)
            {
                int node1 = Elements[i][0];
                int node2 = Elements[i][1];
                int node3 = Elements[i][2];
                temp.Add(new Plane3D(Coordinates[node1], Coordinates[node2], Coordinates[node3]));
            }

            return temp;
        }

        /// <summary>
        /// Only the first three vertices of each Polygon3D become a triangle.
        /// </summary>
        public static ElementCoordinate3D ConvertToElemCoord(List<Polygon3D> triangles)
        {
            return ConvertToElemCoord(triangles.Select(tri => new Plane3D(tri[0], tri[1], tri[2])).ToList());
        }

        public static ElementCoordinate3D ConvertToElemCoord(params Plane3D[] triangles)
        {
            return ConvertToElemCoord(triangles.ToList());
        }

        /// <summary>
        /// Builds a mesh with no shared nodes. Every plane's points are appended and numbered in
        /// sequence, so two triangles give six coordinates and elements (0,1,2) and (3,4,5).
        /// </summary>
        public static ElementCoordinate3D ConvertToElemCoord2(List<Plane3D> plane3Ds)
        {
            List<Point3D> coordinates = new List<Point3D>();
            List<Element> elements = new List<Element>(plane3Ds.Count);
            for (int i = 0; i < plane3Ds.Count; i++)
            {
                var startIndex = coordinates.Count;
                coordinates.AddRange(plane3Ds[i].PointList);
                
                List<int> newNodes = new List<int>();
                for (int a = 0; a < plane3Ds[i].PointList.Count; a++)
                {
                    newNodes.Add(startIndex + a);
                }
                elements.Add(new Element(newNodes));
            }

            return new ElementCoordinate3D { Coordinates = coordinates, Elements = elements };
        }

        /// <summary>
        /// Shares nodes between planes. A point already seen under Point3D's default equality
        /// reuses its index; otherwise it is appended as the next coordinate. Triangles (A,B,C) and
        /// (C,B,D) give coordinates A,B,C,D and elements (0,1,2) and (2,1,3).
        /// </summary>
        public static ElementCoordinate3D ConvertToElemCoord(List<Plane3D> plane3Ds)
        {
            List<Point3D> coordinates = new List<Point3D>();
            Dictionary<Point3D, int> dictionary = new Dictionary<Point3D, int>();
            List<Element> elements = new List<Element>(plane3Ds.Count);
            for (int i = 0; i < plane3Ds.Count; i++)
            {
                var elementNodeList = new List<int>(3);
                for (int a = 0; a < plane3Ds[i].PointList.Count; a++)
                {
                    var pt = plane3Ds[i].PointList[a];
                    if (dictionary.TryGetValue(pt, out var nodeIndex))
                    {
                        elementNodeList.Add(nodeIndex);
                    }
                    else
                    {
                        coordinates.Add(plane3Ds[i].PointList[a]);
                        var newNodeIndex = coordinates.Count - 1;
                        elementNodeList.Add(newNodeIndex);
                        dictionary.Add(pt, newNodeIndex);
                    }
                }
                elements.Add(new Element(elementNodeList));
            }

            return new ElementCoordinate3D { Coordinates = coordinates, Elements = elements };
        }
    }

    public enum AlphaShapeMode
    {
        GENERAL, REGULARIZED
    }

    /// <summary>
    /// Pairs a count with a raw native pointer; the memory it points to is not tracked by the
    /// garbage collector.
    /// </summary>
    public struct AlphaShapeCg
    {
        public int num_faces;
        public System.IntPtr AlphaShape;
    }

    public enum AlphaShapeClassificationType
    {
        EXTERIOR,SINGULAR,REGULAR,INTERIOR
    }

    public struct AlphaShapeClassificationTypeCgList
    {
        public int num_faces;
        public System.IntPtr classType;
    }
}
