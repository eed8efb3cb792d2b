/*
 * Keeps the catalogue of pipe materials for sewer design, together with the chosen flow formula
 * and a peak factor coefficient. Each material carries a Poisson ratio, a modulus of elasticity, a
 * display colour, roughness values for Manning, Hazen-Williams and Colebrook-White, and a list of
 * sizes. The constructor builds clay, reinforced concrete, cast iron, HDPE, UPVC and ductile iron
 * in that order, each through the same steps. GetCoefficients uses the current Equation to hand
 * out one roughness set per material, so changing Equation switches every material at once.
 * Serialize writes formula, list and peak factor, and Deserialize reads them back into the same
 * objects; a Design built on this instance reads Equation to decide whether part-full flow is
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.Parameters.SewNet;
using DALSARIO.Utilities.Extension;
using DALSARIO.SewNet.Data.SewerTypes;
using PipeType = DALSARIO.SewNet.Data.SewerTypes.PipeType;
using DiameterSet = DALSARIO.SewNet.Data.SewerTypes.DiameterSet;

namespace DALSARIO.SewNet.Data.Parameters
{
    /// <summary>
    /// Built-in pipe materials and the choice of flow formula; the constructor seeds six materials
    /// which a loaded file then replaces or extends.
    /// </summary>
    public class PipeTypes : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Stored through the base class Get and Set; Serialize writes it after the type list, and
        /// Deserialize reads it only for versions other than 1.
        /// </summary>
        public double PeakFactorCoef
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Two readers depend on it: GetCoefficients switches on it, and Design masks part-full
        /// flow while it is Colebrook-White, so changing it affects both without touching Types.
        /// </summary>
        public VelocityEquation Equation
        {
            get => Get<VelocityEquation>();
            set => Set(value);
        }

        /// <summary>
        /// Get-only, so the collection object is never replaced. The constructor adds to it and
        /// Deserialize loads into it, so anything holding a reference keeps seeing the current
        /// list.
        /// </summary>
        public ObservableCollection<PipeType> Types { get; } = new ObservableCollection<PipeType>();
        #region Constructor

        /// <summary>
        /// Each material follows the same steps: create a PipeType with name, Poisson ratio,
        /// modulus and colour, set old and new roughness for all three formulas, append its sizes,
        /// then add it to Types. The order of those Add calls is the order of the list.
        /// </summary>
        public PipeTypes()
        {

            // Manning is the default formula, so GetCoefficients returns Manning values unless a
            // file or user changes it.
            Equation = VelocityEquation.Manning;
            // Kept for files older than version 2, which hold no peak factor and therefore keep
            // this value on load.
            PeakFactorCoef = 3.4;

            // Each material carries old and new pipe roughness for all three formulas, so
            // switching Equation never needs extra data.
            var clay = new PipeType
            {
                Type = "Vitrified Clay (VC)",
                PoissonRatio = 0.2,
                ModulusOfElasticity = 50000, ColorByLayer = true, CustomColor = Colors.Firebrick
            };
            // Manning n and Colebrook-White roughness grow with a rougher surface while
            // Hazen-Williams C falls. So for every material, old is at least new in the first two
            // and at most new in the third; clay shows this as 0.017 over 0.010, 110 under 140 and
            // 1.5 over 0.06.
            clay.ManningCoefficients.OldPipe = 0.017;
            clay.ManningCoefficients.NewPipe = 0.010;
            clay.HazenWilliamsCoefficients.OldPipe = 110;
            clay.HazenWilliamsCoefficients.NewPipe = 140;
            // The Colebrook-White pair differs by a factor of 25, 1.5 against 0.06, far more than
            // the Manning pair, which differs by a factor of 1.7.
            clay.ColeBrookWhiteCoefficients.OldPipe = 1.5;
            clay.ColeBrookWhiteCoefficients.NewPipe = 0.06;
            // Sizes are listed in ascending inner diameter; the manhole minimum steps up with
            // size, here 1200 up to 300, 1350 up to 500, 1500 from 525.
            clay.Diameters.AddRange(new[]
            {
                new DiameterSet
                {
                    // Clay wall thickness is one sixth of the inner diameter at every size: 150
                    // gives 25, 375 gives 62.5 and 400 gives 66.67 after rounding. Burst pressure
                    // is about 1.5 times normal throughout, 5 against 3.333.
                    InnerDiameter = 150,
                    Thickness = 25,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5,
                },
                new DiameterSet
                {
                    InnerDiameter = 225,
                    Thickness = 37.5,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5,
                },
                new DiameterSet
                {
                    InnerDiameter = 300,
                    Thickness = 50,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5,
                },
                new DiameterSet
                {
                    InnerDiameter = 375,
                    Thickness = 62.5,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5,
                },
                new DiameterSet
                {
                    InnerDiameter = 400,
                    Thickness = 66.67,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5,
                },
                new DiameterSet
                {
                    InnerDiameter = 450,
                    Thickness = 75,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5,
                },
                new DiameterSet
                {
                    InnerDiameter = 500,
                    Thickness = 83.33,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5,
                },
                new DiameterSet
                {
                    InnerDiameter = 525,
                    Thickness = 87.5,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5,
                },
                new DiameterSet
                {
                    InnerDiameter = 600,
                    Thickness = 100,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 3.333,
                    BurstDesignPressure = 5,
                }
            });



            // Added first, so clay is Types[0] in a freshly built instance.
            Types.Add(clay);




            // Concrete pressure ratings fall as diameter grows, from 0.5 at 150 down to 0.34 at
            // 900, unlike the flat clay ratings.
            var rc = new PipeType
            {
                Type = "Reinforced Concrete (RC)",
                PoissonRatio = 0.15,
                ModulusOfElasticity = 17000, ColorByLayer = true, CustomColor = Colors.SeaGreen
            };
            // Concrete has the largest old-pipe Colebrook-White value of the six, 3, and the
            // lowest old-pipe Hazen-Williams value, 85.
            rc.ManningCoefficients.OldPipe = 0.016;
            rc.ManningCoefficients.NewPipe = 0.012;
            rc.HazenWilliamsCoefficients.OldPipe = 85;
            rc.HazenWilliamsCoefficients.NewPipe = 120;
            rc.ColeBrookWhiteCoefficients.OldPipe = 3;
            rc.ColeBrookWhiteCoefficients.NewPipe = 0.15;
            // Concrete walls grow from 40 at 150 to 121 at 900 with no fixed ratio to the
            // diameter, unlike clay.
            rc.Diameters.AddRange(new[]
            {
                new DiameterSet
                {
                    // Concrete runs beyond the clay range, adding 675, 750 and 900; 900 is the
                    // only size in this list whose minimum manhole is 1800.
                    InnerDiameter = 150,
                    Thickness = 40,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 0.5,
                    BurstDesignPressure = 0.76,
                },
                new DiameterSet
                {
                    InnerDiameter = 225,
                    Thickness = 45,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 0.5,
                    BurstDesignPressure = 0.76,
                },
                new DiameterSet
                {
                    InnerDiameter = 300,
                    Thickness = 51,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 0.5,
                    BurstDesignPressure = 0.76,
                },
                new DiameterSet
                {
                    InnerDiameter = 375,
                    Thickness = 57,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 0.5,
                    BurstDesignPressure = 0.76,
                },
                new DiameterSet
                {
                    InnerDiameter = 400,
                    Thickness = 60,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 0.5,
                    BurstDesignPressure = 0.76,
                },
                new DiameterSet
                {
                    InnerDiameter = 450,
                    Thickness = 64,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 0.47,
                    BurstDesignPressure = 0.7,
                },
                new DiameterSet
                {
                    InnerDiameter = 500,
                    Thickness = 67,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 0.45,
                    BurstDesignPressure = 0.68,
                },
                new DiameterSet
                {
                    InnerDiameter = 525,
                    Thickness = 70,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 0.44,
                    BurstDesignPressure = 0.66,
                },
                new DiameterSet
                {
                    InnerDiameter = 600,
                    Thickness = 95,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 0.42,
                    BurstDesignPressure = 0.63,
                },
                new DiameterSet
                {
                    InnerDiameter = 675,
                    Thickness = 102,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 0.37,
                    BurstDesignPressure = 0.56,
                },
                new DiameterSet
                {
                    InnerDiameter = 750,
                    Thickness = 108,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 0.36,
                    BurstDesignPressure = 0.54,
                },
                new DiameterSet
                {
                    InnerDiameter = 900,
                    Thickness = 121,
                    MinManholeDiameter = 1800,
                    NormalDesignPressure = 0.34,
                    BurstDesignPressure = 0.52,
                },
            });

            // Concrete becomes Types[1].
            Types.Add(rc);




            // Cast iron offers only three sizes, 150, 200 and 300, so larger designs must pick
            // another material.
            var ci = new PipeType
            {
                Type = "Cast Iron (CI)",
                PoissonRatio = 0.25,
                ModulusOfElasticity = 130000, ColorByLayer = true, CustomColor = Colors.DarkBlue
            };
            // Cast iron has the largest new-pipe Colebrook-White value of the six, 0.250, against
            // 0.06 for clay.
            ci.ManningCoefficients.OldPipe = 0.016;
            ci.ManningCoefficients.NewPipe = 0.011;
            ci.HazenWilliamsCoefficients.OldPipe = 90;
            ci.HazenWilliamsCoefficients.NewPipe = 130;
            ci.ColeBrookWhiteCoefficients.OldPipe = 1.5;
            ci.ColeBrookWhiteCoefficients.NewPipe = 0.250;
            ci.Diameters.AddRange(new[]
            {
                new DiameterSet
                {
                    // Each burst pressure here is 1.5 times the normal one, for example 71.11 ×
                    // 1.5 = 106.67 at 150 and 53.33 × 1.5 = 80 at 300. All three sizes share a
                    // 1200 minimum manhole.
                    InnerDiameter = 150,
                    Thickness = 40,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 71.11,
                    BurstDesignPressure = 106.67,
                },
                new DiameterSet
                {
                    InnerDiameter = 200,
                    Thickness = 45,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 59.26,
                    BurstDesignPressure = 88.89,
                },
                new DiameterSet
                {
                    InnerDiameter = 300,
                    Thickness = 60,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 53.33,
                    BurstDesignPressure = 80,
                },
            });

            // Cast iron becomes Types[2].
            Types.Add(ci);




            // HDPE uses the same Hazen-Williams value of 140 for old and new pipe.
            var hdpe = new PipeType
            {
                Type = "HDPE",
                PoissonRatio = 0.4,
                ModulusOfElasticity = 800, ColorByLayer = true, CustomColor = Colors.Coral
            };
            // HDPE has the lowest new-pipe Manning value of the six, 0.009.
            hdpe.ManningCoefficients.OldPipe = 0.015;
            hdpe.ManningCoefficients.NewPipe = 0.009;
            hdpe.HazenWilliamsCoefficients.OldPipe = 140;
            hdpe.HazenWilliamsCoefficients.NewPipe = 140;
            hdpe.ColeBrookWhiteCoefficients.OldPipe = 0.6;
            hdpe.ColeBrookWhiteCoefficients.NewPipe = 0.06;
            // HDPE has the lowest modulus of elasticity of the six, 800, against 210000 for
            // ductile iron, and shares the highest Poisson ratio, 0.4, with UPVC.
            hdpe.Diameters.AddRange(new[]
            {
                new DiameterSet
                {
                    // HDPE offers the same twelve inner diameters and minimum manhole steps as
                    // concrete. From 450 upward every size rates 2.67 normal and 4 burst, while
                    // 150 has the lowest pair at 2.56 and 3.38.
                    InnerDiameter = 150,
                    Thickness = 11.5,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 2.56,
                    BurstDesignPressure = 3.38,
                },
                new DiameterSet
                {
                    InnerDiameter = 225,
                    Thickness = 19,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 2.81,
                    BurstDesignPressure = 4.22,
                },
                new DiameterSet
                {
                    InnerDiameter = 300,
                    Thickness = 24,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4,
                },
                new DiameterSet
                {
                    InnerDiameter = 375,
                    Thickness = 30.5,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 2.71,
                    BurstDesignPressure = 4.07,
                },
                new DiameterSet
                {
                    InnerDiameter = 400,
                    Thickness = 32,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 2.68,
                    BurstDesignPressure = 4.02,
                },
                new DiameterSet
                {
                    InnerDiameter = 450,
                    Thickness = 36,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4,
                },
                new DiameterSet
                {
                    InnerDiameter = 500,
                    Thickness = 41,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4,
                },
                new DiameterSet
                {
                    InnerDiameter = 525,
                    Thickness = 43.5,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4,
                },
                new DiameterSet
                {
                    InnerDiameter = 600,
                    Thickness = 50.5,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4,
                },
                new DiameterSet
                {
                    InnerDiameter = 675,
                    Thickness = 55,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4,
                },
                new DiameterSet
                {
                    InnerDiameter = 750,
                    Thickness = 60,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4,
                },
                new DiameterSet
                {
                    InnerDiameter = 900,
                    Thickness = 72,
                    MinManholeDiameter = 1800,
                    NormalDesignPressure = 2.67,
                    BurstDesignPressure = 4,
                },
            });

            // HDPE becomes Types[3].
            Types.Add(hdpe);




            // UPVC has the lowest Colebrook-White values of the six, 0.01 old and 0.0015 new, and
            // the highest new-pipe Hazen-Williams value, 150.
            var upvc = new PipeType
            {
                Type = "UPVC",
                PoissonRatio = 0.4,
                ModulusOfElasticity = 15000, ColorByLayer = true, CustomColor = Colors.SkyBlue
            };
            upvc.ManningCoefficients.OldPipe = 0.015;
            upvc.ManningCoefficients.NewPipe = 0.011;
            upvc.HazenWilliamsCoefficients.OldPipe = 120;
            upvc.HazenWilliamsCoefficients.NewPipe = 150;
            upvc.ColeBrookWhiteCoefficients.OldPipe = 0.01;
            upvc.ColeBrookWhiteCoefficients.NewPipe = 0.0015;
            upvc.Diameters.AddRange(new[]
            {
                new DiameterSet
                {
                    // UPVC shares the cast iron sizes 150, 200 and 300 but rates every size at
                    // 2.89 normal and 4.33 burst, about 1.5 times apart.
                    InnerDiameter = 150,
                    Thickness = 9.5,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 2.89,
                    BurstDesignPressure = 4.33,
                },
                new DiameterSet
                {
                    InnerDiameter = 200,
                    Thickness = 11.1,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 2.89,
                    BurstDesignPressure = 4.33,
                },
                new DiameterSet
                {
                    InnerDiameter = 300,
                    Thickness = 16.35,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 2.89,
                    BurstDesignPressure = 4.33,
                }
            });


            // UPVC becomes Types[4].
            Types.Add(upvc);



            // Ductile iron keeps one Colebrook-White roughness of 0.046 for both old and new pipe.
            var di = new PipeType
            {
                Type = "Ductile Iron (DI)",
                PoissonRatio = 0.28,
                ModulusOfElasticity = 210000, ColorByLayer = true, CustomColor = Colors.Magenta
            };
            // Ductile iron has the closest old and new Manning values of the six, 0.012 and 0.011,
            // with Hazen-Williams values of 130 and 140.
            di.ManningCoefficients.OldPipe = 0.012;
            di.ManningCoefficients.NewPipe = 0.011;
            di.HazenWilliamsCoefficients.OldPipe = 130;
            di.HazenWilliamsCoefficients.NewPipe = 140;
            di.ColeBrookWhiteCoefficients.OldPipe = 0.046;
            di.ColeBrookWhiteCoefficients.NewPipe = 0.046;
            di.Diameters.AddRange(new[]
            {
                new DiameterSet
                {
                    // Ductile iron lists inner diameters 250, 550 and 700, which no other material
                    // here uses; walls are 30 up to 300 and 50 from 400. Pressure ratings fall as
                    // size grows, except that 400 rates 7.5 against 7 at 300 as the wall steps
                    // from 30 to 50.
                    InnerDiameter = 150,
                    Thickness = 30,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 15,
                    BurstDesignPressure = 21,
                },
                new DiameterSet
                {
                    InnerDiameter = 250,
                    Thickness = 30,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 9.33,
                    BurstDesignPressure = 14,
                },
                new DiameterSet
                {
                    InnerDiameter = 300,
                    Thickness = 30,
                    MinManholeDiameter = 1200,
                    NormalDesignPressure = 7,
                    BurstDesignPressure = 10.5,
                },
                new DiameterSet
                {
                    InnerDiameter = 400,
                    Thickness = 50,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 7.5,
                    BurstDesignPressure = 11.25,
                },
                new DiameterSet
                {
                    InnerDiameter = 450,
                    Thickness = 50,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 6.67,
                    BurstDesignPressure = 10,
                },
                new DiameterSet
                {
                    InnerDiameter = 500,
                    Thickness = 50,
                    MinManholeDiameter = 1350,
                    NormalDesignPressure = 6,
                    BurstDesignPressure = 9,
                },
                new DiameterSet
                {
                    InnerDiameter = 550,
                    Thickness = 50,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 5.71,
                    BurstDesignPressure = 8.75,
                },
                new DiameterSet
                {
                    InnerDiameter = 600,
                    Thickness = 50,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 5,
                    BurstDesignPressure = 7.5,
                },
                new DiameterSet
                {
                    InnerDiameter = 700,
                    Thickness = 50,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 4.44,
                    BurstDesignPressure = 6.67,
                },
                new DiameterSet
                {
                    InnerDiameter = 750,
                    Thickness = 50,
                    MinManholeDiameter = 1500,
                    NormalDesignPressure = 4,
                    BurstDesignPressure = 6,
                },
                new DiameterSet
                {
                    InnerDiameter = 900,
                    Thickness = 50,
                    MinManholeDiameter = 1800,
                    NormalDesignPressure = 3.33,
                    BurstDesignPressure = 5,
                },
            });

            // Ductile iron becomes Types[5], so a fresh instance holds six materials before any
            // file is read.
            Types.Add(di);





        }
        #endregion

        #region IMESSerializable
        /// <summary>
        /// Version 2 appended PeakFactorCoef after the type list.
        /// </summary>
        uint IMESSerializable.Version => 2;

        /// <summary>
        /// Design values are not written here; a Design only holds a reference to this object and
        /// writes its own limits separately.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {

            // Field order here must match Deserialize: equation, then types, then peak factor.
            writer.Write(Equation);

            // The list is written in its current order and contents, so built-in materials the
            // user edited or removed are saved as they now stand.
            writer.Write(Types);
            // Written last because it is the version 2 addition; Deserialize relies on that
            // position to skip it for version 1 files.
            writer.Write(PeakFactorCoef);

        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Assigned through the setter before the list is read, so from here on Design's
            // part-full getter and GetCoefficients use the loaded formula.
            Equation = reader.ReadEnum<VelocityEquation>();

            // Loads the saved list into the existing Types collection that the constructor already
            // filled.
            reader.ReadListIntoCollection(Types);
            // Version 1 files end after the type list, so PeakFactorCoef keeps its default of 3.4.
            if (version == 1) return;

            // Reached for every version except 1, version 0 included, since only version 1 returns
            // early above.
            PeakFactorCoef = reader.ReadDouble();

        }

        #endregion

        /// <summary>
        /// Picks the roughness set matching the current formula; any other Equation value throws
        /// NotSupportedException.
        /// </summary>
        public RoughnessCoefficients GetCoefficients(PipeType type)
        {
            // Worked example: with Equation set to HazenWilliams and the clay entry, this returns
            // the set holding 110 old and 140 new. The type does not have to be in Types, and a
            // null type throws NullReferenceException for the three handled formulas.
            switch (Equation)
            {
                // Colebrook-White is also the formula under which Design reports part-full flow as
                // false.
                case VelocityEquation.ColebrookWhite:
                    return type.ColeBrookWhiteCoefficients;
                case VelocityEquation.HazenWilliams:
                    return type.HazenWilliamsCoefficients;
                case VelocityEquation.Manning:
                    return type.ManningCoefficients;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
