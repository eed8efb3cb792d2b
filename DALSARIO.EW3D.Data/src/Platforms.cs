/*
 * Manages a project's collection of platform polygons: adding, importing, removing, serializing
 * and copying them. New platforms go through the private Add check, which rejects
 * self-intersecting or degenerate outlines, drops repeated points and marks edges shared with
 * existing platforms as auto-slope edges. The importing flag is raised around each bulk import so
 * that Add skips copying heights from neighbours. Changes usually end by recording an undo point
 * on the project, which is skipped when no project was given. PointGroup is a named holder for a
 * mesh whose empty name denotes platforms.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Logs;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DALSARIO.EW3D.Data
{
  public class Platforms : IMESSerialize, IMESCopy, IMESCopy<IMESSerialize>
  {
    private Project proj;
    /// <summary>
    /// True only while an ImportPlatforms loop runs; Add reads it to skip height matching from
    /// neighbours during imports.
    /// </summary>
    private bool importing;

    public Platforms(Project proj)
    {
      this.proj = proj;
      List = new List<Platform>();
    }

    /// <summary>
    /// Replaces only platforms flagged ImportFromRoad when overwriting, and adds platforms directly
    /// without the private Add check. A negative thickness falls back to the project's subgrade
    /// thickness. An empty slopes list means no slopes at all; otherwise each polygon needs one
    /// slope flag per point, or it is skipped with a message box.
    /// </summary>
    public void ImportPlatforms(List<List<Point3D>> pts, List<string> marks, List<bool[]> slopes, List<double> thicknesses, bool overwrite, Platform preference, PlatformType platformType)
    {
      if (overwrite)
      {
        List.RemoveAll(p => p.ImportFromRoad);
      }

      bool Changed = false;
      importing = true;
      for (int i = 0; i < pts.Count; i++)
      {
        double thickness = thicknesses[i] < 0 ? proj.Parameter.RoadDesign.SubgradeThickness : thicknesses[i];
        if (slopes.Count == 0)
        {
          List.Add(new Platform(proj, marks[i], false, pts[i], thickness, false, preference.FixHeight, platformType));
          Changed = true;
        }
        else if (pts[i].Count == slopes[i].Length)
        {
          List.Add(new Platform(proj, marks[i], false, pts[i], thickness, false, preference.FixHeight, platformType, slopes[i]));
          Changed = true;
        }
        else
        {
          MessageBox.Show("Auto-slope count not equal to number of edge!");
        }
      }
      importing = false;

      // One undo point for the whole batch, and only if something was added.
      if (Changed && proj != null) proj.SetUndoPoint("Update platforms");
    }

    /// <summary>
    /// Clears every platform when overwriting. Each polygon goes through Add with no undo of its
    /// own, so one undo point covers the batch. The thickness is the preference's pavement
    /// thickness, or the subgrade thickness when Project.IsMiTS is set.
    /// </summary>
    public void ImportPlatforms(List<List<Point3D>> pts, bool overwrite, Platform preference)
    {
      if (overwrite)
      {
        List.Clear();
      }

      bool Changed = false;
      importing = true;
      double thickness = preference.PavementThickness;
      if (Project.IsMiTS)
      {
        thickness = proj.Parameter.RoadDesign.SubgradeThickness;
      }
      for (int i = 0; i < pts.Count; i++)
      {
        if (Add(new Platform(proj, "", preference.ShowMark, pts[i], thickness, preference.ShowHeight, preference.FixHeight, preference.PlatformType), false))
        {
          Changed = true;
        }
      }
      importing = false;

      if (Changed && proj != null) proj.SetUndoPoint("Update platforms");
    }

    public bool Add(bool showMark, List<Point3D> pts, double pavementThickness, bool showHeight, bool fixHeight, PlatformType platformType)
    {
      // An empty list gives the mark "1"; otherwise the new platform takes the last platform's
      // mark.
      string mark = List.Count == 0 ? "1" : List.Last().Mark;
      Platform p = new Platform(proj, mark, showMark, pts, pavementThickness, showHeight, fixHeight, platformType);
      return Add(p, true);
    }

    /// <summary>
    /// Skips every check in the private Add except a minimum of three points, gives the platform an
    /// empty mark and always records an undo point.
    /// </summary>
    public bool UnsafeAdd(bool showMark, List<Point3D> points, double pavementThickness, bool showHeight, bool fixHeight, PlatformType type)
    {
      if (points.Count < 3) return false;

      string mark = string.Empty;
      Platform p = new Platform(proj, mark, showMark, points, pavementThickness, showHeight, fixHeight, type);
      List.Add(p);

      proj?.SetUndoPoint("Add platform");
      return true;
    }

    private bool Add(Platform p, bool setUndo)
    {
      if (p.Poly.IsSelfIntersect())
      {
        MessageBox.Show("Platform cannot self intersect!");
        return false;
      }

      // Collects indices where a point repeats the next one in 2D. Removal runs back to front so
      // earlier indices stay valid, and the matching 3D point goes too. Example: A, A, B, C gives
      // index 0 and leaves A, B, C.
      List<int> errors = new List<int>();
      for (int i = 0; i < p.Points2D.Count - 1; i++)
      {
        if (p.Points2D[i].X == p.Points2D[i + 1].X && p.Points2D[i].Y == p.Points2D[i + 1].Y)
        {
          errors.Add(i);
        }
      }

      if (errors.Count > 0)
      {
        for (int i = errors.Count - 1; i >= 0; i--)
        {
          p.Points2D.RemoveAt(errors[i]);
          p.Points3D.RemoveAt(errors[i]);
        }
      }

      // Checked after duplicates are removed, since removal can shrink a valid-looking outline
      // below a triangle.
      if (p.Points3D.Count < 3)
      {
        new ErrorLogger("Platform points cannot less than 3!", true);
        return false;
      }
      bool autoHeight = false;
      double overlapLength = 0;
      // Tests each edge of the new outline, including the closing edge from the last point to the
      // first, against every edge of every existing platform.
      for (int i = 0; i < p.Points3D.Count; i++)
      {
        LineD l = new LineD(p.Points2D[i], i == p.Points3D.Count - 1 ? p.Points2D[0] : p.Points2D[i + 1]);
        for (int k = 0; k < List.Count; k++)
        {
          Platform p2 = List[k];
          for (int j = 0; j < p2.Points3D.Count; j++)
          {
            int index = j == p2.Points3D.Count - 1 ? 0 : j + 1;
            LineD l2 = new LineD(p2.Points2D[j], p2.Points2D[index]);
            // Edges that overlap within a tolerance of 1 are marked auto-slope on both platforms.
            if (l.IsLineOverlap(l2, 1, out overlapLength))
            {
              p.AutoSlopes[i] = AutoSlope.Yes;
              p2.AutoSlopes[j] = AutoSlope.Yes;
            }

            // Outside imports, the first existing edge that is level, has both heights defined and
            // matches the new edge in either direction within Epsilon gives its height, rounded to
            // 3 decimals, to every point of the new platform. autoHeight stops later matches from
            // overriding it.
            if (!importing && !autoHeight)
            {
              if (p2.Points3D[j].Z != Platform.undefineZValue && p2.Points3D[index].Z != Platform.undefineZValue)
              {
                if (p2.Points3D[j].Z == p2.Points3D[index].Z)
                {
                  if (l.StartPoint.Distance(l2.StartPoint) < Epsilon.Value && l.EndPoint.Distance(l2.EndPoint) < Epsilon.Value || l.StartPoint.Distance(l2.EndPoint) < Epsilon.Value && l.EndPoint.Distance(l2.StartPoint) < Epsilon.Value)
                  {
                    double height = p2.Points3D[j].Z;
                    for (int h = 0; h < p.Points3D.Count; h++)
                    {
                      p.Points3D[h] = new Point3D(p.Points3D[h].X, p.Points3D[h].Y, System.Math.Round(height, 3));
                    }
                    autoHeight = true;
                  }
                }
              }
            }
          }
        }
      }
      List.Add(p);

      if (proj != null && setUndo)
      {
        proj.SetUndoPoint("Add platform");
      }
      return true;
    }

    /// <summary>
    /// Walks the given list backwards and removes only platforms present here; one undo point
    /// covers the batch if anything changed.
    /// </summary>
    public void Remove(List<Platform> ps)
    {
      bool Changed = false;
      for (int i = ps.Count - 1; i >= 0; i--)
      {
        if (List.Contains(ps[i]))
        {
          List.Remove(ps[i]);
          Changed = true;
        }
      }
      if (Changed && proj != null) proj.SetUndoPoint("Remove platforms");
    }

    public void Remove(Platform p)
    {
      if (List.Contains(p))
      {
        List.Remove(p);
        proj?.SetUndoPoint("Remove platform");
      }
    }

    /// <summary>
    /// Compares each unordered pair of platforms once (i starts after k), marking overlapping edges
    /// auto-slope with a tolerance of 5. An undo point is always recorded, even if nothing changed.
    /// </summary>
    public void AutoSlopeAutoset()
    {
      for (int k = 0; k < Count; k++)
      {
        Platform p1 = List[k];
        for (int i = k + 1; i < Count; i++)
        {
          Platform p2 = List[i];
          if (p1 == p2) continue;
          for (int x = 0; x < p1.Points3D.Count; x++)
          {
            LineD l1 = new LineD(p1.Points2D[x], x == p1.Points3D.Count - 1 ? p1.Points2D[0] : p1.Points2D[x + 1]);
            for (int j = 0; j < p2.Points3D.Count; j++)
            {
              LineD l2 = new LineD(p2.Points2D[j], j == p2.Points3D.Count - 1 ? p2.Points2D[0] : p2.Points2D[j + 1]);
              if (l1.IsLineOverlap(5, l2))
              {
                p1.AutoSlopes[x] = AutoSlope.Yes;
                p2.AutoSlopes[j] = AutoSlope.Yes;
              }
            }
          }
        }
      }
      proj?.SetUndoPoint("Auto Slope Autoset");
    }

    public List<Platform> List { get; set; }
    public Platform this[int index] => List[index];
    public int Count => List.Count;

    /// <summary>
    /// Writes format version 1, the count, then each platform in list order; Deserialize reads back
    /// the same layout.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
      int version = 1;
      writer.Write(version);

      writer.Write(Count);
      for (int i = 0; i < Count; i++)
      {
        List[i].Serialize(writer);
      }
    }

    public void Deserialize(BinaryReader reader)
    {
      int version = reader.ReadInt32();
      // Any other version leaves the list unchanged, and only the version number is consumed from
      // the stream.
      if (version == 1)
      {
        Deserialize1(reader);
      }
    }

    private void Deserialize1(BinaryReader reader)
    {
      int count = reader.ReadInt32();
      // Replaces the contents rather than appending, and each platform is bound to this
      // collection's project.
      List.Clear();
      for (int i = 0; i < count; i++)
      {
        Platform v = new Platform(proj);
        v.Deserialize(reader);
        List.Add(v);
      }
    }

    public void CopyTo(IMESSerialize target)
    {
      Utilities.Interface.Copy.CopyObject<IMESSerialize>(this, target);
    }

    public void CopyFrom(IMESSerialize source)
    {
      Utilities.Interface.Copy.CopyObject<IMESSerialize>(source, this);
    }
  }

  public class PointGroup
  {
    public PointGroup()
    {
      Name = string.Empty;
    }

    public PointGroup(string name)
    {
      Name = name;
    }

    /// <summary>
    /// The parameterless constructor gives an empty name, so such a group counts as platforms.
    /// </summary>
    public bool IsPlatforms => Name.Length == 0;
    public string Name { get; private set; }
    public DALSARIO.CGAPINet.ElementCoordinate3D Mesh { get; set; }
  }
}
