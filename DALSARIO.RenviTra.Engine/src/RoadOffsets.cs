/*
 * Holds a road's offset strips as an ordered list. Strips enter through Add overloads: the generic
 * one asks the new strip's ValidatePreAdd, and the others run a same-side check on start and end
 * offsets. The sign of Offset splits strips into left (negative) and right (positive) for the
 * width queries, which evaluate FullOffset at a chainage. Serialization writes each strip with its
 * type name and the ID of its reference strip. Reading restores strips first, then relinks
 * references by ID; postDeserialize then attaches any strip that still has no reference to a
 * master strip.
 */
namespace DALSARIO.RenviTra.Engine
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using DALSARIO.Utilities.Interface;

    public class RoadOffsets : List<IRoadOffset>, IRoadOffsets, IMESCopy<RoadOffsets>, IMESSerialize
    {
        /// <summary>
        /// Builds T through GenericClassFactory with the ID as its only constructor argument, so T
        /// needs a string constructor unless a Dispenser is set. The strip is returned even when
        /// ValidatePreAdd rejects it and it is not added.
        /// </summary>
        public T Add<T>(string ID, double offset, IRoadOffset reference) where T : IRoadOffset
        {
            IRoadOffset rdOffset = GenericClassFactory<IRoadOffset, T>.CreateInstance(ID);
            rdOffset.Offset = offset;
            rdOffset.Ref = reference;
            if (rdOffset.ValidatePreAdd(this))
            {
                base.Add(rdOffset);
            }
            return (T)rdOffset;
        }

        /// <summary>
        /// Creates a plain RoadOffset with the same offset at start and end, running from the
        /// default start chainage to len.
        /// </summary>
        public IRoadOffset Add(string ID, double offset, double len, string type, IRoadOffset reference)
        {
            RoadOffset rdOffset = new RoadOffset(ID);
            rdOffset.OffsetStart = offset;
            rdOffset.OffsetEnd = offset;
            rdOffset.Type = type;
            rdOffset.ChainageEnd = len;
            rdOffset.Ref = reference;
            rdOffset.SetRoadLength(len);

            if (doValidation(rdOffset))
            {
                base.Add(rdOffset);
            }
            return rdOffset;
        }

        /// <summary>
        /// Like the overload above, but the offset can vary from offsetStart to offsetEnd. The pair
        /// must pass doValidation, which throws instead of returning false.
        /// </summary>
        public IRoadOffset Add(string ID, double offsetStart, double offsetEnd, double len, string type, IRoadOffset reference)
        {
            RoadOffset rdOffset = new RoadOffset(ID);
            rdOffset.OffsetStart = offsetStart;
            rdOffset.OffsetEnd = offsetEnd;
            rdOffset.Type = type;
            rdOffset.ChainageEnd = len;
            rdOffset.Ref = reference;
            rdOffset.SetRoadLength(len);

            if (doValidation(rdOffset))
            {
                base.Add(rdOffset);
            }
            return rdOffset;
        }

        /// <summary>
        /// This hides List.Add rather than overriding it. Calls made through a
        /// List&lt;IRoadOffset&gt; or IList reference skip this validation.
        /// </summary>
        public new void Add(IRoadOffset obj)
        {
            if (doValidation(obj))
            {
                base.Add(obj);
            }
        }

        // Validates if road offset is added in same side.
        // zero offset is valid both in start and end
        // -ve offset in Start and +ve offset in End is also not valid
        private bool doValidation(IRoadOffset obj)
        {
            RoadOffset rdOffset = obj as RoadOffset;
            // Offsets must not cross the centreline. Start -2 with end 3 throws, while start 0
            // with end 3 and start 0 with end -3 both pass. Anything that is not a RoadOffset
            // is accepted without this check.
            if (rdOffset == null)
            {
                return true;
            }
            if (System.Math.Sign(rdOffset.OffsetStart) != System.Math.Sign(rdOffset.OffsetEnd) && rdOffset.OffsetStart != 0 && rdOffset.OffsetEnd != 0)
            {
                throw new RoadOffsetValidationError("Both offsets must be on the same side!");
            }
            return true;
        }

        /// <summary>
        /// The arguments are list positions, not strip IDs. An index out of range throws from the
        /// list indexer.
        /// </summary>
        public void Swap(int firstID, int secondID)
        {
            IRoadOffset tmp = this[firstID];
            this[firstID] = this[secondID];
            this[secondID] = tmp;
        }

        /// <summary>
        /// Evaluated lazily over the live list. Strips with Offset exactly 0 belong to neither
        /// side.
        /// </summary>
        public IEnumerable<IRoadOffset> GetLeftOffsets()
        {
            foreach (var offset in this)
            {
                if (offset.Offset < 0)
                {
                    yield return offset;
                }
            }
        }

        public IEnumerable<IRoadOffset> GetRightOffsets()
        {
            foreach (var offset in this)
            {
                if (offset.Offset > 0)
                {
                    yield return offset;
                }
            }
        }

        /// <summary>
        /// Also filters by runtime type, so GetLeftOffsets&lt;Shoulder&gt;() yields only left-hand
        /// shoulders.
        /// </summary>
        public IEnumerable<T> GetLeftOffsets<T>()
        {
            foreach (var offset in this)
            {
                if ((offset is T) && offset.Offset < 0)
                {
                    yield return (T)offset;
                }
            }
        }

        public IEnumerable<T> GetRightOffsets<T>()
        {
            foreach (var offset in this)
            {
                if ((offset is T) && offset.Offset > 0)
                {
                    yield return (T)offset;
                }
            }
        }

        /// <summary>
        /// Takes the most negative FullOffset among left carriageways and shoulders, then removes
        /// the innermost median. For example, an edge at -10 and a median at -2 give -10 - (-2) =
        /// -8. Min throws InvalidOperationException when there is no left carriageway or shoulder.
        /// A matching strip that is not a RoadOffset fails the cast.
        /// </summary>
        public void GetLHSWidth(double chainage, double roadLength, out double leftWidth)
        {
            leftWidth = 0;
            var offsets1 = GetLeftOffsets().Where(ln => ParticipateInWidthCalc.Contains(ln.Type)).Cast<RoadOffset>()
                .Select(c => c.FullOffset(chainage));
            leftWidth = offsets1.Min();

            var offsets2 = GetLeftOffsets().Where(ln => ln.Type == RoadOffsetBase.MedianID).Cast<RoadOffset>().Select(c => c.FullOffset(chainage));
            if (offsets2.Count() > 0)
            {
                leftWidth -= offsets2.Min();
            }
        }

        /// <summary>
        /// Mirrors GetLHSWidth using Max. For example, an edge at 9 and a median at 1.5 give 7.5,
        /// and the call throws when there is no right carriageway or shoulder.
        /// </summary>
        public void GetRHSWidth(double chainage, double roadLength, out double rightWidth)
        {
            rightWidth = 0;
            var offsets1 = GetRightOffsets().Where(ln => ParticipateInWidthCalc.Contains(ln.Type)).Cast<RoadOffset>()
                .Select(c => c.FullOffset(chainage));
            rightWidth = offsets1.Max();
            var offsets2 = GetRightOffsets().Where(ln => ln.Type == RoadOffsetBase.MedianID).Cast<RoadOffset>().Select(c => c.FullOffset(chainage));
            if (offsets2.Count() > 0)
            {
                rightWidth -= offsets2.Max();
            }
        }

        /// <summary>
        /// Takes Min over negative values, which picks the left strip furthest from the centreline.
        /// With no left strips the result stays 0.
        /// </summary>
        public void GetLHSTotalWidth(double chainage, double roadLength, out double leftWidth)
        {
            leftWidth = 0;
            var offsets1 = GetLeftOffsets().Cast<RoadOffset>().Select(c => c.FullOffset(chainage));
            if (offsets1.Count() > 0)
            {
                leftWidth = offsets1.Min();
            }
        }

        /// <summary>
        /// Takes the largest FullOffset over every right-hand strip, leaving 0 when there are none.
        /// </summary>
        public void GetRHSTotalWidth(double chainage, double roadLength, out double rightWidth)
        {
            rightWidth = 0;
            var offsets1 = GetRightOffsets().Cast<RoadOffset>().Select(c => c.FullOffset(chainage));
            if (offsets1.Count() > 0)
            {
                rightWidth = offsets1.Max();
            }
        }

        /// <summary>
        /// Removes carriageways whose end taper finishes past length. Untapered ones, at -1, always
        /// stay. Matches are gathered first because removing them inside the index loop would skip
        /// the element after each removal.
        /// </summary>
        public void Trim3(double length)
        {
            var lst = new List<IRoadOffset>();
            for (int i = 0; i < Count; i++)
            {
                var offset = this[i] as CarriageWay;
                if (offset != null)
                {
                    if (offset.EndTaperEndChainage > length)
                    {
                        lst.Add(offset);
                    }
                }
            }

            foreach (var rdOffset in lst)
            {
                Remove(rdOffset);
            }
        }

        /// <summary>
        /// Fits every RoadOffset to a road of the given length. A ChainageEnd of 0 is taken to mean
        /// "to the end". With length 100, a strip starting at 120 is removed, and one spanning
        /// 50..130 is cut to 50..100. A strip that starts at exactly 100 stays, with zero length.
        /// </summary>
        public void Trim(double length)
        {
            var lst = new List<IRoadOffset>();
            for (int i = 0; i < Count; i++)
            {
                var offset = this[i] as RoadOffset;
                if (offset != null)
                {
                    if (offset.ChainageEnd == 0)
                    {
                        offset.ChainageEnd = length;
                    }

                    offset.SetRoadLength(length);
                    if (offset.ChainageEnd > length)
                    {
                        if (offset.ChainageStart > length)
                        {
                            lst.Add(offset);
                        }
                        else
                        {
                            offset.ChainageEnd = length;
                        }
                    }
                }
            }

            foreach (var rdOffset in lst)
            {
                Remove(rdOffset);
            }
        }

        /// <summary>
        /// Written in place of a reference ID. On reading, Find matches no strip unless one carries
        /// this ID, so Ref becomes null.
        /// </summary>
        private static readonly string EMPTYREF = "-empty-";

        /// <summary>
        /// Only these strip types set the outer edge in GetLHSWidth and GetRHSWidth; medians are
        /// subtracted separately.
        /// </summary>
        private static readonly string[] ParticipateInWidthCalc = new[] { RoadOffsetBase.CarriageWayID, RoadOffsetBase.ShoulderID };

        /// <summary>
        /// Layout: version 1, the count, then for each strip its assembly-qualified type name, its
        /// own payload, and its reference ID or EMPTYREF. Every strip must implement IMESSerialize,
        /// or the cast yields null and the call fails. A reference outside this list cannot be
        /// resolved on reading.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int iversion = 1;
            writer.Write(iversion);
            writer.Write(Count);
            for (int i = 0; i < Count; i++)
            {
                IRoadOffset off = this[i];
                writer.Write(off.GetType().AssemblyQualifiedName);
                (this[i] as IMESSerialize).Serialize(writer);
                if (this[i].Ref != null)
                {
                    writer.Write(this[i].Ref.ID);
                }
                else
                {
                    writer.Write(EMPTYREF);
                }
            }
        }

        /// <summary>
        /// For an unknown version nothing more is read and the list is left unchanged, because
        /// Clear runs only in Deserialize1.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int iversion = reader.ReadInt32();
            if (iversion == 1)
            {
                Deserialize1(reader);
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            int lc = reader.ReadInt32();

            // Reference IDs are kept by index because references may point to strips read later.
            // They are resolved only after every strip exists.
            string[] refid = new string[lc];
            Clear();
            for (int i = 0; i < lc; i++)
            {
                IRoadOffset ofs = CreateOffset(reader.ReadString());
                (ofs as IMESSerialize).Deserialize(reader);
                refid[i] = reader.ReadString();
                // Add runs doValidation, which either accepts the strip or throws, so list
                // positions stay aligned with refid.
                Add(ofs);
            }

            for (int i = 0; i < this.Count; i++)
            {
                string id = refid[i];
                // Find returns the first strip with that ID, or null when none matches.
                var reference = this.Find(x => { return x.ID == id; });
                this[i].Ref = reference;
            }
        }

        /// <summary>
        /// Rejects names that do not resolve to a concrete type implementing both IRoadOffset and
        /// IMESSerialize, throwing InvalidDataException. The type also needs a parameterless
        /// constructor for Activator.
        /// </summary>
        private static IRoadOffset CreateOffset(string typeName)
        {
            System.Type type = System.Type.GetType(typeName);
            if (type == null || type.IsAbstract || type.IsInterface
                || !typeof(IRoadOffset).IsAssignableFrom(type)
                || !typeof(IMESSerialize).IsAssignableFrom(type))
            {
                throw new InvalidDataException("Unexpected road offset type: " + typeName);
            }

            return (IRoadOffset)System.Activator.CreateInstance(type);
        }

        /// <summary>
        /// Call after Deserialize: strips left without a reference, including those written with
        /// EMPTYREF, are attached to master.
        /// </summary>
        public void postDeserialize(IRoadOffset master)
        {
            foreach (var off in this)
            {
                if (off.Ref == null)
                {
                    off.Ref = master;
                }
            }
        }

        public void CopyTo(RoadOffsets target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(RoadOffsets source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
