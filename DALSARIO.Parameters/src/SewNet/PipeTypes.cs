/*
 * Builds and holds the catalogue of pipe materials, each with flow coefficients, elastic
 * properties and a diameter table, together with the chosen velocity equation. LoadDefaults
 * creates six materials in a fixed order, so indexes 0 to 5 on the indexer give Vitrified Clay,
 * Reinforced Concrete, Cast Iron, HDPE, UPVC and Ductile Iron until the list is changed. Each
 * material is added first, and its diameter table is attached right afterwards through
 * PipesList.Last(). Serialize writes the count, each PipeType's own versioned block and the
 * equation. Deserialize replaces the whole list with what the stream holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Parameters.SewNet
{
    public class PipeTypes : Utilities.Interface.IMESSerialize, Utilities.Interface.IMESCopy, Utilities.Interface.IMESCopy<Utilities.Interface.IMESSerialize>
    {
        /// <summary>
        /// PipesList only exists after LoadDefaults has run, so the constructor has to call it
        /// before Count, the indexer or Serialize are used.
        /// </summary>
        public PipeTypes()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Builds a fresh list, so calling it again discards any added or edited materials and
        /// restores the six defaults and Manning. PeakFactorCoef is not touched here. In all six
        /// materials Manning_OldPipe is above Manning_NewPipe, HazenWilliams_OldPipe is at most
        /// HazenWilliams_NewPipe, and ColeBrookWhite_OldPipe is at least ColeBrookWhite_NewPipe;
        /// this ordering holds for every entry below.
        /// </summary>
        public void LoadDefaults()
        {
            PipesList = new List<PipeType>();
            // The object initializer runs after PipeType's constructor, so these values replace
            // its defaults. For example, ModulusOfElasticity goes from 170000 to 50000 and
            // PoissonRatio from 0.28 to 0.20.
            PipesList.Add(new PipeType() // Pipe Type 1 - Vitrified Clay (VC)
            {
                Type = "Vitrified Clay (VC)",
                PoissonRatio = 0.20D,
                ModulusOfElasticity = 50000.0D,
                Manning_OldPipe = 0.017,
                Manning_NewPipe = 0.010,
                HazenWilliams_OldPipe = 110D,
                HazenWilliams_NewPipe = 140D,
                ColeBrookWhite_OldPipe = 1.5,
                ColeBrookWhite_NewPipe = 0.06,
                ColourByLayer = true,
                Colour = System.Drawing.Color.Firebrick
            });

            // Last() returns the PipeType just added. The table therefore reaches the right
            // material only while each Add is followed directly by its Diameters assignment, and
            // inserting another Add in between would attach it to the wrong entry. Across all six
            // tables MinManholeDiameter follows InnerPipeDiameter in the same bands: up to 300
            // gives 1200, 375 to 500 gives 1350, 525 to 750 gives 1500, and 900 gives 1800.
            PipesList.Last().Diameters = new List<DiameterSet>() {
                new DiameterSet(){ // D-1
                    // In every Vitrified Clay row Thickness is InnerPipeDiameter divided by 6, for
                    // example 150 / 6 = 25, 400 / 6 = 66.67 and 600 / 6 = 100. All nine rows share
                    // one pressure pair, and the burst value is about 1.5 times the normal one
                    // (3.333 × 1.5 ≈ 5.0).
                    InnerPipeDiameter = 150.0,
                    Thickness = 25D,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5.0
                },
                new DiameterSet(){ // D-2
                    InnerPipeDiameter = 225.0,
                    Thickness = 37.50,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5.0
                },
                new DiameterSet(){ // D-3
                    InnerPipeDiameter = 300.0,
                    Thickness = 50.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5.0
                },
                new DiameterSet(){ // D-4
                    InnerPipeDiameter = 375.0,
                    Thickness = 62.50,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5.0
                },
                new DiameterSet(){ // D-5
                    InnerPipeDiameter = 400.0,
                    Thickness = 66.67,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5.0
                },
                new DiameterSet(){ // D-6
                    InnerPipeDiameter = 450.0,
                    Thickness = 75.0,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5.0
                },
                new DiameterSet(){ // D-7
                    InnerPipeDiameter = 500.0,
                    Thickness = 83.33,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5.0
                },
                new DiameterSet(){ // D-8
                    InnerPipeDiameter = 525.0,
                    Thickness = 87.5,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5.0
                },
                new DiameterSet(){ // D-9
                    InnerPipeDiameter = 600.0,
                    Thickness = 100.0,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5.0
                }
            };

            // Reinforced Concrete has the widest gap between old and new Colebrook-White values of
            // the six materials, 3.0 against 0.15. Its Manning pair is 0.016 against 0.012.
            PipesList.Add(new PipeType() // Pipe Type 2 - Reinforced Concrete (RC)
            {
                Type = "Reinforced Concrete (RC)",
                PoissonRatio = 0.15D,
                ModulusOfElasticity = 17000.0D,
                Manning_OldPipe = 0.016,
                Manning_NewPipe = 0.012,
                HazenWilliams_OldPipe = 85D,
                HazenWilliams_NewPipe = 120D,
                ColeBrookWhite_OldPipe = 3.0,
                ColeBrookWhite_NewPipe = 0.15,
                ColourByLayer = true,
                Colour = System.Drawing.Color.SeaGreen
            });

            // Twelve diameters run from 150 to 900, and 900 falls in the 1800 manhole band.
            // Thickness grows with diameter but not in proportion: 40 at 150 and 121 at 900.
            PipesList.Last().Diameters = new List<DiameterSet>() {
                new DiameterSet(){ // D-1
                    // Design pressures fall as the diameter rises, from 0.500/0.76 at 150 to
                    // 0.340/0.52 at 900, with burst roughly 1.5 times normal in each row (0.44 →
                    // 0.66, 0.42 → 0.63).
                    InnerPipeDiameter = 150.0,
                    Thickness = 40.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 0.500,
                    BurstDesignPressure = 0.76
                },
                new DiameterSet(){ // D-2
                    InnerPipeDiameter = 225.0,
                    Thickness = 45.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 0.500,
                    BurstDesignPressure = 0.76
                },
                new DiameterSet(){ // D-3
                    InnerPipeDiameter = 300.0,
                    Thickness = 51.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 0.500,
                    BurstDesignPressure = 0.76
                },
                new DiameterSet(){ // D-4
                    InnerPipeDiameter = 375.0,
                    Thickness = 57.0,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 0.500,
                    BurstDesignPressure = 0.76
                },
                new DiameterSet(){ // D-5
                    InnerPipeDiameter = 400.0,
                    Thickness = 60.0,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 0.500,
                    BurstDesignPressure = 0.76
                },
                new DiameterSet(){ // D-6
                    InnerPipeDiameter = 450.0,
                    Thickness = 64.0,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 0.470,
                    BurstDesignPressure = 0.70
                },
                new DiameterSet(){ // D-7
                    InnerPipeDiameter = 500.0,
                    Thickness = 67.0,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 0.450,
                    BurstDesignPressure = 0.68
                },
                new DiameterSet(){ // D-8
                    InnerPipeDiameter = 525.0,
                    Thickness = 70.0,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 0.440,
                    BurstDesignPressure = 0.66
                },
                new DiameterSet(){ // D-9
                    InnerPipeDiameter = 600.0,
                    Thickness = 95.0,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 0.420,
                    BurstDesignPressure = 0.63
                },
                new DiameterSet(){ // D-10
                    InnerPipeDiameter = 675.0,
                    Thickness = 102.0,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 0.370,
                    BurstDesignPressure = 0.56
                },
                new DiameterSet(){ // D-11
                    InnerPipeDiameter = 750.0,
                    Thickness = 108.0,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 0.360,
                    BurstDesignPressure = 0.54
                },
                new DiameterSet(){ // D-12
                    InnerPipeDiameter = 900.0,
                    Thickness = 121.0,
                    MinManholeDiameter = 1800.0,
                    NormalDesignPressure = 0.340,
                    BurstDesignPressure = 0.52
                }
            };

            // ModulusOfElasticity is written as the int literal 130000 and converted implicitly to
            // double, so it stores the same value as 130000.0.
            PipesList.Add(new PipeType() // Pipe Type 3 - Cast Iron (CI)
            {
                Type = "Cast Iron (CI)",
                PoissonRatio = 0.25D,
                ModulusOfElasticity = 130000,
                Manning_OldPipe = 0.016,
                Manning_NewPipe = 0.011,
                HazenWilliams_OldPipe = 90D,
                HazenWilliams_NewPipe = 130D,
                ColeBrookWhite_OldPipe = 1.5,
                ColeBrookWhite_NewPipe = 0.25,
                ColourByLayer = true,
                Colour = System.Drawing.Color.DarkBlue
            });

            // Cast Iron lists only three diameters, 150, 200 and 300, all in the 1200 manhole
            // band. Thickness runs 40, 45 and 60.
            PipesList.Last().Diameters = new List<DiameterSet>() {
                new DiameterSet(){ // D-1
                    // Burst is 1.5 times normal to two decimals in each row: 71.11 → 106.67, 59.26
                    // → 88.89 and 53.33 → 80.0. These are the highest pressures of any material
                    // here.
                    InnerPipeDiameter = 150.0,
                    Thickness = 40.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 71.11,
                    BurstDesignPressure = 106.67
                },
                new DiameterSet(){ // D-2
                    InnerPipeDiameter = 200.0,
                    Thickness = 45.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 59.26,
                    BurstDesignPressure = 88.89
                },
                new DiameterSet(){ // D-3
                    InnerPipeDiameter = 300.0,
                    Thickness = 60.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 53.33,
                    BurstDesignPressure = 80.0
                }
            };

            // HDPE uses the same Hazen-Williams value, 140, for old and new pipe, so choosing old
            // or new pipe changes only its Manning and Colebrook-White coefficients. Its
            // ModulusOfElasticity of 800 is the lowest of the six materials.
            PipesList.Add(new PipeType() // Pipe Type 4 - HDPE
            {
                Type = "HDPE",
                PoissonRatio = 0.40D,
                ModulusOfElasticity = 800.0,
                Manning_OldPipe = 0.015,
                Manning_NewPipe = 0.009,
                HazenWilliams_OldPipe = 140,
                HazenWilliams_NewPipe = 140,
                ColeBrookWhite_OldPipe = 0.6,
                ColeBrookWhite_NewPipe = 0.06,
                ColourByLayer = true,
                Colour = System.Drawing.Color.Coral
            });

            // Twelve diameters cover the same range and manhole bands as Reinforced Concrete, from
            // 150 to 900.
            PipesList.Last().Diameters = new List<DiameterSet>() {
                new DiameterSet(){ // D-1
                    // The pressures of the first rows vary: 2.56/3.38 at 150, 2.81/4.22 at 225,
                    // 2.71/4.07 at 375 and 2.68/4.02 at 400. The row for 300 and every row from
                    // 450 up use 2.67/4.0.
                    InnerPipeDiameter = 150.0,
                    Thickness = 11.50,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 2.56,
                    BurstDesignPressure = 3.38
                },
                new DiameterSet(){ // D-2
                    InnerPipeDiameter = 225.0,
                    Thickness = 19.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 2.81,
                    BurstDesignPressure = 4.22
                },
                new DiameterSet(){ // D-3
                    InnerPipeDiameter = 300.0,
                    Thickness = 24.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4.0
                },
                new DiameterSet(){ // D-4
                    InnerPipeDiameter = 375.0,
                    Thickness = 30.50,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 2.71,
                    BurstDesignPressure = 4.07
                },
                new DiameterSet(){ // D-5
                    InnerPipeDiameter = 400.0,
                    Thickness = 32.0,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 2.68,
                    BurstDesignPressure = 4.02
                },
                new DiameterSet(){ // D-6
                    InnerPipeDiameter = 450.0,
                    Thickness = 36.0,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4.0
                },
                new DiameterSet(){ // D-7
                    InnerPipeDiameter = 500.0,
                    Thickness = 41.0,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4.0
                },
                new DiameterSet(){ // D-8
                    InnerPipeDiameter = 525.0,
                    Thickness = 43.50,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4.0
                },
                new DiameterSet(){ // D-9
                    InnerPipeDiameter = 600.0,
                    Thickness = 50.50,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4.0
                },
                new DiameterSet(){ // D-10
                    InnerPipeDiameter = 675.0,
                    Thickness = 55.0,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4.0
                },
                new DiameterSet(){ // D-11
                    InnerPipeDiameter = 750.0,
                    Thickness = 60.0,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4.0
                },
                new DiameterSet(){ // D-12
                    InnerPipeDiameter = 900.0,
                    Thickness = 72.0,
                    MinManholeDiameter = 1800.0,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4.0
                }
            };

            // UPVC has the smallest Colebrook-White values of the six, 0.010 for old pipe and
            // 0.0015 for new. Its PoissonRatio of 0.40 matches HDPE.
            PipesList.Add(new PipeType() // Pipe Type 5 - UPVC
            {
                Type = "UPVC",
                PoissonRatio = 0.40D,
                ModulusOfElasticity = 15000.0,
                Manning_OldPipe = 0.015,
                Manning_NewPipe = 0.011,
                HazenWilliams_OldPipe = 120,
                HazenWilliams_NewPipe = 150,
                ColeBrookWhite_OldPipe = 0.010,
                ColeBrookWhite_NewPipe = 0.0015,
                ColourByLayer = true,
                Colour = System.Drawing.Color.SkyBlue
            });

            // Three diameters (150, 200 and 300) share one pressure pair, 2.89 normal and 4.33
            // burst. All three fall in the 1200 manhole band.
            PipesList.Last().Diameters = new List<DiameterSet>() {
                new DiameterSet(){ // D-1
                    // Thickness rises from 9.5 to 16.35 across the three rows, the thinnest walls
                    // in the catalogue.
                    InnerPipeDiameter = 150.0,
                    Thickness = 9.5,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 2.89,
                    BurstDesignPressure = 4.33
                },
                new DiameterSet(){ // D-2
                    InnerPipeDiameter = 200.0,
                    Thickness = 11.10,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 2.89,
                    BurstDesignPressure = 4.33
                },
                new DiameterSet(){ // D-3
                    InnerPipeDiameter = 300.0,
                    Thickness = 16.35,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 2.89,
                    BurstDesignPressure = 4.33
                }
            };

            // Ductile Iron has the highest ModulusOfElasticity, 210000, and equal old and new
            // Colebrook-White values of 0.046. Choosing old or new pipe therefore changes only its
            // Manning (0.012 against 0.011) and Hazen-Williams (130 against 140) coefficients.
            PipesList.Add(new PipeType() // Pipe Type 6 - Ductile Iron (DI)
            {
                Type = "Ductile Iron (DI)",
                PoissonRatio = 0.28D,
                ModulusOfElasticity = 210000.0,
                Manning_OldPipe = 0.012,
                Manning_NewPipe = 0.011,
                HazenWilliams_OldPipe = 130,
                HazenWilliams_NewPipe = 140,
                ColeBrookWhite_OldPipe = 0.046,
                ColeBrookWhite_NewPipe = 0.046,
                ColourByLayer = true,
                Colour = System.Drawing.Color.Magenta
            });

            // Eleven diameters run from 150 to 900. This is the only table with 250, 550 and 700,
            // and 550 and 700 fall in the 1500 manhole band.
            PipesList.Last().Diameters = new List<DiameterSet>() {
                new DiameterSet(){ // D-1
                    // Thickness is 30 for the first three rows and 50 from 400 up. Burst is about
                    // 1.5 times normal in each row, for example 14 → 21, 9.33 → 14 and 5.71 →
                    // 8.57.
                    InnerPipeDiameter = 150.0,
                    Thickness = 30.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 14.0,
                    BurstDesignPressure = 21.0
                },
                new DiameterSet(){ // D-2
                    InnerPipeDiameter = 250.0,
                    Thickness = 30.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 9.33,
                    BurstDesignPressure = 14.0
                },
                new DiameterSet(){ // D-3
                    InnerPipeDiameter = 300.0,
                    Thickness = 30.0,
                    MinManholeDiameter = 1200.0,
                    NormalDesignPressure = 7.0,
                    BurstDesignPressure = 10.5
                },
                new DiameterSet(){ // D-4
                    InnerPipeDiameter = 400.0,
                    Thickness = 50.0,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 7.5,
                    BurstDesignPressure = 11.25
                },
                new DiameterSet(){ // D-5
                    InnerPipeDiameter = 450.0,
                    Thickness = 50.0,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 6.67,
                    BurstDesignPressure = 10.0
                },
                new DiameterSet(){ // D-6
                    InnerPipeDiameter = 500.0,
                    Thickness = 50.0,
                    MinManholeDiameter = 1350.0,
                    NormalDesignPressure = 6.0,
                    BurstDesignPressure = 9.0
                },
                new DiameterSet(){ // D-7
                    InnerPipeDiameter = 550.0,
                    Thickness = 50.0,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 5.71,
                    BurstDesignPressure = 8.57
                },
                new DiameterSet(){ // D-8
                    InnerPipeDiameter = 600.0,
                    Thickness = 50.0,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 5.0,
                    BurstDesignPressure = 7.50
                },
                new DiameterSet(){ // D-9
                    InnerPipeDiameter = 700.0,
                    Thickness = 50.0,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 4.44,
                    BurstDesignPressure = 6.67
                },
                new DiameterSet(){ // D-10
                    InnerPipeDiameter = 750.0,
                    Thickness = 50.0,
                    MinManholeDiameter = 1500.0,
                    NormalDesignPressure = 4.0,
                    BurstDesignPressure = 6.0
                },
                new DiameterSet(){ // D-11
                    InnerPipeDiameter = 900.0,
                    Thickness = 50.0,
                    MinManholeDiameter = 1800.0,
                    NormalDesignPressure = 3.33,
                    BurstDesignPressure = 5.0
                }
            };

            // Manning is the default equation. Deserialize later overwrites it with the value
            // stored after the pipe types.
            Equation = VelocityEquation.Manning;
        }

        /// <summary>
        /// The index follows the order of PipesList, with 0 for the first material added, and an
        /// index outside the list throws from List&lt;T&gt;. The setter replaces the whole PipeType
        /// in that slot.
        /// </summary>
        public PipeType this[int i] { get { return PipesList[i]; } set { PipesList[i] = value; } }

        /// <summary>
        /// Reads the live list, so the value changes as soon as items are added or removed through
        /// PipesList; Serialize writes this count before the items.
        /// </summary>
        public int Count { get { return PipesList.Count; } }

        /// <summary>
        /// The private setter lets LoadDefaults and DeserializeVer1 swap in a new list. Callers can
        /// still add or remove items through the returned list, and Count and Serialize reflect
        /// those changes.
        /// </summary>
        public List<PipeType> PipesList { get; private set; }

        /// <summary>
        /// Stored in the stream as its int value, after all pipe types.
        /// </summary>
        public VelocityEquation Equation { get; set; }

        /// <summary>
        /// Neither LoadDefaults nor Serialize touches this value, so it starts at 0.0, and
        /// Deserialize leaves it at whatever the instance already held.
        /// </summary>
        public double PeakFactorCoef { get; set; }
        #region Serialize / Deserilalize

        /// <summary>
        /// Layout: int version 1, int count, each PipeType block (which carries its own version 4
        /// header), then Equation as int. DeserializeVer1 reads the fields back in this order.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            //// Version
            var version = 1;
            writer.Write(version);

            writer.Write(Count);
            for (int i = 0; i < Count; i++)
            {
                // Elements are written in list order, which is also the order in which the reader
                // rebuilds the list and so the order of the indexer afterwards.
                PipesList[i].Serialize(writer);
            }
            writer.Write((int)Equation);
        }

        public void Deserialize(System.IO.BinaryReader reader)
        {
            //// Error if the versions are different
            if (reader.ReadInt32() == 1)
            {
                DeserializeVer1(reader);
            }
            else
            {
                // Any version other than 1 throws here, before any pipe type is read.
                throw new Exception("Invalid Version : DALSARIO.Parameters.SewNet.PipeTypes.Deserialize");
            }
        }

        private void DeserializeVer1(System.IO.BinaryReader reader)
        {
            var count = reader.ReadInt32();
            // A new list replaces the current one, so the six defaults from the constructor are
            // dropped and only the stored materials remain. A stored count of 0 leaves the list
            // empty.
            PipesList = new List<PipeType>();
            for (int i = 0; i < count; i++)
            {
                // Each element starts from PipeType defaults. Fields that older PipeType versions
                // (1 to 3) do not store, namely PoissonRatio 0.28, ModulusOfElasticity 170000 and
                // an empty Diameters list, keep those values.
                var temppt = new PipeType();
                // A PipeType block with an unknown version throws here, and the new list is left
                // holding only the elements read so far.
                temppt.Deserialize(reader);
                PipesList.Add(temppt);
            }
            // Read last, after the pipe type blocks, matching the order in Serialize.
            Equation = (VelocityEquation)reader.ReadInt32();
        }

        #endregion //end of Serialize / Deserialize
        #region ICopy Members

        public void CopyTo(Utilities.Interface.IMESSerialize target)
        {
            // Both copy directions go through Copy.CopyObject typed as IMESSerialize, with the
            // source passed first, as in PipeType.
            DALSARIO.Utilities.Interface.Copy.CopyObject<Utilities.Interface.IMESSerialize>(this, target);
        }

        public void CopyFrom(Utilities.Interface.IMESSerialize source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<Utilities.Interface.IMESSerialize>(source, this);
        }

        #endregion
    }
}
