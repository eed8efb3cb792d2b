/*
 * Keeps an ordered list of premise entries, seeded with a fixed table of 22 types whose PerUnit is
 * the numeric factor behind each description. The indexer and Count read that list directly.
 * Serialize writes a version, the list length and then each entry with its own version header.
 * Deserialize accepts only version 1 and replaces the whole list with the entries read, so
 * defaults absent from the stream are gone afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.SewNet
{
    public class RecommendedPEs : IMESSerialize, IMESCopy, IMESCopy<IMESSerialize>
    {
        public RecommendedPEs()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Creates a new list on every call instead of clearing the old one, so any reference taken
        /// earlier through RecommendedPEList keeps pointing at the previous list.
        /// </summary>
        public void LoadDefaults()
        {
            RecommendedPEList = new List<RecommendedPE>();

            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Residential", Description = "5 per house", PerUnit = 5 });
            // Area-based rates are scaled to one square metre: 3 per 100 m² becomes 3.0 / 100 =
            // 0.03, so a 500 m² premise gives 500 × 0.03 = 15. Writing 3.0 keeps this
            // floating-point, since 3 / 100 in integers would give 0.
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Commercial", Description = "3 per 100m² gross area", PerUnit = 3.0 / 100 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "School (Day)", Description = "0.2 per student", PerUnit = 0.2 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "School (Full)", Description = "1 per student", PerUnit = 1 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Hospital", Description = "4 per bed", PerUnit = 4 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Hotels", Description = "4 per room", PerUnit = 4 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Factories", Description = "0.3 per staff", PerUnit = 0.3 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Market (Wet)", Description = "3 per stall", PerUnit = 3 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Market (Dry)", Description = "1 per stall", PerUnit = 1 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Petrol Station", Description = "15 per toilet", PerUnit = 15 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Bus Terminal", Description = "4 per bus bay", PerUnit = 4 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Taxi Terminal", Description = "4 per taxi bay", PerUnit = 4 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Mosque", Description = "0.2 per person", PerUnit = 0.2 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Church/Temple", Description = "0.2 per person", PerUnit = 0.2 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Stadium", Description = "0.2 per person", PerUnit = 0.2 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Sport Complex", Description = "0.5 per person", PerUnit = 0.5 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Public Toilet", Description = "15 per toilet", PerUnit = 15 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Airport (Passenger)", Description = "0.2 per passenger bay", PerUnit = 0.2 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Airport (Employee)", Description = "0.3 per employee", PerUnit = 0.3 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Laundry", Description = "10 per machine", PerUnit = 10 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Prison", Description = "1 per person", PerUnit = 1 });
            RecommendedPEList.Add(new RecommendedPE() { TypeOfPremise = "Golf Course", Description = "20 per hole", PerUnit = 20 });
        }
        /// <summary>
        /// Indexes by list position in insertion order, and an index outside 0 to Count − 1 throws
        /// ArgumentOutOfRangeException from List&lt;T&gt;.
        /// </summary>
        public RecommendedPE this[int i]
        { 
            get { return RecommendedPEList[i]; }
            set { RecommendedPEList[i] = value; }
        }

        public int Count
        {
            get { return RecommendedPEList.Count; }
        }

        /// <summary>
        /// The private setter means only LoadDefaults and DeserializeVer1 can swap in a new list,
        /// though callers can still add or remove items through the list itself.
        /// </summary>
        public List<RecommendedPE> RecommendedPEList { get; private set; }

        #region File I/O
        public void Serialize(BinaryWriter writer)
        {
            const int currentVersion = 1;
            writer.Write(currentVersion);
            // The count is written before the items so the reader knows how many nested entries to
            // read.
            writer.Write(this.RecommendedPEList.Count);
            for (int i = 0; i < this.RecommendedPEList.Count; i++)
            {
                this.RecommendedPEList[i].Serialize(writer);
            }
        }
        public void Deserialize(BinaryReader reader)
        {
            switch (reader.ReadInt32())
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.SewNet.RecommendedPEs.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // A count of zero, or a negative one, skips the loop and leaves an empty list.
            int count = reader.ReadInt32();
            this.RecommendedPEList = new List<RecommendedPE>();
            for (int i = 0; i < count; i++)
            {
                // Each entry is constructed and then filled from the stream. A nested version
                // other than 1 throws out of this loop, leaving the list holding only the entries
                // read so far.
                var item = new RecommendedPE();
                item.Deserialize(reader);
                this.RecommendedPEList.Add(item);
            }
        }
        #endregion File I/O

        /// <summary>
        /// Same helper pattern as in RecommendedPE, with this object as the source.
        /// </summary>
        public void CopyTo(IMESSerialize target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(IMESSerialize source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
