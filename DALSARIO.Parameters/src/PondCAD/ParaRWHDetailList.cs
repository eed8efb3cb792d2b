/*
 * Keeps an editable table of rainfall station rows, filled on construction by LoadDefaults with
 * seventeen fixed rows. Serialize writes a version number, a tag, the row count and seven fields
 * per row. Deserialize reads the version and hands the rest to DeserializeVer1, which rebuilds the
 * list from the stream. Details hands that list to callers, and CopyTo and CopyFrom pass the work
 * to Copy.CopyObject.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.PondCAD
{
    /// <summary>
    /// Table of rainfall stations for rainwater harvesting; the defaults hold one row per station.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaRWHDetailList : IMESSerialize, IMESCopy<ParaRWHDetailList>
    {
        /// <summary>
        /// This list is the class's only state. LoadDefaults, the Details setter and
        /// DeserializeVer1 each replace it with a new list, while the Details getter returns this
        /// same instance.
        /// </summary>
        private IList<RainfallDetailItems> detailList;

        public ParaRWHDetailList()
        {
            // After construction the list always holds the default rows, so a later Deserialize or
            // CopyFrom starts from a filled list rather than null.
            LoadDefaults();
        }

        /// <summary>
        /// Replaces the whole list, so any edited rows are lost.
        /// </summary>
        public void LoadDefaults()
        {
            // Each default row sets all seven fields that Serialize writes, so a freshly defaulted
            // table can be saved without any null strings.
            this.detailList = new List<RainfallDetailItems>
            {
                new RainfallDetailItems()
                {
                    // RainfallStation is text, not a number. Most rows hold digits, but one row
                    // holds letters and a space, so code must not parse it as an integer.
                    Name = "Alor Star",
                    RainfallStation = "6103047",
                    PeriodOfRecord = "1948-2007",
                    MeanAnnualRainfall = 2365,
                    NumberOfAnnualRainDay = 147,
                    YearsOfRecord = 42,
                    AverageAnnualRainfallYield = 108
                },
                
                new RainfallDetailItems()
                {
                    Name = "Ipoh",
                    RainfallStation = "4511111",
                    PeriodOfRecord = "1972-2008",
                    MeanAnnualRainfall = 2288,
                    NumberOfAnnualRainDay =  181,
                    YearsOfRecord =38,
                    AverageAnnualRainfallYield =  99
                },
                
                new RainfallDetailItems()
                {
                    Name = "Klang",
                    RainfallStation = "3014084",
                    PeriodOfRecord = "1953-2008",
                    MeanAnnualRainfall =  2197,
                    NumberOfAnnualRainDay =132,
                    YearsOfRecord =55,
                    AverageAnnualRainfallYield = 107
                },
                
                new RainfallDetailItems()
                {
                    Name = "Kuala Lumpur",
                    RainfallStation = "3117070",
                    PeriodOfRecord = "1953-2008",
                    MeanAnnualRainfall = 2527,
                    NumberOfAnnualRainDay =177,
                    YearsOfRecord =56,
                    AverageAnnualRainfallYield = 116
                },
                
                new RainfallDetailItems()
                {
                    Name = "Seremban",
                    RainfallStation = "2719043",
                    PeriodOfRecord = "1959-2008",
                    MeanAnnualRainfall = 1901,
                    NumberOfAnnualRainDay = 141,
                    YearsOfRecord = 50,
                    AverageAnnualRainfallYield =  98
                },
                
                new RainfallDetailItems()
                {
                    Name = "Melaka",
                    RainfallStation = "2222010",
                    PeriodOfRecord = "1954-1998",
                    MeanAnnualRainfall =  1989,
                    NumberOfAnnualRainDay = 179,
                    YearsOfRecord = 45,
                    AverageAnnualRainfallYield = 100
                },
                
                new RainfallDetailItems()
                {
                    Name = "Kluang",
                    RainfallStation = "1833092",
                    PeriodOfRecord = "1948-2006",
                    MeanAnnualRainfall = 2295,
                    NumberOfAnnualRainDay = 163,
                    YearsOfRecord =  58,
                    AverageAnnualRainfallYield =115
                },
                
                new RainfallDetailItems()
                {
                    Name = "Johor Bahru",
                    RainfallStation = "1537113",
                    PeriodOfRecord = "1948-2007",
                    MeanAnnualRainfall = 2787,
                    NumberOfAnnualRainDay =158,
                    YearsOfRecord = 59,
                    AverageAnnualRainfallYield = 128
                },
                
                new RainfallDetailItems()
                {
                    Name = "Kota Bahru",
                    RainfallStation = "6121001",
                    PeriodOfRecord = "1981-2008",
                    MeanAnnualRainfall =2622,
                    NumberOfAnnualRainDay =  138,
                    YearsOfRecord =  21,
                    AverageAnnualRainfallYield =  95
                },
                
                new RainfallDetailItems()
                {
                    Name = "Kuala Terengganu",
                    RainfallStation = "5331048",
                    PeriodOfRecord = "1954-2008",
                    MeanAnnualRainfall =2659,
                    NumberOfAnnualRainDay =161,
                    YearsOfRecord =53,
                    AverageAnnualRainfallYield =  94
                },
                
                new RainfallDetailItems()
                {
                    Name = "Kuantan",
                    RainfallStation = "3833004",
                    PeriodOfRecord = "1948-2008",
                    MeanAnnualRainfall = 2881,
                    NumberOfAnnualRainDay =  136,
                    YearsOfRecord =  59,
                    AverageAnnualRainfallYield = 111
                },
                
                new RainfallDetailItems()
                {
                    Name = "Kuching",
                    RainfallStation = "1403001",
                    PeriodOfRecord = "1950-2008",
                    MeanAnnualRainfall = 4043,
                    NumberOfAnnualRainDay =  242,
                    YearsOfRecord =  59,
                    AverageAnnualRainfallYield = 156
                },
                
                new RainfallDetailItems()
                {
                    Name = "Sibu",
                    RainfallStation = "2219001",
                    PeriodOfRecord = "1999-2007",
                    MeanAnnualRainfall =  3282,
                    NumberOfAnnualRainDay =  229,
                    YearsOfRecord =  9,
                    AverageAnnualRainfallYield = 144
                },
                
                new RainfallDetailItems()
                {
                    Name = "Bintulu",
                    RainfallStation = "MMS 96441",
                    PeriodOfRecord = "1999-2008",
                    MeanAnnualRainfall = 4136,
                    NumberOfAnnualRainDay =  225,
                    YearsOfRecord = 10,
                    AverageAnnualRainfallYield =  148
                },
                
                new RainfallDetailItems()
                {
                    Name = "Kota Kinabalu",
                    RainfallStation = "5961002",
                    PeriodOfRecord = "1985-2009",
                    MeanAnnualRainfall =2629,
                    NumberOfAnnualRainDay =177,
                    YearsOfRecord =  25,
                    AverageAnnualRainfallYield = 109
                },
                
                new RainfallDetailItems()
                {
                    Name = "Sandakan",
                    RainfallStation = "5875001",
                    PeriodOfRecord = "1987-2008",
                    MeanAnnualRainfall =3070,
                    NumberOfAnnualRainDay =190,
                    YearsOfRecord =  18,
                    AverageAnnualRainfallYield = 120
                },
                
                new RainfallDetailItems()
                {
                    Name = "Tawau",
                    RainfallStation = "4278004",
                    PeriodOfRecord = "1989-2006",
                    MeanAnnualRainfall =1626,
                    NumberOfAnnualRainDay =  155,
                    YearsOfRecord =  14,
                    AverageAnnualRainfallYield =  89
                }
            };
        }

        public IList<RainfallDetailItems> Details
        {
            // Returns the stored list itself, not a copy, so rows a caller adds or removes are
            // written by the next Serialize.
            get { return detailList; }
            // Copies the incoming sequence into a new list, so later changes to the caller's
            // collection do not affect this one. A null value throws.
            internal set { detailList = new List<RainfallDetailItems>(value); }
        }
        #region Serialize & Deserialize

        /// <summary>
        /// Layout: version, a "detailList" tag, the row count, then seven fields per row in the
        /// order Deserialize reads them.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // Deserialize accepts only version 1. A change to the row layout needs a new number
            // here and a matching case there.
            writer.Write(1);

            // DeserializeVer1 compares this tag by exact string equality. Renaming it here would
            // make old and new files skip their rows on load.
            writer.Write("detailList");
            // The count comes before the rows so the reader knows how many seven-field records
            // follow. An empty list writes 0 and no rows.
            writer.Write(detailList.Count);
            // Rows are written in list order, and DeserializeVer1 appends them in the same order,
            // so row order survives a save and load.
            foreach (RainfallDetailItems item in detailList)
            {
                // BinaryWriter cannot write a null string, so Name, RainfallStation and
                // PeriodOfRecord must not be null when saving.
                writer.Write(item.Name);
                writer.Write(item.RainfallStation);
                writer.Write(item.PeriodOfRecord);
                // The reader takes these four values as double, Int32, Int32 and double. The
                // property types must keep picking matching writer overloads, or every later field
                // in the stream shifts.
                writer.Write(item.MeanAnnualRainfall);
                writer.Write(item.NumberOfAnnualRainDay);
                writer.Write(item.YearsOfRecord);
                writer.Write(item.AverageAnnualRainfallYield);
            }
        }

        /// <summary>
        /// Reads the Int32 version that Serialize writes first, then leaves the rest of the record
        /// to the reader for that version.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;

                default:
                    // The message names this class, so a failed load can be traced to this section
                    // of the stream.
                    throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaRWHDetailList.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // In a stream written by Serialize, this string is always the tag, read before the row
            // count.
            string value = reader.ReadString();
            // If the tag does not match, nothing more is read and the current list is kept; the
            // stream is then past the tag only.
            if (value == "detailList")
            {
                // For example, saving the default table writes 17 here. The loop then reads 17
                // records, each of three strings, a double, two ints and a double.
                int count = reader.ReadInt32();
                // The capacity is only a size hint; a negative count from a corrupt file throws
                // here.
                detailList = new List<RainfallDetailItems>(count);
                for (int i = 0; i < count; ++i )
                {
                    // Each loaded row is a new object, so the rows share nothing with the list
                    // being replaced.
                    RainfallDetailItems item = new RainfallDetailItems();
                    item.Name = reader.ReadString();
                    item.RainfallStation = reader.ReadString();
                    item.PeriodOfRecord = reader.ReadString();
                    item.MeanAnnualRainfall = reader.ReadDouble();
                    item.NumberOfAnnualRainDay = reader.ReadInt32();
                    item.YearsOfRecord = reader.ReadInt32();
                    item.AverageAnnualRainfallYield = reader.ReadDouble();
                    // Adds to the new list built above, not to the list that was there before
                    // loading.
                    this.detailList.Add(item);
                }
            }
        }

        #endregion Serialize & Deserialize

        #region IMESCopy

        public void CopyTo(ParaRWHDetailList target)
        {
            // What gets copied, and whether the list is shared or duplicated, is decided by
            // Copy.CopyObject. This method adds no handling of its own.
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaRWHDetailList source)
        {
            // Same call as CopyTo with the arguments swapped, so this instance is the target.
            Utilities.Interface.Copy.CopyObject(source, this);
        }

        #endregion IMESCopy
    }
}
