using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DigitalRune.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
	/// <summary>
	/// We eventually have a lot of geometric objects, making identification problems not easy.
	/// To meet this challenge, I couldve devised the ray structure in each cell differently. 
	/// So, I need to pair up a geometry object and the shape object.
	/// There is no need making this inhertly mutable, because every shape is geometry object, and is a shape observre for pointer direction.
	/// However; this is justified if you consider who you are with sense of ownership on your parents. it is a family structure.
	/// 
	/// </summary>
	internal class RayShapeWithGeomIndex<T>
		where T : RayShapeEnhance
	{
		/// <summary>
		/// Object used for collision queries; its shape is RayShapeObject.
		/// </summary>
		public IGeometricObject GeometricalObject { get; private set; }

		public T RayShapeObject { get; private set; }

		/// <summary>
		/// Per-ray pointer direction; stepping it moves this ray to the next layer.
		/// </summary>
		public PointersDirection PtrDirection { get; private set; }
		public RayShapeWithGeomIndex(IGeometricObject geometricObjectWithIndex, T rayShapeObject, PointersDirection ptrDirection)
		{
			this.PtrDirection = ptrDirection;
			this.GeometricalObject = geometricObjectWithIndex;
			this.RayShapeObject = rayShapeObject;
		}
	}
}
