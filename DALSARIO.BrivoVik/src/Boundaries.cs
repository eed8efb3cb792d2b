using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using DALSARIO.Utilities.Interface;

namespace DALSARIO.BrivoVik
{
 public class Boundaries : IMESSerialize,IMESCopy<Boundaries>
 {
  private Project proj;

  
  //---------Constructors-----------

  public Boundaries(Project proj)
  {
   this.proj = proj;
   List = new List<EW3D.Data.Boundary>();
  }

  //---------Methods----------

  /// <summary>
  /// Add to boundary to the road project
  /// </summary>
  /// <param name="pts">the points a polygon formed by points</param>
  /// <param name="desiredCutFill">desired cut/fill</param>
  /// <param name="topsoilDepth">topsoil depth</param>
  public bool Add(List<Geometry.PointD> pts, double desiredCutFill, double topsoilDepth)
  {
   List<string> names = List.Select(b => b.Mark).ToList();
   // The first zone is always "Zone 1". Later marks are generated from the existing marks so they
   // do not repeat.
   var mark = List.Count == 0 ? "Zone 1" : Utilities.Helper.Mark.GenerateNew(names);
   // The points are copied into a new list, so later changes to the caller's list do not move the
   // boundary.
   return Add(new EW3D.Data.Boundary(null, mark, new List<Geometry.PointD>(pts), desiredCutFill, topsoilDepth));
  }

  public bool Add(EW3D.Data.Boundary b)
  {
   // A self-intersecting polygon is rejected before it is added, and no undo point is recorded.
   if (b.Poly.IsSelfIntersect() == true)
   {
    MessageBox.Show("Boundary cannot self intersect!");
    return false;
   }

   List.Add(b);
   proj?.SetUndoPoint("Add boundary",true);
   return true;
  }



  //--------Boundary Removing-------------
  /// <summary>
  /// remove the selected list of boundaries
  /// </summary>
  /// <param name="bs">
  /// a list of boundaries to be removed
  /// </param>
  public void Remove(List<EW3D.Data.Boundary> bs)
  {
   var changed = false;
   // The loop records a single undo point for the whole batch, and only when at least one boundary
   // was actually removed.
   for (int i = bs.Count -1 ;i>=0;i--)
   {
    if(List.Contains(bs[i]) == true)
    {
     List.Remove( bs[i]);
     changed = true;
    }
   }

    if(changed == true && proj != null)
     proj.SetUndoPoint("Remove boundaries",true);
  }

  /// <summary>
  /// remove a boundary from the road project
  /// </summary>
  public void Remove(EW3D.Data.Boundary b)
  {
   if (this.List.Contains(b) == true)
   {
    this.List.Remove(b);
    proj?.SetUndoPoint("Remove boundary",true);
   }
  }


  //-----Properties------
  public List<EW3D.Data.Boundary> List { get; set; }

  public EW3D.Data.Boundary this[int index]
  {
   get
   {
    return List[index];
   }
  }
  public int Count
  {
   get { return this.List.Count; }
  }

  //-------File Serialization Routine-----
  public void Serialize(BinaryWriter writer)
  {
   //for version controlling
   int fileID = 1;
   // A format number is written first so Deserialize can pick the matching reader. Unknown numbers
   // leave the list untouched.
   writer.Write(fileID);

   writer.Write(this.Count);
   for (int i = 0; i < Count; i++)
   {
    this[i].Serialize(writer);
   }

  }

  public void Deserialize(BinaryReader reader)
  {
   var fileID = reader.ReadInt32();

   if (fileID == 1)
    Deserialize1(reader);

  }

  private void Deserialize1(BinaryReader reader)
  {
   //for version 1
   int count = reader.ReadInt32();
   this.List.Clear();
   for (int i = 0; i < count; i++)
   {
    EW3D.Data.Boundary b = new EW3D.Data.Boundary(null);
    b.Deserialize(reader);
    // Boundaries read without a mark get "Zone n" from their 1-based position, matching the naming
    // used in Add.
    if (b.Mark == string.Empty)
     b.PrivatelySetMark("Zone " + (i + 1).ToString());
    this.List.Add(b);
   }
  }

  //---------Copy---------

  public void CopyTo(Boundaries target)
  {
   Utilities.Interface.Copy.CopyObject(this, target);
  }

  public void CopyFrom(Boundaries source)
  {
   Utilities.Interface.Copy.CopyObject(source, this);
  }


  
 }
}
