using System.Collections.Generic;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
	/// <summary>
	/// There will be cases when you want to associate what triangle mesh it represented in a floating manner
	/// error-prone way. Becuase it is gemetric object. there is tranlation tehcnique avaialble without
	/// regenerating the object. This might cause the problem when you lookup the information it represent.
	/// To make thigns more clear and less error-prone, we make this type of the class which contain the type
	/// of the object. It is supposed to use with IntersectDetailed() function which return IntesectionDetailed.Object
	/// to find more relevant informationo. There should be a data structure to look up the information.
	/// </summary>
	public class GeometricObjectWithIndex : DigitalRune.Geometry.GeometricObject
	{
		/// <summary>
		/// This is not supposed to be the index which lives in line in the list of lines. However; it is logical
		/// to introduce line based index. In that sense, 
		/// u can compute using TriangleMeshType and numbers of points in the line. to lookup this index.
		/// </summary>
		public int OriginalIndex { get; }

		/// <summary>
		/// Indices of the lines this object joins, such as a previous or next line for edge rays.
		/// </summary>
		public List<int>									ConnectingIndexes { get; }

		public TriangleMeshType								MeshType { get; }

		/// <summary>
		/// Stores the mesh type and index beside the shape so an intersection result can be traced
		/// back without relying on the pose.
		/// </summary>
		public GeometricObjectWithIndex(
			Shape shape, TriangleMeshType meshType, int originalIndex, List<int> connectingIndexes) 
			: base(shape)
		{
			MeshType = meshType;
			OriginalIndex = originalIndex;
			ConnectingIndexes = connectingIndexes;
		}
	}

	/// <summary>
	/// Geometric object that can point at a partner object through Twin; the two line index
	/// properties are set separately.
	/// </summary>
	internal class GeometricObjectTwins : GeometricObject
	{
		public int LineIndex1 { get; set; }
		public int LineIndex2 { get; set; }
		public  GeometricObjectTwins Twin { get; set; }
		public GeometricObjectTwins(Shape shape) :
		 this(shape, null)
		{
		}

		public GeometricObjectTwins(Shape shape, GeometricObjectTwins indexTag)
		: base(shape)
		{
			Twin = indexTag;
		}

		public GeometricObjectTwins(Shape shape, Pose pose) :this(shape, pose, null)
		{
		}

		public GeometricObjectTwins(Shape shape, Pose pose, GeometricObjectTwins indexTag) : base(shape, pose)
		{
			Twin = indexTag;
		}
	}


	/// <summary>
	/// Geometric object carrying an arbitrary tag of type T for lookup after a collision query.
	/// </summary>
	internal class GeometricObjectWithTag<T> : GeometricObject
	{
		/// <summary>
		/// A index of the orignla uniue line in a list of polyD lines
		/// </summary>
		public T IndexTag { get; set; }

		public GeometricObjectWithTag(Shape shape, T indexTag) : base(shape)
		{
			IndexTag = indexTag;
		}

		public GeometricObjectWithTag(Shape shape, Pose pose, T indexTag) : 
			base(shape, pose)
		{
			IndexTag = indexTag;
		}

		/// <summary>
		/// Copies shape, scale and pose from an existing object and only attaches the tag.
		/// </summary>
		public GeometricObjectWithTag(GeometricObject geometricObject, T indexTag) : 
			base(geometricObject.Shape, geometricObject.Scale, geometricObject.Pose)
		{
			this.IndexTag = indexTag;
		}
	}
}
