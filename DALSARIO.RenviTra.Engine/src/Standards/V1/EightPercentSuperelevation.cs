/*
 * Builds a fixed table of superelevation values for an 8% maximum rate, keyed first by design
 * speed and then by curve radius. The static constructor calls BuildTable once, and the finished
 * dictionary is stored in a readonly static field. Every instance returns that same dictionary
 * through Data, together with the table identifier and the 0.08 ceiling. The class does no lookup,
 * interpolation or range checking of its own. Callers choose a speed key and then a radius key,
 * and read the treatment and runoff lengths from the row they get back.
 */
using System.Collections.Generic;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Parameters.Road;
// ReSharper disable All
namespace DALSARIO.RenviTra.Engine.Standards.V1;

/// <summary>
/// This is the lookup table for the standard with an 8% maximum rate. For each design speed, a
/// curve radius maps to one of three treatments: NC keeps normal crown, RC removes the crown, and
/// Value applies a fixed rate e. Value rows and RC rows also carry runoff lengths for two-lane and
/// four-lane roads. NC rows set only DesignRadius and eType, so e, L2Lanes and L4Lanes keep their
/// default values.
/// </summary>
public class EightPercentSuperelevation : ISuperelevationStandards
{
   /// <summary>
   /// This identifies which published table the rows below reproduce. Code that picks a standard by
   /// this value expects the data to match it.
   /// </summary>
   public SuperETableStandards SuperETableStandards { get; } = SuperETableStandards.EightPercent;
   
   /// <summary>
   /// This is the upper bound for every e in the table. The sharpest radius listed for a speed
   /// carries e at or just under 0.08; for example, speed 30 at radius 30 gives 0.08, and speed 90
   /// at radius 400 gives 0.075. Rows with a tighter radius than the last one listed are not
   /// present at all.
   /// </summary>
   public double MaxSuperelevation { get; } = 0.08;
   
   /// <summary>
   /// The outer key is the design speed, as 20 through 130 in steps of 10. The inner key is the
   /// curve radius. Dictionary.Add rejects a repeated speed, so each speed appears exactly once.
   /// </summary>
   private static readonly Dictionary<int, SortedList<double, SuperevelationTableItem>> _data;

   /// <summary>
   /// This returns the shared static dictionary itself, not a copy. Anything a caller adds, removes
   /// or edits in it changes the table for every instance of this standard.
   /// </summary>
   public Dictionary<int, SortedList<double, SuperevelationTableItem>> Data => _data;
   /// <summary>
   /// C# runs this before any instance is created, so Data can only be read after the table exists
   /// and never returns an unassigned field. Because the field is readonly, this is the only place
   /// outside a field initializer that can assign it.
   /// </summary>
   static EightPercentSuperelevation()
   {
      // The type initializer runs once per AppDomain, and the runtime makes it thread-safe, so
      // every instance shares one table. If BuildTable throws, for example on a duplicate key, the
      // runtime wraps the error in a TypeInitializationException. After that the class cannot be
      // used for the rest of the process.
      _data = BuildTable();
   }

   /// <summary>
   /// Each entry sets DesignRadius equal to its list key, so an item still knows its radius when it
   /// is handed out on its own. When you edit a row, change the key and DesignRadius together.
   /// </summary>
   private static Dictionary<int, SortedList<double, SuperevelationTableItem>> BuildTable()
   {
      // This local shadows the static field on purpose. The table is assembled here and only
      // assigned to the field once it is complete.
      Dictionary<int, SortedList<double, SuperevelationTableItem>> _data = new();


      // A SortedList keeps its keys in ascending order, whatever order the initializer lists them
      // in. Index 0 is therefore the smallest radius, here 20, and the last index is 7000. Any
      // lookup by index or binary search relies on that ascending order, not on the descending
      // order written below. Adding a radius key twice throws an ArgumentException during type
      // initialization.
      _data.Add(20, new SortedList<double, SuperevelationTableItem>
      { 
        {7000, new SuperevelationTableItem{DesignRadius = 7000, eType = SuperelevationValueType.NC}},
        {5000, new SuperevelationTableItem{DesignRadius = 5000, eType = SuperelevationValueType.NC}},
        {3000, new SuperevelationTableItem{DesignRadius = 3000, eType = SuperelevationValueType.NC}},
        {2500, new SuperevelationTableItem{DesignRadius = 2500, eType = SuperelevationValueType.NC}},
        {2000, new SuperevelationTableItem{DesignRadius = 2000, eType = SuperelevationValueType.NC}},
        {1500, new SuperevelationTableItem{DesignRadius = 1500, eType = SuperelevationValueType.NC}},
        {1400, new SuperevelationTableItem{DesignRadius = 1400, eType = SuperelevationValueType.NC}},
        {1300, new SuperevelationTableItem{DesignRadius = 1300, eType = SuperelevationValueType.NC}},
        {1200, new SuperevelationTableItem{DesignRadius = 1200, eType = SuperelevationValueType.NC}},
        {1000, new SuperevelationTableItem{DesignRadius = 1000, eType = SuperelevationValueType.NC}},
        {900, new SuperevelationTableItem{DesignRadius = 900, eType = SuperelevationValueType.NC}},
        {800, new SuperevelationTableItem{DesignRadius = 800, eType = SuperelevationValueType.NC}},
        {700, new SuperevelationTableItem{DesignRadius = 700, eType = SuperelevationValueType.NC}},
        {600, new SuperevelationTableItem{DesignRadius = 600, eType = SuperelevationValueType.NC}},
        {500, new SuperevelationTableItem{DesignRadius = 500, eType = SuperelevationValueType.NC}},
        {400, new SuperevelationTableItem{DesignRadius = 400, eType = SuperelevationValueType.NC}},
        {300, new SuperevelationTableItem{DesignRadius = 300, eType = SuperelevationValueType.NC}},
        {250, new SuperevelationTableItem{DesignRadius = 250, eType = SuperelevationValueType.NC}},
        {200, new SuperevelationTableItem{DesignRadius = 200, eType = SuperelevationValueType.NC}},
        {175, new SuperevelationTableItem{DesignRadius = 175, eType = SuperelevationValueType.RC,L2Lanes =  9, L4Lanes =  14}},
        {150, new SuperevelationTableItem{DesignRadius = 150, eType = SuperelevationValueType.RC,L2Lanes =  9, L4Lanes =  14}},
        {140, new SuperevelationTableItem{DesignRadius = 140, eType = SuperelevationValueType.RC,L2Lanes =  9, L4Lanes =  14}},
        {130, new SuperevelationTableItem{DesignRadius = 130, eType = SuperelevationValueType.Value,e = 0.022f, L2Lanes =  10, L4Lanes =  16}},
        {120, new SuperevelationTableItem{DesignRadius = 120, eType = SuperelevationValueType.Value,e = 0.023f, L2Lanes =  10, L4Lanes =  16}},
        {110, new SuperevelationTableItem{DesignRadius = 110, eType = SuperelevationValueType.Value,e = 0.025f, L2Lanes =  11, L4Lanes =  17}},
        {100, new SuperevelationTableItem{DesignRadius = 100, eType = SuperelevationValueType.Value,e = 0.027f, L2Lanes =  12, L4Lanes =  18}},
        {90, new SuperevelationTableItem{DesignRadius = 90, eType = SuperelevationValueType.Value,e = 0.030f, L2Lanes =  14, L4Lanes =  20}},
        {80, new SuperevelationTableItem{DesignRadius = 80, eType = SuperelevationValueType.Value,e = 0.033f, L2Lanes =  15, L4Lanes =  22}},
        {70, new SuperevelationTableItem{DesignRadius = 70, eType = SuperelevationValueType.Value,e = 0.036f, L2Lanes =  16, L4Lanes =  24}},
        {60, new SuperevelationTableItem{DesignRadius = 60, eType = SuperelevationValueType.Value,e = 0.041f, L2Lanes =  18, L4Lanes =  28}},
        {50, new SuperevelationTableItem{DesignRadius = 50, eType = SuperelevationValueType.Value,e = 0.046f, L2Lanes =  21, L4Lanes =  31}},
        {40, new SuperevelationTableItem{DesignRadius = 40, eType = SuperelevationValueType.Value,e = 0.052f, L2Lanes =  23, L4Lanes =  35}},
        {30, new SuperevelationTableItem{DesignRadius = 30, eType = SuperelevationValueType.Value,e = 0.059f, L2Lanes =  27, L4Lanes =  40}},
        {20, new SuperevelationTableItem{DesignRadius = 20, eType = SuperelevationValueType.Value,e = 0.071f, L2Lanes =  32, L4Lanes =  48}},
      });

      // At speed 30, the rows switch from NC to RC below radius 500, and to a fixed rate from 250
      // downward. Worked example: radius 100 gives e = 0.050, with a runoff of 24 for two lanes
      // and 36 for four lanes. The four-lane length is about 1.5 times the two-lane one, since 24
      // × 1.5 = 36.
      _data.Add(30, new SortedList<double, SuperevelationTableItem>
      {
        {7000, new SuperevelationTableItem{DesignRadius = 7000, eType = SuperelevationValueType.NC}},
        {5000, new SuperevelationTableItem{DesignRadius = 5000, eType = SuperelevationValueType.NC}},
        {3000, new SuperevelationTableItem{DesignRadius = 3000, eType = SuperelevationValueType.NC}},
        {2500, new SuperevelationTableItem{DesignRadius = 2500, eType = SuperelevationValueType.NC}},
        {2000, new SuperevelationTableItem{DesignRadius = 2000, eType = SuperelevationValueType.NC}},
        {1500, new SuperevelationTableItem{DesignRadius = 1500, eType = SuperelevationValueType.NC}},
        {1400, new SuperevelationTableItem{DesignRadius = 1400, eType = SuperelevationValueType.NC}},
        {1300, new SuperevelationTableItem{DesignRadius = 1300, eType = SuperelevationValueType.NC}},
        {1200, new SuperevelationTableItem{DesignRadius = 1200, eType = SuperelevationValueType.NC}},
        {1000, new SuperevelationTableItem{DesignRadius = 1000, eType = SuperelevationValueType.NC}},
        {900, new SuperevelationTableItem{DesignRadius = 900, eType = SuperelevationValueType.NC}},
        {800, new SuperevelationTableItem{DesignRadius = 800, eType = SuperelevationValueType.NC}},
        {700, new SuperevelationTableItem{DesignRadius = 700, eType = SuperelevationValueType.NC}},
        {600, new SuperevelationTableItem{DesignRadius = 600, eType = SuperelevationValueType.NC}},
        {500, new SuperevelationTableItem{DesignRadius = 500, eType = SuperelevationValueType.NC}},
        {400, new SuperevelationTableItem{DesignRadius = 400, eType = SuperelevationValueType.RC,L2Lanes =  12, L4Lanes =  18}},
        {300, new SuperevelationTableItem{DesignRadius = 300, eType = SuperelevationValueType.RC,L2Lanes =  12, L4Lanes =  18}},
        {250, new SuperevelationTableItem{DesignRadius = 250, eType = SuperelevationValueType.Value,e = 0.025f, L2Lanes =  12, L4Lanes =  18}},
        {200, new SuperevelationTableItem{DesignRadius = 200, eType = SuperelevationValueType.Value,e = 0.030f, L2Lanes =  14, L4Lanes =  22}},
        {175, new SuperevelationTableItem{DesignRadius = 175, eType = SuperelevationValueType.Value,e = 0.034f, L2Lanes =  16, L4Lanes =  24}},
        {150, new SuperevelationTableItem{DesignRadius = 150, eType = SuperelevationValueType.Value,e = 0.038f, L2Lanes =  18, L4Lanes =  27}},
        {140, new SuperevelationTableItem{DesignRadius = 140, eType = SuperelevationValueType.Value,e = 0.040f, L2Lanes =  19, L4Lanes =  29}},
        {130, new SuperevelationTableItem{DesignRadius = 130, eType = SuperelevationValueType.Value,e = 0.042f, L2Lanes =  20, L4Lanes =  30}},
        {120, new SuperevelationTableItem{DesignRadius = 120, eType = SuperelevationValueType.Value,e = 0.044f, L2Lanes =  21, L4Lanes =  32}},
        {110, new SuperevelationTableItem{DesignRadius = 110, eType = SuperelevationValueType.Value,e = 0.047f, L2Lanes =  23, L4Lanes =  34}},
        {100, new SuperevelationTableItem{DesignRadius = 100, eType = SuperelevationValueType.Value,e = 0.050f, L2Lanes =  24, L4Lanes =  36}},
        {90, new SuperevelationTableItem{DesignRadius = 90, eType = SuperelevationValueType.Value,e = 0.052f, L2Lanes =  25, L4Lanes =  37}},
        {80, new SuperevelationTableItem{DesignRadius = 80, eType = SuperelevationValueType.Value,e = 0.055f, L2Lanes =  26, L4Lanes =  40}},
        {70, new SuperevelationTableItem{DesignRadius = 70, eType = SuperelevationValueType.Value,e = 0.059f, L2Lanes =  28, L4Lanes =  42}},
        {60, new SuperevelationTableItem{DesignRadius = 60, eType = SuperelevationValueType.Value,e = 0.064f, L2Lanes =  31, L4Lanes =  46}},
        {50, new SuperevelationTableItem{DesignRadius = 50, eType = SuperelevationValueType.Value,e = 0.069f, L2Lanes =  33, L4Lanes =  50}},
        {40, new SuperevelationTableItem{DesignRadius = 40, eType = SuperelevationValueType.Value,e = 0.075f, L2Lanes =  36, L4Lanes =  54}},
        {30, new SuperevelationTableItem{DesignRadius = 30, eType = SuperelevationValueType.Value,e = 0.08f, L2Lanes =  38, L4Lanes =  58}},
      });

      // At speed 40, RC covers radii 700 to 500, and the fixed rate reaches 0.08 at radius 50, the
      // smallest radius listed for this speed.
      _data.Add(40, new SortedList<double, SuperevelationTableItem>
      {
        {7000, new SuperevelationTableItem{DesignRadius = 7000, eType = SuperelevationValueType.NC}},
        {5000, new SuperevelationTableItem{DesignRadius = 5000, eType = SuperelevationValueType.NC}},
        {3000, new SuperevelationTableItem{DesignRadius = 3000, eType = SuperelevationValueType.NC}},
        {2500, new SuperevelationTableItem{DesignRadius = 2500, eType = SuperelevationValueType.NC}},
        {2000, new SuperevelationTableItem{DesignRadius = 2000, eType = SuperelevationValueType.NC}},
        {1500, new SuperevelationTableItem{DesignRadius = 1500, eType = SuperelevationValueType.NC}},
        {1400, new SuperevelationTableItem{DesignRadius = 1400, eType = SuperelevationValueType.NC}},
        {1300, new SuperevelationTableItem{DesignRadius = 1300, eType = SuperelevationValueType.NC}},
        {1200, new SuperevelationTableItem{DesignRadius = 1200, eType = SuperelevationValueType.NC}},
        {1000, new SuperevelationTableItem{DesignRadius = 1000, eType = SuperelevationValueType.NC}},
        {900, new SuperevelationTableItem{DesignRadius = 900, eType = SuperelevationValueType.NC}},
        {800, new SuperevelationTableItem{DesignRadius = 800, eType = SuperelevationValueType.NC}},
        {700, new SuperevelationTableItem{DesignRadius = 700, eType = SuperelevationValueType.RC,L2Lanes =  13, L4Lanes =  20}},
        {600, new SuperevelationTableItem{DesignRadius = 600, eType = SuperelevationValueType.RC,L2Lanes =  13, L4Lanes =  20}},
        {500, new SuperevelationTableItem{DesignRadius = 500, eType = SuperelevationValueType.RC,L2Lanes =  13, L4Lanes =  20}},
        {400, new SuperevelationTableItem{DesignRadius = 400, eType = SuperelevationValueType.Value,e = 0.027f, L2Lanes =  14, L4Lanes =  21}},
        {300, new SuperevelationTableItem{DesignRadius = 300, eType = SuperelevationValueType.Value,e = 0.034f, L2Lanes =  17, L4Lanes =  26}},
        {250, new SuperevelationTableItem{DesignRadius = 250, eType = SuperelevationValueType.Value,e = 0.040f, L2Lanes =  21, L4Lanes =  31}},
        {200, new SuperevelationTableItem{DesignRadius = 200, eType = SuperelevationValueType.Value,e = 0.046f, L2Lanes =  24, L4Lanes =  35}},
        {175, new SuperevelationTableItem{DesignRadius = 175, eType = SuperelevationValueType.Value,e = 0.050f, L2Lanes =  26, L4Lanes =  39}},
        {150, new SuperevelationTableItem{DesignRadius = 150, eType = SuperelevationValueType.Value,e = 0.054f, L2Lanes =  28, L4Lanes =  42}},
        {140, new SuperevelationTableItem{DesignRadius = 140, eType = SuperelevationValueType.Value,e = 0.056f, L2Lanes =  29, L4Lanes =  43}},
        {130, new SuperevelationTableItem{DesignRadius = 130, eType = SuperelevationValueType.Value,e = 0.058f, L2Lanes =  30, L4Lanes =  45}},
        {120, new SuperevelationTableItem{DesignRadius = 120, eType = SuperelevationValueType.Value,e = 0.060f, L2Lanes =  31, L4Lanes =  46}},
        {110, new SuperevelationTableItem{DesignRadius = 110, eType = SuperelevationValueType.Value,e = 0.063f, L2Lanes =  32, L4Lanes =  49}},
        {100, new SuperevelationTableItem{DesignRadius = 100, eType = SuperelevationValueType.Value,e = 0.066f, L2Lanes =  34, L4Lanes =  51}},
        {90, new SuperevelationTableItem{DesignRadius = 90, eType = SuperelevationValueType.Value,e = 0.069f, L2Lanes =  35, L4Lanes =  53}},
        {80, new SuperevelationTableItem{DesignRadius = 80, eType = SuperelevationValueType.Value,e = 0.072f, L2Lanes =  37, L4Lanes =  56}},
        {70, new SuperevelationTableItem{DesignRadius = 70, eType = SuperelevationValueType.Value,e = 0.075f, L2Lanes =  39, L4Lanes =  58}},
        {60, new SuperevelationTableItem{DesignRadius = 60, eType = SuperelevationValueType.Value,e = 0.078f, L2Lanes =  40, L4Lanes =  60}},
        {50, new SuperevelationTableItem{DesignRadius = 50, eType = SuperelevationValueType.Value,e = 0.08f, L2Lanes =  41, L4Lanes =  62}},
      });

      // At speed 50, the RC band widens to radii 1000 through 700. The rate rises from 0.026 at
      // 600 to 0.08 at 80. The rows at 90 and 80 share the same lengths, 44 and 66.
      _data.Add(50, new SortedList<double, SuperevelationTableItem>
      {
        {7000, new SuperevelationTableItem{DesignRadius = 7000, eType = SuperelevationValueType.NC}},
        {5000, new SuperevelationTableItem{DesignRadius = 5000, eType = SuperelevationValueType.NC}},
        {3000, new SuperevelationTableItem{DesignRadius = 3000, eType = SuperelevationValueType.NC}},
        {2500, new SuperevelationTableItem{DesignRadius = 2500, eType = SuperelevationValueType.NC}},
        {2000, new SuperevelationTableItem{DesignRadius = 2000, eType = SuperelevationValueType.NC}},
        {1500, new SuperevelationTableItem{DesignRadius = 1500, eType = SuperelevationValueType.NC}},
        {1400, new SuperevelationTableItem{DesignRadius = 1400, eType = SuperelevationValueType.NC}},
        {1300, new SuperevelationTableItem{DesignRadius = 1300, eType = SuperelevationValueType.NC}},
        {1200, new SuperevelationTableItem{DesignRadius = 1200, eType = SuperelevationValueType.NC}},
        {1000, new SuperevelationTableItem{DesignRadius = 1000, eType = SuperelevationValueType.RC,L2Lanes =  14, L4Lanes =  21}},
        {900, new SuperevelationTableItem{DesignRadius = 900, eType = SuperelevationValueType.RC,L2Lanes =  14, L4Lanes =  21}},
        {800, new SuperevelationTableItem{DesignRadius = 800, eType = SuperelevationValueType.RC,L2Lanes =  14, L4Lanes =  21}},
        {700, new SuperevelationTableItem{DesignRadius = 700, eType = SuperelevationValueType.RC,L2Lanes =  14, L4Lanes =  21}},
        {600, new SuperevelationTableItem{DesignRadius = 600, eType = SuperelevationValueType.Value,e = 0.026f, L2Lanes =  14, L4Lanes =  21}},
        {500, new SuperevelationTableItem{DesignRadius = 500, eType = SuperelevationValueType.Value,e = 0.030f, L2Lanes =  17, L4Lanes =  25}},
        {400, new SuperevelationTableItem{DesignRadius = 400, eType = SuperelevationValueType.Value,e = 0.036f, L2Lanes =  20, L4Lanes =  30}},
        {300, new SuperevelationTableItem{DesignRadius = 300, eType = SuperelevationValueType.Value,e = 0.045f, L2Lanes =  25, L4Lanes =  37}},
        {250, new SuperevelationTableItem{DesignRadius = 250, eType = SuperelevationValueType.Value,e = 0.051f, L2Lanes =  28, L4Lanes =  42}},
        {200, new SuperevelationTableItem{DesignRadius = 200, eType = SuperelevationValueType.Value,e = 0.058f, L2Lanes =  32, L4Lanes =  48}},
        {175, new SuperevelationTableItem{DesignRadius = 175, eType = SuperelevationValueType.Value,e = 0.062f, L2Lanes =  34, L4Lanes =  52}},
        {150, new SuperevelationTableItem{DesignRadius = 150, eType = SuperelevationValueType.Value,e = 0.067f, L2Lanes =  37, L4Lanes =  56}},
        {140, new SuperevelationTableItem{DesignRadius = 140, eType = SuperelevationValueType.Value,e = 0.069f, L2Lanes =  38, L4Lanes =  57}},
        {130, new SuperevelationTableItem{DesignRadius = 130, eType = SuperelevationValueType.Value,e = 0.071f, L2Lanes =  39, L4Lanes =  59}},
        {120, new SuperevelationTableItem{DesignRadius = 120, eType = SuperelevationValueType.Value,e = 0.074f, L2Lanes =  41, L4Lanes =  61}},
        {110, new SuperevelationTableItem{DesignRadius = 110, eType = SuperelevationValueType.Value,e = 0.076f, L2Lanes =  42, L4Lanes =  63}},
        {100, new SuperevelationTableItem{DesignRadius = 100, eType = SuperelevationValueType.Value,e = 0.078f, L2Lanes =  43, L4Lanes =  65}},
        {90, new SuperevelationTableItem{DesignRadius = 90, eType = SuperelevationValueType.Value,e = 0.079f, L2Lanes =  44, L4Lanes =  66}},
        {80, new SuperevelationTableItem{DesignRadius = 80, eType = SuperelevationValueType.Value,e = 0.08f, L2Lanes =  44, L4Lanes =  66}},
      });

      // Worked example at speed 60, radius 300: e = 0.047, with L2Lanes 28 and L4Lanes 42, which
      // is 28 × 1.5. Radii from 1500 to 800 use RC with lengths of 15 and 23.
      _data.Add(60, new SortedList<double, SuperevelationTableItem>
      {
        {7000, new SuperevelationTableItem{DesignRadius = 7000, eType = SuperelevationValueType.NC}},
        {5000, new SuperevelationTableItem{DesignRadius = 5000, eType = SuperelevationValueType.NC}},
        {3000, new SuperevelationTableItem{DesignRadius = 3000, eType = SuperelevationValueType.NC}},
        {2500, new SuperevelationTableItem{DesignRadius = 2500, eType = SuperelevationValueType.NC}},
        {2000, new SuperevelationTableItem{DesignRadius = 2000, eType = SuperelevationValueType.NC}},
        {1500, new SuperevelationTableItem{DesignRadius = 1500, eType = SuperelevationValueType.RC,L2Lanes =  15, L4Lanes =  23}},
        {1400, new SuperevelationTableItem{DesignRadius = 1400, eType = SuperelevationValueType.RC,L2Lanes =  15, L4Lanes =  23}},
        {1300, new SuperevelationTableItem{DesignRadius = 1300, eType = SuperelevationValueType.RC,L2Lanes =  15, L4Lanes =  23}},
        {1200, new SuperevelationTableItem{DesignRadius = 1200, eType = SuperelevationValueType.RC,L2Lanes =  15, L4Lanes =  23}},
        {1000, new SuperevelationTableItem{DesignRadius = 1000, eType = SuperelevationValueType.RC,L2Lanes =  15, L4Lanes =  23}},
        {900, new SuperevelationTableItem{DesignRadius = 900, eType = SuperelevationValueType.RC,L2Lanes =  15, L4Lanes =  23}},
        {800, new SuperevelationTableItem{DesignRadius = 800, eType = SuperelevationValueType.RC,L2Lanes =  15, L4Lanes =  23}},
        {700, new SuperevelationTableItem{DesignRadius = 700, eType = SuperelevationValueType.Value,e = 0.027f, L2Lanes =  15, L4Lanes =  23}},
        {600, new SuperevelationTableItem{DesignRadius = 600, eType = SuperelevationValueType.Value,e = 0.030f, L2Lanes =  18, L4Lanes =  27}},
        {500, new SuperevelationTableItem{DesignRadius = 500, eType = SuperelevationValueType.Value,e = 0.034f, L2Lanes =  20, L4Lanes =  31}},
        {400, new SuperevelationTableItem{DesignRadius = 400, eType = SuperelevationValueType.Value,e = 0.039f, L2Lanes =  23, L4Lanes =  35}},
        {300, new SuperevelationTableItem{DesignRadius = 300, eType = SuperelevationValueType.Value,e = 0.047f, L2Lanes =  28, L4Lanes =  42}},
        {250, new SuperevelationTableItem{DesignRadius = 250, eType = SuperelevationValueType.Value,e = 0.056f, L2Lanes =  34, L4Lanes =  50}},
        {200, new SuperevelationTableItem{DesignRadius = 200, eType = SuperelevationValueType.Value,e = 0.062f, L2Lanes =  37, L4Lanes =  56}},
        {175, new SuperevelationTableItem{DesignRadius = 175, eType = SuperelevationValueType.Value,e = 0.07f, L2Lanes =  42, L4Lanes =  63}},
        {150, new SuperevelationTableItem{DesignRadius = 150, eType = SuperelevationValueType.Value,e = 0.074f, L2Lanes =  44, L4Lanes =  67}},
        {140, new SuperevelationTableItem{DesignRadius = 140, eType = SuperelevationValueType.Value,e = 0.078f, L2Lanes =  47, L4Lanes =  70}},
        {130, new SuperevelationTableItem{DesignRadius = 130, eType = SuperelevationValueType.Value,e = 0.079f, L2Lanes =  47, L4Lanes =  71}},
        {120, new SuperevelationTableItem{DesignRadius = 120, eType = SuperelevationValueType.Value,e = 0.08f, L2Lanes =  48, L4Lanes =  72}},
      });

      // At speed 70, NC stops at 2000, RC spans 1500 to 1200, and the rate reaches 0.08 at radius
      // 175.
      _data.Add(70, new SortedList<double, SuperevelationTableItem>
      {
        {7000, new SuperevelationTableItem{DesignRadius = 7000, eType = SuperelevationValueType.NC}},
        {5000, new SuperevelationTableItem{DesignRadius = 5000, eType = SuperelevationValueType.NC}},
        {3000, new SuperevelationTableItem{DesignRadius = 3000, eType = SuperelevationValueType.NC}},
        {2500, new SuperevelationTableItem{DesignRadius = 2500, eType = SuperelevationValueType.NC}},
        {2000, new SuperevelationTableItem{DesignRadius = 2000, eType = SuperelevationValueType.NC}},
        {1500, new SuperevelationTableItem{DesignRadius = 1500, eType = SuperelevationValueType.RC,L2Lanes =  17, L4Lanes =  25}},
        {1400, new SuperevelationTableItem{DesignRadius = 1400, eType = SuperelevationValueType.RC,L2Lanes =  17, L4Lanes =  25}},
        {1300, new SuperevelationTableItem{DesignRadius = 1300, eType = SuperelevationValueType.RC,L2Lanes =  17, L4Lanes =  25}},
        {1200, new SuperevelationTableItem{DesignRadius = 1200, eType = SuperelevationValueType.RC,L2Lanes =  17, L4Lanes =  25}},
        {1000, new SuperevelationTableItem{DesignRadius = 1000, eType = SuperelevationValueType.Value,e = 0.028f, L2Lanes =  18, L4Lanes =  27}},
        {900, new SuperevelationTableItem{DesignRadius = 900, eType = SuperelevationValueType.Value,e = 0.031f, L2Lanes =  20, L4Lanes =  30}},
        {800, new SuperevelationTableItem{DesignRadius = 800, eType = SuperelevationValueType.Value,e = 0.034f, L2Lanes =  22, L4Lanes =  33}},
        {700, new SuperevelationTableItem{DesignRadius = 700, eType = SuperelevationValueType.Value,e = 0.038f, L2Lanes =  25, L4Lanes =  37}},
        {600, new SuperevelationTableItem{DesignRadius = 600, eType = SuperelevationValueType.Value,e = 0.043f, L2Lanes =  28, L4Lanes =  42}},
        {500, new SuperevelationTableItem{DesignRadius = 500, eType = SuperelevationValueType.Value,e = 0.049f, L2Lanes =  32, L4Lanes =  48}},
        {400, new SuperevelationTableItem{DesignRadius = 400, eType = SuperelevationValueType.Value,e = 0.057f, L2Lanes =  37, L4Lanes =  56}},
        {300, new SuperevelationTableItem{DesignRadius = 300, eType = SuperelevationValueType.Value,e = 0.067f, L2Lanes =  44, L4Lanes =  66}},
        {250, new SuperevelationTableItem{DesignRadius = 250, eType = SuperelevationValueType.Value,e = 0.074f, L2Lanes =  48, L4Lanes =  73}},
        {200, new SuperevelationTableItem{DesignRadius = 200, eType = SuperelevationValueType.Value,e = 0.079f, L2Lanes =  52, L4Lanes =  78}},
        {175, new SuperevelationTableItem{DesignRadius = 175, eType = SuperelevationValueType.Value,e = 0.08f, L2Lanes =  52, L4Lanes =  79}},
      });

      // At speed 80, RC covers radii 2000 to 1400. The smallest radius listed is 250, with e =
      // 0.079, so this speed never records exactly 0.08.
      _data.Add(80, new SortedList<double, SuperevelationTableItem>
      {
        {7000, new SuperevelationTableItem{DesignRadius = 7000, eType = SuperelevationValueType.NC}},
        {5000, new SuperevelationTableItem{DesignRadius = 5000, eType = SuperelevationValueType.NC}},
        {3000, new SuperevelationTableItem{DesignRadius = 3000, eType = SuperelevationValueType.NC}},
        {2500, new SuperevelationTableItem{DesignRadius = 2500, eType = SuperelevationValueType.NC}},
        {2000, new SuperevelationTableItem{DesignRadius = 2000, eType = SuperelevationValueType.RC,L2Lanes =  18, L4Lanes =  27}},
        {1500, new SuperevelationTableItem{DesignRadius = 1500, eType = SuperelevationValueType.RC,L2Lanes =  18, L4Lanes =  27}},
        {1400, new SuperevelationTableItem{DesignRadius = 1400, eType = SuperelevationValueType.RC,L2Lanes =  18, L4Lanes =  27}},
        {1300, new SuperevelationTableItem{DesignRadius = 1300, eType = SuperelevationValueType.Value,e = 0.027f, L2Lanes =  19, L4Lanes =  29}},
        {1200, new SuperevelationTableItem{DesignRadius = 1200, eType = SuperelevationValueType.Value,e = 0.029f, L2Lanes =  21, L4Lanes =  31}},
        {1000, new SuperevelationTableItem{DesignRadius = 1000, eType = SuperelevationValueType.Value,e = 0.034f, L2Lanes =  24, L4Lanes =  37}},
        {900, new SuperevelationTableItem{DesignRadius = 900, eType = SuperelevationValueType.Value,e = 0.037f, L2Lanes =  27, L4Lanes =  40}},
        {800, new SuperevelationTableItem{DesignRadius = 800, eType = SuperelevationValueType.Value,e = 0.041f, L2Lanes =  30, L4Lanes =  44}},
        {700, new SuperevelationTableItem{DesignRadius = 700, eType = SuperelevationValueType.Value,e = 0.045f, L2Lanes =  32, L4Lanes =  49}},
        {600, new SuperevelationTableItem{DesignRadius = 600, eType = SuperelevationValueType.Value,e = 0.051f, L2Lanes =  37, L4Lanes =  55}},
        {500, new SuperevelationTableItem{DesignRadius = 500, eType = SuperelevationValueType.Value,e = 0.058f, L2Lanes =  42, L4Lanes =  63}},
        {400, new SuperevelationTableItem{DesignRadius = 400, eType = SuperelevationValueType.Value,e = 0.066f, L2Lanes =  48, L4Lanes =  71}},
        {300, new SuperevelationTableItem{DesignRadius = 300, eType = SuperelevationValueType.Value,e = 0.076f, L2Lanes =  55, L4Lanes =  82}},
        {250, new SuperevelationTableItem{DesignRadius = 250, eType = SuperelevationValueType.Value,e = 0.079f, L2Lanes =  57, L4Lanes =  85}},
      });

      // From speed 90 on, the rows use the expanded layout; the data has the same shape as above.
      // The smallest radius listed is 400, at e = 0.075.
      _data.Add(90, new SortedList<double, SuperevelationTableItem>
      {
        { 
          7000,
          new SuperevelationTableItem
          {
            DesignRadius = 7000,
            eType = SuperelevationValueType.NC,
          }
        },
        {
          5000,
          new SuperevelationTableItem
          {
            DesignRadius = 5000,
            eType = SuperelevationValueType.NC,
          }
        },
        {
          3000,
          new SuperevelationTableItem
          {
            DesignRadius = 3000,
            eType = SuperelevationValueType.NC,
          }
        },
        {
          2500,
          new SuperevelationTableItem
          {
            DesignRadius = 2500,
            eType = SuperelevationValueType.RC,
            L2Lanes = 19,
            L4Lanes = 29,
          }
        },
        {
          2000,
          new SuperevelationTableItem
          {
            DesignRadius = 2000,
            eType = SuperelevationValueType.RC,
            L2Lanes = 19,
            L4Lanes = 29,
          }
        },
        {
          1500,
          new SuperevelationTableItem
          {
            DesignRadius = 1500,
            eType = SuperelevationValueType.Value,
            e = 0.028f,
            L2Lanes = 21,
            L4Lanes = 32,
          }
        },
        {
          1400,
          new SuperevelationTableItem
          {
            DesignRadius = 1400,
            eType = SuperelevationValueType.Value,
            e = 0.030f,
            L2Lanes = 23,
            L4Lanes = 33,
          }
        },
        {
          1300,
          new SuperevelationTableItem
          {
            DesignRadius = 1300,
            eType = SuperelevationValueType.Value,
            e = 0.032f,
            L2Lanes = 25,
            L4Lanes = 37,
          }
        },
        {
          1200,
          new SuperevelationTableItem
          {
            DesignRadius = 1200,
            eType = SuperelevationValueType.Value,
            e = 0.034f,
            L2Lanes = 26,
            L4Lanes = 39,
          }
        },
        {
          1000,
          new SuperevelationTableItem
          {
            DesignRadius = 1000,
            eType = SuperelevationValueType.Value,
            e = 0.040f,
            L2Lanes = 31,
            L4Lanes = 46,
          }
        },
        {
          900,
          new SuperevelationTableItem
          {
            DesignRadius = 900,
            eType = SuperelevationValueType.Value,
            e = 0.044f,
            L2Lanes = 34,
            L4Lanes = 51,
          }
        },
        {
          800,
          new SuperevelationTableItem
          {
            DesignRadius = 800,
            eType = SuperelevationValueType.Value,
            e = 0.048f,
            L2Lanes = 37,
            L4Lanes = 55,
          }
        },
        {
          700,
          new SuperevelationTableItem
          {
            DesignRadius = 700,
            eType = SuperelevationValueType.Value,
            e = 0.053f,
            L2Lanes = 41,
            L4Lanes = 61,
          }
        },
        {
          600,
          new SuperevelationTableItem
          {
            DesignRadius = 600,
            eType = SuperelevationValueType.Value,
            e = 0.060f,
            L2Lanes = 46,
            L4Lanes = 69,
          }
        },
        {
          500,
          new SuperevelationTableItem
          {
            DesignRadius = 500,
            eType = SuperelevationValueType.Value,
            e = 0.067f,
            L2Lanes = 51,
            L4Lanes = 77,
          }
        },
        {
          400,
          new SuperevelationTableItem
          {
            DesignRadius = 400,
            eType = SuperelevationValueType.Value,
            e = 0.075f,
            L2Lanes = 57,
            L4Lanes = 88,
          }
        },
      });

      // At speed 100, RC starts at radius 3000, and the rate reaches 0.080 at radius 400.
      _data.Add(100, new SortedList<double, SuperevelationTableItem>
      {
        { 
          7000,
          new SuperevelationTableItem
          {
            DesignRadius = 7000,
            eType = SuperelevationValueType.NC,
          }
        },
        {
          5000,
          new SuperevelationTableItem
          {
            DesignRadius = 5000,
            eType = SuperelevationValueType.NC,
          }
        },
        {
          3000,
          new SuperevelationTableItem
          {
            DesignRadius = 3000,
            eType = SuperelevationValueType.RC,
            L2Lanes = 21,
            L4Lanes = 32,
          }
        },
        {
          2500,
          new SuperevelationTableItem
          {
            DesignRadius = 2500,
            eType = SuperelevationValueType.RC,
            L2Lanes = 21,
            L4Lanes = 32,
          }
        },
        {
          2000,
          new SuperevelationTableItem
          {
            DesignRadius = 2000,
            eType = SuperelevationValueType.Value,
            e = 0.026f,
            L2Lanes = 21,
            L4Lanes = 32,
          }
        },
        {
          1500,
          new SuperevelationTableItem
          {
            DesignRadius = 1500,
            eType = SuperelevationValueType.Value,
            e = 0.034f,
            L2Lanes = 28,
            L4Lanes = 42,
          }
        },
        {
          1400,
          new SuperevelationTableItem
          {
            DesignRadius = 1400,
            eType = SuperelevationValueType.Value,
            e = 0.036f,
            L2Lanes = 29,
            L4Lanes = 44,
          }
        },
        {
          1300,
          new SuperevelationTableItem
          {
            DesignRadius = 1300,
            eType = SuperelevationValueType.Value,
            e = 0.038f,
            L2Lanes = 31,
            L4Lanes = 47,
          }
        },
        {
          1200,
          new SuperevelationTableItem
          {
            DesignRadius = 1200,
            eType = SuperelevationValueType.Value,
            e = 0.041f,
            L2Lanes = 34,
            L4Lanes = 50,
          }
        },
        {
          1000,
          new SuperevelationTableItem
          {
            DesignRadius = 1000,
            eType = SuperelevationValueType.Value,
            e = 0.048f,
            L2Lanes = 39,
            L4Lanes = 59,
          }
        },
        {
          900,
          new SuperevelationTableItem
          {
            DesignRadius = 900,
            eType = SuperelevationValueType.Value,
            e = 0.052f,
            L2Lanes = 43,
            L4Lanes = 64,
          }
        },
        {
          800,
          new SuperevelationTableItem
          {
            DesignRadius = 800,
            eType = SuperelevationValueType.Value,
            e = 0.057f,
            L2Lanes = 47,
            L4Lanes = 70,
          }
        },
        {
          700,
          new SuperevelationTableItem
          {
            DesignRadius = 700,
            eType = SuperelevationValueType.Value,
            e = 0.063f,
            L2Lanes = 52,
            L4Lanes = 77,
          }
        },
        {
          600,
          new SuperevelationTableItem
          {
            DesignRadius = 600,
            eType = SuperelevationValueType.Value,
            e = 0.069f,
            L2Lanes = 57,
            L4Lanes = 85,
          }
        },
        {
          500,
          new SuperevelationTableItem
          {
            DesignRadius = 500,
            eType = SuperelevationValueType.Value,
            e = 0.076f,
            L2Lanes = 62,
            L4Lanes = 93,
          }
        },
        {
          400,
          new SuperevelationTableItem
          {
            DesignRadius = 400,
            eType = SuperelevationValueType.Value,
            e = 0.080f,
            L2Lanes = 65,
            L4Lanes = 98,
          }
        },
      });

      // At speed 110, the rows mirror those for 100 with higher rates. Radius 500 reaches 0.080,
      // with runoffs of 70 and 105.
      _data.Add(110, new SortedList<double, SuperevelationTableItem>
      {
        {
          7000,
          new SuperevelationTableItem
          {
            DesignRadius = 7000,
            eType = SuperelevationValueType.NC,
          }
        },
        {
          5000,
          new SuperevelationTableItem
          {
            DesignRadius = 5000,
            eType = SuperelevationValueType.NC,
          }
        },
        {
          3000,
          new SuperevelationTableItem
          {
            DesignRadius = 3000,
            eType = SuperelevationValueType.RC,
            L2Lanes = 22,
            L4Lanes = 33,
          }
        },
        {
          2500,
          new SuperevelationTableItem
          {
            DesignRadius = 2500,
            eType = SuperelevationValueType.RC,
            L2Lanes = 22,
            L4Lanes = 33,
          }
        },
        {
          2000,
          new SuperevelationTableItem
          {
            DesignRadius = 2000,
            eType = SuperelevationValueType.Value,
            e = 0.030f,
            L2Lanes = 26,
            L4Lanes = 40,
          }
        },
        {
          1500,
          new SuperevelationTableItem
          {
            DesignRadius = 1500,
            eType = SuperelevationValueType.Value,
            e = 0.039f,
            L2Lanes = 34,
            L4Lanes = 51,
          }
        },
        {
          1400,
          new SuperevelationTableItem
          {
            DesignRadius = 1400,
            eType = SuperelevationValueType.Value,
            e = 0.041f,
            L2Lanes = 36,
            L4Lanes = 54,
          }
        },
        {
          1300,
          new SuperevelationTableItem
          {
            DesignRadius = 1300,
            eType = SuperelevationValueType.Value,
            e = 0.044f,
            L2Lanes = 39,
            L4Lanes = 58,
          }
        },
        {
          1200,
          new SuperevelationTableItem
          {
            DesignRadius = 1200,
            eType = SuperelevationValueType.Value,
            e = 0.047f,
            L2Lanes = 41,
            L4Lanes = 62,
          }
        },
        {
          1000,
          new SuperevelationTableItem
          {
            DesignRadius = 1000,
            eType = SuperelevationValueType.Value,
            e = 0.055f,
            L2Lanes = 48,
            L4Lanes = 72,
          }
        },
        {
          900,
          new SuperevelationTableItem
          {
            DesignRadius = 900,
            eType = SuperelevationValueType.Value,
            e = 0.060f,
            L2Lanes = 53,
            L4Lanes = 79,
          }
        },
        {
          800,
          new SuperevelationTableItem
          {
            DesignRadius = 800,
            eType = SuperelevationValueType.Value,
            e = 0.066f,
            L2Lanes = 58,
            L4Lanes = 87,
          }
        },
        {
          700,
          new SuperevelationTableItem
          {
            DesignRadius = 700,
            eType = SuperelevationValueType.Value,
            e = 0.072f,
            L2Lanes = 63,
            L4Lanes = 95,
          }
        },
        {
          600,
          new SuperevelationTableItem
          {
            DesignRadius = 600,
            eType = SuperelevationValueType.Value,
            e = 0.077f,
            L2Lanes = 68,
            L4Lanes = 101,
          }
        },
        {
          500,
          new SuperevelationTableItem
          {
            DesignRadius = 500,
            eType = SuperelevationValueType.Value,
            e = 0.080f,
            L2Lanes = 70,
            L4Lanes = 105,
          }
        },
      });

      // At speed 120, only radius 3000 uses RC. The fixed rates begin at radius 2500, and 0.080 is
      // reached at radius 700.
      _data.Add(120, new SortedList<double, SuperevelationTableItem>
      {
        { 
          7000,
          new SuperevelationTableItem
          {
            DesignRadius = 7000,
            eType = SuperelevationValueType.NC,
          }
        },
        {
          5000,
          new SuperevelationTableItem
          {
            DesignRadius = 5000,
            eType = SuperelevationValueType.NC,
          }
        },
        {
          3000,
          new SuperevelationTableItem
          {
            DesignRadius = 3000,
            eType = SuperelevationValueType.RC,
            L2Lanes = 24,
            L4Lanes = 36,
          }
        },
        {
          2500,
          new SuperevelationTableItem
          {
            DesignRadius = 2500,
            eType = SuperelevationValueType.Value,
            e = 0.029f,
            L2Lanes = 27,
            L4Lanes = 41,
          }
        },
        {
          2000,
          new SuperevelationTableItem
          {
            DesignRadius = 2000,
            eType = SuperelevationValueType.Value,
            e = 0.035f,
            L2Lanes = 33,
            L4Lanes = 50,
          }
        },
        {
          1500,
          new SuperevelationTableItem
          {
            DesignRadius = 1500,
            eType = SuperelevationValueType.Value,
            e = 0.046f,
            L2Lanes = 44,
            L4Lanes = 65,
          }
        },
        {
          1400,
          new SuperevelationTableItem
          {
            DesignRadius = 1400,
            eType = SuperelevationValueType.Value,
            e = 0.049f,
            L2Lanes = 46,
            L4Lanes = 70,
          }
        },
        {
          1300,
          new SuperevelationTableItem
          {
            DesignRadius = 1300,
            eType = SuperelevationValueType.Value,
            e = 0.052f,
            L2Lanes = 49,
            L4Lanes = 74,
          }
        },
        {
          1200,
          new SuperevelationTableItem
          {
            DesignRadius = 1200,
            eType = SuperelevationValueType.Value,
            e = 0.056f,
            L2Lanes = 53,
            L4Lanes = 80,
          }
        },
        {
          1000,
          new SuperevelationTableItem
          {
            DesignRadius = 1000,
            eType = SuperelevationValueType.Value,
            e = 0.065f,
            L2Lanes = 62,
            L4Lanes = 92,
          }
        },
        {
          900,
          new SuperevelationTableItem
          {
            DesignRadius = 900,
            eType = SuperelevationValueType.Value,
            e = 0.071f,
            L2Lanes = 67,
            L4Lanes = 101,
          }
        },
        {
          800,
          new SuperevelationTableItem
          {
            DesignRadius = 800,
            eType = SuperelevationValueType.Value,
            e = 0.076f,
            L2Lanes = 72,
            L4Lanes = 108,
          }
        },
        {
          700,
          new SuperevelationTableItem
          {
            DesignRadius = 700,
            eType = SuperelevationValueType.Value,
            e = 0.080f,
            L2Lanes = 76,
            L4Lanes = 114,
          }
        },
      });

      // At speed 130, NC applies only at 7000, and RC already applies at 5000. The smallest radius
      // listed is 900, with e = 0.079.
      _data.Add(130, new SortedList<double, SuperevelationTableItem>
      {
        { 
          7000,
          new SuperevelationTableItem
          {
            DesignRadius = 7000,
            eType = SuperelevationValueType.NC,
          }
        },
        {
          5000,
          new SuperevelationTableItem
          {
            DesignRadius = 5000,
            eType = SuperelevationValueType.RC,
            L2Lanes = 21,
            L4Lanes = 31,
          }
        },
        {
          3000,
          new SuperevelationTableItem
          {
            DesignRadius = 3000,
            eType = SuperelevationValueType.Value,
            e = 0.026f,
            L2Lanes = 27,
            L4Lanes = 40,
          }
        },
        {
          2500,
          new SuperevelationTableItem
          {
            DesignRadius = 2500,
            eType = SuperelevationValueType.Value,
            e = 0.031f,
            L2Lanes = 32,
            L4Lanes = 48,
          }
        },
        {
          2000,
          new SuperevelationTableItem
          {
            DesignRadius = 2000,
            eType = SuperelevationValueType.Value,
            e = 0.039f,
            L2Lanes = 40,
            L4Lanes = 60,
          }
        },
        {
          1500,
          new SuperevelationTableItem
          {
            DesignRadius = 1500,
            eType = SuperelevationValueType.Value,
            e = 0.051f,
            L2Lanes = 52,
            L4Lanes = 79,
          }
        },
        {
          1400,
          new SuperevelationTableItem
          {
            DesignRadius = 1400,
            eType = SuperelevationValueType.Value,
            e = 0.054f,
            L2Lanes = 55,
            L4Lanes = 83,
          }
        },
        {
          1300,
          new SuperevelationTableItem
          {
            DesignRadius = 1300,
            eType = SuperelevationValueType.Value,
            e = 0.058f,
            L2Lanes = 60,
            L4Lanes = 89,
          }
        },
        {
          1200,
          new SuperevelationTableItem
          {
            DesignRadius = 1200,
            eType = SuperelevationValueType.Value,
            e = 0.063f,
            L2Lanes = 65,
            L4Lanes = 97,
          }
        },
        {
          1000,
          new SuperevelationTableItem
          {
            DesignRadius = 1000,
            eType = SuperelevationValueType.Value,
            e = 0.074f,
            L2Lanes = 76,
            L4Lanes = 114,
          }
        },
        {
          900,
          new SuperevelationTableItem
          {
            DesignRadius = 900,
            eType = SuperelevationValueType.Value,
            e = 0.079f,
            L2Lanes = 81,
            L4Lanes = 122,
          }
        },
      });


      // The finished table has eleven speeds. Each speed's radii are a subset of the keys 7000
      // down to 20, and higher speeds stop at larger minimum radii.
      return _data;
   }
}
