/*
 * Holds a project's accessories in one list and builds them by kind: from an AccessoryType when
 * one is added, or from an integer tag when a saved stream is read. Add and both Remove overloads
 * change Record and then record an undo point on the owning project; the list overload does so
 * only when something was removed and a project is set, and Clear records none. Serialize writes a
 * format version, the count, and then for each item a type tag followed by that item's own fields.
 * Deserialize reads the same layout back, so the tag numbers in Serialize and Deserialize1 must
 * stay paired.
 */
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Data;

public class Accessories : DALSARIO.Utilities.Interface.IMESSerialize
{
    /// <summary>
    /// The project is kept so that every accessory built here can be handed it, and so that edits
    /// can record undo points on it.
    /// </summary>
    public Accessories(Project proj)
    {
        this.proj = proj;
        Record = new List<Accessory>();
    }

    /// <summary>
    /// Order is the order of adding or of reading from a stream, and it is the order Serialize
    /// writes in.
    /// </summary>
    public List<Accessory> Record { get; set; }

    public int Count => Record.Count;

    private Project proj;

    public void Clear()
    {
        Record.Clear();
    }

    /// <summary>
    /// Builds the concrete accessory for type, appends it and records one undo point. The accessory
    /// is tied to pipe by its Mark, not by reference, and finds the pipe again by that mark later.
    /// For a type with no case, null is returned and nothing is added or recorded.
    /// </summary>
    public Accessory Add(AccessoryType type, PipeProperty pipe, double rotation, double offset)
    {
        Accessory acc = null;
        // Offset is capped at the pipe length, so an offset of 150 on a pipe 120 long is stored as
        // 120.
        if (offset > pipe.Length)
            offset = pipe.Length;
        switch (type)
        {
            case AccessoryType.CappedEnd:
                acc = new CappedEnd(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.AirValve:
                acc = new AirValve(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.PressureReducingValve:
                acc = new PressureReducingValve(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.NonReturnValve:
                acc = new NonReturnValve(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.FlowMeterBypass:
                acc = new FlowMeterBypass(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.Hydrant:
                acc = new Hydrant(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.Meter:
                acc = new Meter(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.SamplingPoint:
                acc = new SamplingPoint(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.PressureControlValve:
                acc = new PressureControlValve(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.ButterflyValve:
                acc = new ButterflyValve(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.Tapping:
                acc = new Tapping(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.Valve:
                acc = new Valve(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.ScourValve:
                acc = new ScourValve(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.BoosterStation:
                acc = new BoosterStation(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.PumpingStation:
                acc = new PumpingStation(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.ServiceResevoir:
                acc = new ServiceResevoir(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.WaterTower:
                acc = new WaterTower(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.TreatmentWork:
                acc = new TreatmentWork(proj, pipe.Mark, rotation, offset);
                break;
            case AccessoryType.Intake:
                acc = new Intake(proj, pipe.Mark, rotation, offset);
                break;
            default:
                return null;
        }
        // This is reached only after a case has matched, so acc is not null here.
        Record.Add(acc);
        proj.SetUndoPoint("Add accessory");
        return acc;
    }

    public void Remove(Accessory accessory)
    {
        Record.Remove(accessory);
        proj.SetUndoPoint("Delete accessory");
    }

    /// <summary>
    /// Removes each listed accessory that is in Record, walking the argument list from its end, and
    /// skips items that are not in Record. One undo point covers the whole batch, and it is
    /// recorded only when at least one item was removed and a project is set.
    /// </summary>
    public void Remove(List<Accessory> accs)
    {
        bool changed = false;
        for (int i = accs.Count - 1; i >= 0; i--)
        {
            if (Record.Contains(accs[i]))
            {
                Record.Remove(accs[i]);
                changed = true;
            }
        }
        if (changed && proj != null)
            proj.SetUndoPoint("Delete accessories");
    }

    /// <summary>
    /// Serializes the accessories to a BinaryWriter.
    /// </summary>
    /// <param name="writer">The BinaryWriter.</param>
    public void Serialize(System.IO.BinaryWriter writer)
    {
        // The format version is written first so Deserialize can pick the matching reader; it is 1
        // here, and Deserialize reads only 1.
        int version = 1;  // version number if need to update format in future
        writer.Write(version);
        // The count tells the reader how many tag-plus-accessory entries follow.
        writer.Write(Record.Count);
        foreach (var item in Record)
        {
            // Tags 1 to 19 identify the concrete class and must equal the case numbers in
            // Deserialize1. For example, an AirValve is written as 2, followed by its own version,
            // mark, rotation and offset.
            if (item is CappedEnd)
                writer.Write(1);
            else if (item is AirValve)
                writer.Write(2);
            else if (item is PressureReducingValve)
                writer.Write(3);
            else if (item is NonReturnValve)
                writer.Write(4);
            else if (item is FlowMeterBypass)
                writer.Write(5);
            else if (item is Hydrant)
                writer.Write(6);
            else if (item is Meter)
                writer.Write(7);
            else if (item is SamplingPoint)
                writer.Write(8);
            else if (item is PressureControlValve)
                writer.Write(9);
            else if (item is ButterflyValve)
                writer.Write(10);
            else if (item is Tapping)
                writer.Write(11);
            else if (item is Valve)
                writer.Write(12);
            else if (item is ScourValve)
                writer.Write(13);
            else if (item is BoosterStation)
                writer.Write(14);
            else if (item is PumpingStation)
                writer.Write(15);
            else if (item is ServiceResevoir)
                writer.Write(16);
            else if (item is WaterTower)
                writer.Write(17);
            else if (item is TreatmentWork)
                writer.Write(18);
            else if (item is Intake)
                writer.Write(19);

            // Each accessory writes its own versioned block, so this level owns only the count and
            // the tags.
            item.Serialize(writer);
        }
    }

    /// <summary>
    /// Deserializes the accessories from a BinaryReader.
    /// </summary>
    /// <param name="reader">The BinaryReader.</param>
    public void Deserialize(System.IO.BinaryReader reader)
    {
        // recover from binary file.
        int version = reader.ReadInt32();   // version number
        // For any other version nothing more is read, and Record is left as it was.
        if (version == 1)
        {
            Deserialize1(reader);
        }
    }

    /// <summary>
    /// Deserializes the accessories from a BinaryReader with protocol V1.
    /// </summary>
    /// <param name="reader">The BinaryReader.</param>
    private void Deserialize1(System.IO.BinaryReader reader)
    {
        // Record is cleared only after the count has been read, so the stored accessories replace
        // the current ones rather than being merged with them.
        int count = reader.ReadInt32(); // number of records
        Record.Clear();
        for (int i = 0; i < count; i++)
        {
            // The tag selects the class to build. Each instance is created with just the project
            // and stays empty until its own Deserialize fills in mark, rotation and offset.
            int type = reader.ReadInt32();
            Accessory acc = null;
            switch (type)
            {
                case 1:
                    acc = new CappedEnd(proj);
                    break;
                case 2:
                    acc = new AirValve(proj);
                    break;
                case 3:
                    acc = new PressureReducingValve(proj);
                    break;
                case 4:
                    acc = new NonReturnValve(proj);
                    break;
                case 5:
                    acc = new FlowMeterBypass(proj);
                    break;
                case 6:
                    acc = new Hydrant(proj);
                    break;
                case 7:
                    acc = new Meter(proj);
                    break;
                case 8:
                    acc = new SamplingPoint(proj);
                    break;
                case 9:
                    acc = new PressureControlValve(proj);
                    break;
                case 10:
                    acc = new ButterflyValve(proj);
                    break;
                case 11:
                    acc = new Tapping(proj);
                    break;
                case 12:
                    acc = new Valve(proj);
                    break;
                case 13:
                    acc = new ScourValve(proj);
                    break;
                case 14:
                    acc = new BoosterStation(proj);
                    break;
                case 15:
                    acc = new PumpingStation(proj);
                    break;
                case 16:
                    acc = new ServiceResevoir(proj);
                    break;
                case 17:
                    acc = new WaterTower(proj);
                    break;
                case 18:
                    acc = new TreatmentWork(proj);
                    break;
                case 19:
                    acc = new Intake(proj);
                    break;
                default:
                    acc = null;
                    break;
            }

            // read from reader
            acc.Deserialize(reader);
            Record.Add(acc);
        }
    }
}
