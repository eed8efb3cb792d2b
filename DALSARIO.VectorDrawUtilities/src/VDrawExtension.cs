/*
 * Extension methods for VectorDraw documents, entity collections, layers, polylines, XProperties
 * and colors. XProperty queries use yield, so they run lazily as the caller enumerates, while
 * layer-based gathering filters each layer's reference objects. Both public Select overloads that
 * take a vdFilterObject route through ObtainEntities. It turns off undo recording, saves the layer
 * flags and then switches every layer on, thawed and unlocked. It then runs a box selection,
 * clones the entities that pass the filter, and restores the flags and undo. The color and
 * linetype setters return the figure so calls can chain, and SetPenColor() with no color plus
 * EndSetPenColor bracket a chain of vdColor calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Interface;

using VectorDraw.Geometry;
using VectorDraw.Professional.CommandLines;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdActions;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;


namespace DALSARIO.VectorDrawUtilities;
public static class VDrawExtension
{
    /// <summary>
    /// Runs the deletion on the thread that owns ActionControl when called from another thread;
    /// Invoke blocks until it finishes, and with no ActionControl the work runs on the calling
    /// thread.
    /// </summary>
    public static void DeleteLayouts(this vdDocument doc)
    {
        if (doc.ActionControl is not null && doc.ActionControl.InvokeRequired)
        {
            doc.ActionControl.Invoke(new MethodInvoker(() =>
            {
                DeleteLayoutsPrivate(doc);
                return;
            }));
            return;
        }
        DeleteLayoutsPrivate(doc);
    }
    private static void DeleteLayoutsPrivate(vdDocument doc)
    {
        // Switching to Model first keeps the active layout from being one of those about to be
        // marked deleted.
        doc.ActiveLayOut = doc.Model;
        foreach (vdLayout layout in doc.LayOuts)
        {
            foreach (vdFigure item in layout.Entities)
            {
                item.Deleted = true;
            }
            // Appending a fresh GUID leaves the deleted layout with a name distinct from its old
            // one, for example "Layout1" followed by the 36 GUID characters.
            layout.Name += Guid.NewGuid();
            layout.Deleted = true;
            layout.Update();
        }
    }
    /// <summary>
    /// Searches only model-space entities; figures in paper layouts or block definitions aren't
    /// visited.
    /// </summary>
    public static IEnumerable<vdFigure> FindEntities(this vdDocument doc, string xPropKey)
    {
        foreach (var ent in doc.Model.Entities.FindEntities(xPropKey))
            yield return ent;
    }
    public static IEnumerable<vdFigure> FindEntities(this vdEntities entities, string xPropKey)
    {
        foreach (var ent in entities)
            if (ent.XProperties.FindName(xPropKey) is not null) yield return ent;
    }
    /// <summary>
    /// Returns the index of the first match, or Count when nothing matches: with three entities and
    /// no match the result is 3, one past the last valid index, so callers test against Count
    /// rather than -1.
    /// </summary>
    public static int FirstOrDefaultIndex(this vdEntities entities, Func<vdFigure, bool> matchingCondition)
    {
        for (int i = 0; i < entities.Count; i++)
        {
            var ent = entities[i];
            if (matchingCondition.Invoke(ent)) return i;
        }
        return entities.Count;
    }

    /// <summary>
    /// Uses object.Equals on boxed values, so types must match as well as values: a property
    /// holding int 1 doesn't match a value of double 1.0.
    /// </summary>
    public static IEnumerable<vdFigure> FindEntities(this vdEntities entities, string xPropKey, object value)
    {
        foreach (var ent in entities.FindEntities(xPropKey))
        {
            if (Equals(ent.XProperties.FindName(xPropKey).PropValue, value))
                yield return ent;
        }
    }
    /// <summary> reverse: scale -> rotatation </summary>
    public static void TransformBy(this vdEntities entities, double scale, double rotationDegree)
        => TransformBy(entities, scale, scale, scale, rotationDegree);
    /// <summary>
    /// A new matrix is built for each figure from the scale and the Z rotation converted to
    /// radians, acting about the origin; scale 2 with 90 degrees moves a point at (1,0) to (0,2).
    /// </summary>
    public static void TransformBy(this vdEntities entities, double scaleX, double scaleY, double scaleZ, double rotationDegree)
    {
        foreach (vdFigure vdFigure in entities)
        {
            Matrix matrix = new();
            matrix.ScaleMatrix(scaleX, scaleY, scaleZ);
            matrix.RotateZMatrix(DALSARIO.Geometry.XMath.Deg2Rad(rotationDegree));
            vdFigure.Transformby(matrix);
        }
    }
    public static void TransformBy(this vdEntities entities, Point3D scale, double rotationDegree)
        => TransformBy(entities, scale.X, scale.Y, scale.Z, rotationDegree);

    public static IEnumerable<vdBlock> FindBlocks(this vdDocument doc, string xPropKey)
    {
        foreach (var blk in doc.Blocks)
            if (blk.XProperties.FindName(xPropKey) is not null) yield return blk;
    }
    /// <summary>
    /// True only when the named property exists and its value equals xPropVal by object.Equals; a
    /// missing property gives false.
    /// </summary>
    public static bool IsMatchXProperties(this vdPrimary vdPrimary, string xPropKey, object xPropVal)
    {
        var xprop = vdPrimary.XProperties.FindName(xPropKey);
        return xprop is not null && Equals(xprop.PropValue, xPropVal);
    }
    /// <summary>
    /// Returns the first block in collection order that matches, or null when none does.
    /// </summary>
    public static vdBlock? FirstOrDefaultXProperties(this vdBlocks vdBlocks, string xPropKey, object xPropVal)
    {
        foreach (var block in vdBlocks)
            if (IsMatchXProperties(block, xPropKey, xPropVal)) return block;
        return null;
    }
    public static vdLayer? FirstOrDefaultXProperties(this vdLayers layers, string xPropKey, object xPropVal)
    {
        foreach (var layer in layers)
            if (IsMatchXProperties(layer, xPropKey, xPropVal)) return layer;
        return null;
    }
    /// <summary>
    /// Takes the model extents in view coordinates and box-selects from the active layout's
    /// entities, without touching layer flags or undo state.
    /// </summary>
    private static List<vdFigure> SelectEnhance(vdDocument Doc, vdFilterObject filteredObject)
    {
        var bx = Doc.Model.GetExtents();
        bx.TransformBy(Doc.Model.World2ViewMatrix);
        var selectedEnts = SelectedObjectArray.GetTransformedSelectedObjects
            (Doc.ActiveLayOut.LayoutOrViewPortEntities(), bx, Doc.ActiveLayOut.ActiveRender, Doc.GetActiveSections(), false, false);

        List<vdFigure> returnList = [];
        foreach (SelectedObject ent in selectedEnts)
        {
            if (filteredObject.Types.Contains(ent.SelectedEntity.Entity.GetType().Name, true)
                && filteredObject.Layers.Contains(ent.SelectedEntity.Entity.Layer.Name, true))
                returnList.Add(ent.SelectedEntity.Entity);
        }
        return returnList;
    }
    /// <summary>
    /// Packs the layer flags into a 3-by-Count array: row 0 is On, row 1 Frozen, row 2 Lock, with
    /// one column per layer index, so five layers give bool[3,5].
    /// </summary>
    static bool[,] GetLayerState(vdLayers layers)
    {
        var c = layers.Count;
        var arr = new bool[3, c];
        for (int i = 0; i < c; i++)
        {
            arr[0, i] = layers[i].On;
            arr[1, i] = layers[i].Frozen;
            arr[2, i] = layers[i].Lock;
        }
        return arr;
    }
    /// <summary>
    /// Writes the flags back by index, so the layer collection must keep the same order and count
    /// between GetLayerState and this call, or flags land on the wrong layers.
    /// </summary>
    static void SetLayerState(vdLayers layers, bool[,] arr)
    {
        for (int i = 0; i < arr.GetLength(1); i++)
        {
            layers[i].On = arr[0, i];
            layers[i].Frozen = arr[1, i];
            layers[i].Lock = arr[2, i];
        }
    }
    /// <summary>
    /// Selects through a vdSelection filtered by filterObject, then adds the leaf figures got by
    /// exploding inserts on the filter's layers.
    /// </summary>
    static IEnumerable<vdFigure> SelectOld_2(vdDocument doc, vdFilterObject filterObject)
    {
        vdSelection selection = new();
        selection.SetUnRegisterDocument(doc);

        selection.FilterSelect(filterObject);
        selection.AddRange(new vdEntities(GetBlockContents(doc.Model.Entities, [.. filterObject.Layers.ToStringArray()]).ToArray()), default(vdSelection.AddItemCheck));

        foreach (var item in selection)
            yield return item;
    }
    /// <summary>
    /// Explodes each insert on a listed layer and recurses into the exploded figures, so nested
    /// inserts are expanded only when they too sit on a listed layer. Leaf figures are yielded only
    /// if their own layer is listed, nested results before direct ones.
    /// </summary>
    static IEnumerable<vdFigure> GetBlockContents(vdEntities entities, HashSet<string> layers)
    {
        foreach (var ins in entities.OfType<vdInsert>().Where(i => layers.Contains(i.Layer.Name)))
        {
            vdEntities figures = ins.Explode();

            foreach (var e in GetBlockContents(figures, layers))
                yield return e;
            foreach (var e in figures.Cast<vdFigure>().Where(f => f is not vdInsert))
                if (layers.Contains(e.Layer.Name))
                    yield return e;
        }
    }

    /// <summary>
    /// Wraps the block in a temporary insert on a newly created layer so it goes through the same
    /// selection path as model entities; the selection box is the insert's bounding box taken into
    /// view coordinates.
    /// </summary>
    public static List<vdFigure> Select(this vdDocument Doc, vdBlock block, vdFilterObject filteredObject)
    {
        var layer = new vdLayer(Doc, "my_temp_layer_with_unique_temp_name_xyz123_that_does_not_exist_in_the_file");
        vdInsert ins = new(Doc, block, new(), 0, 1, 1, 1)
        {
            Layer = layer
        }; 
        ins.Update();
        vdEntities entities = new();
        entities.AddItem(ins);
        return ObtainEntities(Doc, filteredObject, entities, () =>
        {
            var bx = ins.BoundingBox;
            bx.TransformBy(Doc.Model.World2ViewMatrix);
            return bx;
        });
    }
    static List<vdFigure> SelectOld(vdDocument doc, vdFilterObject filteredObject)
    {
        List<vdFigure> returnList = [];
        foreach (string item in filteredObject.Layers)
        {
            var layer = doc.Layers.FindName(item);
            returnList.AddRange(layer.GetAllEntities(filteredObject.Types));
        }
        return returnList;
    }
    public static List<vdFigure> Select(this vdDocument doc, vdFilterObject filteredObject)
    {
        var ents = doc.Model.Entities;
        return ObtainEntities(doc, filteredObject, ents, () =>
        {
            var bx =  ents.GetBoundingBox(true, true);
            bx.TransformBy(doc.Model.World2ViewMatrix);
            return bx;
        });
    }
    /// <summary>
    /// bxFunc is invoked only after every layer is on, thawed and unlocked, and the caller's layer
    /// flags and undo state are restored before returning.
    /// </summary>
    private static List<vdFigure> ObtainEntities(vdDocument doc, vdFilterObject filteredObject, vdEntities entities, Func<Box> bxFunc)
    {
        List<vdFigure> returnList = [];

        // Disabling undo keeps the temporary layer flag changes out of the undo history; PopEnable
        // at the end pairs with this push.
        doc.UndoHistory.PushEnable(false);
        var layerState = GetLayerState(doc.Layers);

        foreach (var layer in doc.Layers)
        {
            layer.Frozen = false;
            layer.On = true;
            layer.Lock = false;
        }

        var bx = bxFunc.Invoke();

        var selectedEnts = SelectedObjectArray
            .GetTransformedSelectedObjects(entities, bx, doc.ActiveLayOut.ActiveRender, doc.GetActiveSections(), true, false);

        foreach (SelectedObject ent in selectedEnts)
        {
            // Keeps entities that have a layer, whose type name and layer name are in the filter,
            // and whose owner's type name isn't vdCurves.
            if (ent.SelectedEntity.Entity.Layer is not null
                && filteredObject.Types.Contains(ent.SelectedEntity.Entity.GetType().Name, true)
                && filteredObject.Layers.Contains(ent.SelectedEntity.Entity.Layer.Name, true)
                && ent.SelectedEntity.Entity.Owner._TypeName != "vdCurves")
            {
                // The selected entity is cloned so the two transforms below alter only the copy:
                // its own ECS matrix is undone first, then the selection's ObjectToWorldMatrix is
                // applied.
                var clonedEnt = ent.SelectedEntity.Entity.Clone(doc) as vdFigure;

                clonedEnt.Transformby(ent.SelectedEntity.Entity.ECSMatrix.GetInvertion());
                clonedEnt.Transformby(ent.SelectedEntity.ObjectToWorldMatrix);

                returnList.Add(clonedEnt);
            }
        }

        SetLayerState(doc.Layers, layerState);
        doc.UndoHistory.PopEnable();
        return returnList;
    }
    /// <summary>
    /// Collects, per named layer, every figure referencing it whose runtime type exactly equals one
    /// in filterTypes; a layer named twice yields its figures twice.
    /// </summary>
    public static List<vdFigure> Select(this vdDocument doc, List<string> layerNames, List<Type> filterTypes)
    {
        List<vdFigure> returnList = [];
        foreach (var item in layerNames)
        {
            var layer = doc.Layers.FindName(item);
            returnList.AddRange(layer.GetAllEntities(filterTypes));
        }
        return returnList;
    }
    /// <summary>
    /// Exact type comparison: subclasses of a listed type don't match, unlike the is test in the
    /// generic GetAllEntities.
    /// </summary>
    private static bool IsTypeOf(vdFigure fig, List<Type> types)
    {
        foreach (var type in types)
            if (fig.GetType() == type)
                return true;
        return false;
    }
    /// <summary>
    /// Reads a non-public instance property named PolyHatchOwner by reflection; false when the type
    /// has no such property, true when its value is non-null.
    /// </summary>
    private static bool HasPolyHatchOwner(vdFigure fig)
    {
        var prop = fig.GetType().GetProperty("PolyHatchOwner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        if (prop == null)
        {
            return false;
        }
        var v = prop.GetGetMethod(true).Invoke(fig, null);
        return v != null;
    }
    public static IEnumerable<vdFigure> OfLayer(this vdEntities entities, vdLayer layer)
        => entities.Where(fig => fig.Layer == layer);
    public static IEnumerable<vdFigure> OfLayer(this vdEntities entities, string layerName)
        => entities.Where(fig => fig.Layer.Name == layerName);
    public static IEnumerable<vdFigure> Where(this vdEntities entities, Func<vdFigure, bool> whereCondition)
    {
        foreach (var fig in entities)
        {
            if (whereCondition.Invoke(fig))
                yield return fig;
        }
    }
    /// <summary>
    /// Unlike the List&lt;Type&gt; overload, this one skips figures with a PolyHatchOwner and
    /// matches by type-name string.
    /// </summary>
    private static List<vdFigure> GetAllEntities(this vdLayer layer, StringArray types)
    {
        var figs = layer.GetReferenceObjects();
        List<vdFigure> entities = [];
        foreach (var fig in figs)
        {
            if (HasPolyHatchOwner(fig))
                continue;//꺠진 polyhatch가 몇몇 그리림이 지워지지 않고 남아되어. 이 문제는 DocReader에서 해결 안되어 filter로 해결

            if (types.Contains(fig.GetType().Name, true))
                entities.Add(fig);

        }
        return entities;
    }
    public static List<vdFigure> GetAllEntities(this vdLayer layer, List<Type> types)
    {
        var figs = layer.GetReferenceObjects();
        List<vdFigure> entities = [];
        foreach (var fig in figs)
        {
            if (IsTypeOf(fig, types))
                entities.Add(fig);
        }
        return entities;
    }
    private static List<gPoint> GetAllPointsSampled(vdPolyline polyline)
    {
        // An empty vertex list returns an empty list before any sampling.
        if (polyline.VertexList.Count == 0)
            return [];
        var sampledPts = polyline.GetSamplePoints(1, 1e+9);
        sampledPts.RemoveInLinePoints();
        return sampledPts.ToList();
    }
    public static List<gPoint> GetAllGripPoints(this vdPolyline polyline)
       => GetAllPointsSampled(polyline);
    public static List<gPoint> GetAllPoints(this vdPolyline polyline)
    {
        // Works on a clone so makeClosed changes only the copy's vertex list, not the caller's
        // polyline; the close step runs only when Flag equals PlFlagCLOSE exactly.
        var polylineclone = (vdPolyline)polyline.Clone(polyline.Document);
        Vertexes vertexes;
        if (polyline.Flag == VdConstPlineFlag.PlFlagCLOSE)
        {

            polylineclone.VertexList.makeClosed();
            vertexes = polylineclone.VertexList;
        }
        else
        {
            vertexes = polylineclone.VertexList;
        }
        return vertexes.ToList();
    }
    /// <summary>
    /// Converts the stored vertices one by one to PointD; unlike GetAllPoints it neither clones nor
    /// applies the close flag.
    /// </summary>
    public static PolyLineD ToPolyLineD(this vdPolyline polyline)
        => new(ToList(polyline.VertexList).Select(pt =>
        {
            return GeometryConvert.ToPointD(pt);
        }).ToList());
    /// <summary>
    /// Drops only consecutive repeats, since each point is compared with the last one kept: A, A,
    /// B, A becomes A, B, A.
    /// </summary>
    private static List<gPoint> GetDistinctList(List<gPoint> gpts)
    {
        List<gPoint> returnList = [];
        if (gpts.Count == 0)
            return returnList;

        returnList.Add(gpts[0]);

        for (int i = 1; i < gpts.Count; i++)
        {
            if (returnList.Last() != gpts[i])
                returnList.Add(gpts[i]);
        }
        return returnList;
    }
    public static gPoint[] ToArray(this Vertexes vertexes)
        => ToList(vertexes).ToArray();
    public static List<gPoint> ToList(this Vertexes vertexes)
    {
        List<gPoint> returnList = [];
        foreach (var item in vertexes)
            returnList.Add(item);
        return returnList;
    }
    public static gPoint[] ToArray(this gPoints gPoints)
        => ToList(gPoints).ToArray();
    public static List<gPoint> ToList(this gPoints gPoints)
    {
        List<gPoint> returnList = [];
        foreach (var item in gPoints)
            returnList.Add(item);
        return returnList;
    }
    /// <summary>
    /// Creates the named property through GetXPropertySet when absent, then overwrites its value.
    /// </summary>
    public static void SetXProperty(this vdXProperties xProperties, string xName, object xProperty)
       => xProperties.GetXPropertySet(xName).PropValue = xProperty;
    public static int RemoveAll(this vdEntities vdEntities, Predicate<vdFigure> predicate)
    {
        int removedCnt = 0;
        // The matches are copied to a list first so removal doesn't change the collection being
        // enumerated; only successful RemoveItem calls are counted.
        foreach (var ent in vdEntities.Where(ent => predicate.Invoke(ent)).ToList())
        {
            if (vdEntities.RemoveItem(ent))
                removedCnt++;
        }
        return removedCnt;
    }
    public static bool ContainsKey(this vdXProperties xProperties, string xName)
        => xProperties.GetXProperty(xName) != null;
    private static vdXProperty GetXPropertySet(this vdXProperties xProps, string layerNameTag)
    {
        var xpropSet = xProps.GetXProperty(layerNameTag);
        if (xpropSet is not null)
            return xpropSet;
        return xProps.Add(layerNameTag);
    }
    /// <summary>
    /// Linear scan comparing Name with ordinal, case-sensitive string equality; returns the first
    /// match or null.
    /// </summary>
    public static vdXProperty GetXProperty(this vdXProperties xProps, string layerNameTag)
    {
        foreach (var xProp in xProps.Cast<vdXProperty>())
        {
            if (xProp.Name == layerNameTag)
                return xProp;
        }
        return null;
    }
    public static List<string> GetNames(this vdLayers layers)
    {
        List<string> names = [];
        foreach (vdLayer layer in layers)
        {
            names.Add(layer.Name);
        }
        return names;
    }

    /// <summary>
    /// Uses an is test, so subclasses of T are included.
    /// </summary>
    public static List<vdFigure> GetAllEntities<T>(this vdLayer layer) where T : vdFigure
    {
        vdFigure[] figs = layer.GetReferenceObjects();
        List<vdFigure> entities = [];
        foreach (vdFigure fig in figs)
        {
            if (fig is T)
                entities.Add(fig);
        }
        return entities;
    }
    /// <summary>
    /// Builds the rectangle from the box's lower-left corner and size: a box from (2,3) to (7,5)
    /// gives Left 2, Bottom 3, Width 5, Height 2.
    /// </summary>
    public static RectangleD GetBoundBoxRect(this IVDraw draw, bool onlyVisible, bool recalculate)
    {
        Box bx = draw.GetBoundBox(onlyVisible, recalculate);
        return new(bx.Left, bx.Bottom, bx.Width, bx.Height);
    }
    /// <summary>
    /// Fluent setters: a null layer, color or linetype leaves the property unchanged, and the same
    /// figure is returned for chaining.
    /// </summary>
    public static vdFigure SetLayer(this vdFigure f, vdLayer layer)
    {
        if (layer is not null)
            f.Layer = layer;
        return f;
    }
    public static vdFigure SetPenColor(this vdFigure f, vdColor color)
    {
        if (color != null)
            f.PenColor = color;
        return f;
    }
    public static vdFigure SetPenColor(this vdFigure f, System.Drawing.Color color)
    {
        f.PenColor.FromSystemColor(color);
        return f;
    }
    /// <summary>
    /// Returns the figure's own vdColor rather than setting it, so SystemColor, String or RGB
    /// change it in place and EndSetPenColor returns to the figure.
    /// </summary>
    public static vdColor SetPenColor(this vdFigure f)
    {
        return f.PenColor;
    }
    public static vdColor SystemColor(this vdColor f, System.Drawing.Color color)
    {
        f.FromSystemColor(color);
        return f;
    }
    public static vdColor String(this vdColor f, string color)
    {
        f.FromString(color);
        return f;
    }
    public static vdColor RGB(this vdColor f, byte red, byte green, byte blue)
    {
        f.FromRGB(red, green, blue);
        return f;
    }
    /// <summary>
    /// Casts the color's Owner with as, so the result is null when the owner isn't a vdFigure.
    /// </summary>
    public static vdFigure EndSetPenColor(this vdColor f)
    {
        return f.Owner as vdFigure;
    }
    public static vdFigure SetLinetype(this vdFigure f, vdLineType lnType)
    {
        if (lnType is not null)
            f.LineType = lnType;
        return f;
    }
    /// <summary>
    /// The scale is written even when lnType is null; only the linetype itself is conditional.
    /// </summary>
    public static vdFigure SetLinetype(this vdFigure f, vdLineType lnType, double scale)
    {
        if (lnType is not null)
            f.LineType = lnType;
        f.LineTypeScale = scale;
        return f;
    }
    /// <summary>
    /// Scale and weight are both written whether or not lnType is null.
    /// </summary>
    public static vdFigure SetLinetype(this vdFigure f, vdLineType lnType, double scale, VdConstLineWeight lnWeight)
    {
        if (lnType is not null)
            f.LineType = lnType;
        f.LineTypeScale = scale;
        f.LineWeight = lnWeight;
        return f;
    }
}
