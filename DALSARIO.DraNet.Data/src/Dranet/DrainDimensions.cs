/*
 * Holds the six cross-section numbers of one drain, whose meaning depends on the owning drain's
 * type, and converts them to and from library entries, labelled text and a binary record. A new
 * instance is filled from the first library entry of the project's drain-type parameters. The
 * LibraryDim property, whose converter offers the library entries as a fixed list, writes a picked
 * entry back into the fields. Size, Depth and HorizontalClashDiameter read the fields through a
 * per-type mapping, ToString and FromString round-trip a labelled text form, Verify checks a few
 * per-type limits, and Serialize/Deserialize store all six fields behind a version number. Most
 * members read the drain's type at call time, so changing the type without calling
 * UpdateDrainDimensions leaves the fields laid out for the old type.
 */
using DALSARIO.Parameters.DraNet;
using DALSARIO.Parameters.DraNet.Drain;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.ComponentModel;
using System.Linq;

/// <summary>
/// 排水渠尺寸类
/// </summary>
namespace DALSARIO.Dranet.Data
{
    /// <summary>
    /// Six positional fields whose meaning is chosen by drain type; D1 is the freeboard (FB) for
    /// every type, and a field that a type does not use keeps whatever value it last held.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class DrainDimensions : IMESSerialize
    {
        #region Private Field

        /// <summary>
        /// Owning drain, set once in the constructor; its DrainType selects the field layout and
        /// its ProjectRef.Parameter supplies the library values.
        /// </summary>
        private Drain drain;
        /// <summary>
        /// Field layout per type, from d1 onward: HalfRound FB,H1,W1,W2,H2; Box FB,W,H; VShape
        /// FB,H,W1,W2; Block FB,H1,W1,R,H2,W2; PipeCulvert FB,H,Ø; BoxCulvert FB,H,W,D; Trapezoid
        /// FB,H,W2,W1. They are internal, so code elsewhere in the assembly can write them without
        /// the properties.
        /// </summary>
        internal double d1, d2, d3, d4, d5, d6;

        #endregion

        #region Constructors

        public DrainDimensions(Drain drain)
        {
            this.drain = drain;
            // Zeroing first means that any field the type's library defaults do not set stays 0,
            // and that all six stay 0 when the drain has no project parameters.
            d1 = d2 = d3 = d4 = d5 = d6 = 0;
            // Requires a non-null drain, since DrainType is read here before UpdateDrainDimensions
            // makes its own null check.
            UpdateDrainDimensions(drain.DrainType);
        }

        #endregion

        #region Inner Class

        /// <summary>
        /// Property-grid converter for LibraryDim: it offers the library entries of the current
        /// drain type as a drop-down list, each shown by the entry's ToString, which LibraryDim's
        /// setter then parses back.
        /// </summary>
        class LibraryDimConverter : TypeConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Marking the list exclusive makes the grid offer a pick-only list rather than free
            /// text entry.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // The instance being edited is the DrainDimensions itself; its private drain field
                // is reachable because this converter is a nested class.
                var obj = context.Instance as DrainDimensions;
                var drain = obj.drain;
                var type = drain.DrainType;
                var drainTypes = drain.ProjectRef.Parameter.DraNetDrainTypes;
                // Stays null for a type not matched below, so the returned collection then wraps
                // null.
                string[] items = null;
                if (type == DrainType.HalfRound)
                {
                    items = drainTypes.HalfRound.Dimensions.Select(d => d.ToString()).ToArray();
                }
                else if (type == DrainType.Box)
                {
                    items = drainTypes.Box.Dimensions.Select(d => d.ToString()).ToArray();
                }
                else if (type == DrainType.VShape)
                {
                    items = drainTypes.VShape.Dimensions.Select(d => d.ToString()).ToArray();
                }
                else if (type == DrainType.Block)
                {
                    items = drainTypes.Block.Dimensions.Select(d => d.ToString()).ToArray();
                }
                else if (type == DrainType.PipeCulvert)
                {
                    items = drainTypes.PipeCulvert.Dimensions.Select(d => d.ToString()).ToArray();
                }
                else if (type == DrainType.BoxCulvert)
                {
                    items = drainTypes.BoxCulvert.Dimensions.Select(d => d.ToString()).ToArray();
                }
                else if (type == DrainType.Trapezoid)
                {
                    items = drainTypes.Trapezoid.Dimensions.Select(d => d.ToString()).ToArray();
                }
                return new StandardValuesCollection(items);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Current fields as text in the library-entry form, built by the dimension class of the
        /// drain's type. The getter and setter use the same fields per type, so that an entry that
        /// has been picked reads back the same. The getter returns an empty string for an unmatched
        /// type.
        /// </summary>
        [TypeConverter(typeof(LibraryDimConverter))]
        public string LibraryDim
        {
            get
            {
                if (drain.DrainType == DrainType.HalfRound)
                {
                    // A HalfRound entry is keyed by W2 alone (D4); the setter derives H1, W1 and
                    // H2 from it.
                    return new DALSARIO.Parameters.DraNet.Drain.HalfRoundDrainDimension(D4).ToString();
                }
                else if (drain.DrainType == DrainType.Box)
                {
                    return new DALSARIO.Parameters.DraNet.Drain.BoxDrainDimension(D2, D3).ToString();
                }
                else if (drain.DrainType == DrainType.VShape)
                {
                    return new DALSARIO.Parameters.DraNet.Drain.VShapeDrainDimension(D2, D3, D4).ToString();
                }
                else if (drain.DrainType == DrainType.Block)
                {
                    return new DALSARIO.Parameters.DraNet.Drain.BlockDrainDimension(D5, D6).ToString();
                }
                else if (drain.DrainType == DrainType.PipeCulvert)
                {
                    return new DALSARIO.Parameters.DraNet.Drain.PipeCulvertDrainDimension(D3).ToString();
                }
                else if (drain.DrainType == DrainType.BoxCulvert)
                {
                    return new DALSARIO.Parameters.DraNet.Drain.BoxCulvertDrainDimension(D3, D4).ToString();
                }
                else if (drain.DrainType == DrainType.Trapezoid)
                {
                    return new DALSARIO.Parameters.DraNet.Drain.TrapezoidDrainDimension(D2, D3, D4).ToString();
                }
                return string.Empty;
            }
            // Parses value with the type's dimension class and copies its parts into the fields
            // the getter reads; other fields, including FB in D1, are left as they are.
            set
            {
                if (drain.DrainType == DrainType.HalfRound)
                {
                    DALSARIO.Parameters.DraNet.Drain.HalfRoundDrainDimension halfRound = new DALSARIO.Parameters.DraNet.Drain.HalfRoundDrainDimension(value);

                    if (drain != null && drain.ProjectRef != null && drain.ProjectRef.Parameter != null)
                    {
                        DALSARIO.Parameters.DraNet.Drain.HalfRoundDrainIteration iter = drain.ProjectRef.Parameter.DraNetDrainTypes.HalfRound.Iteration;

                        double h1r = iter.H1Ratio, w1r = iter.W1Ratio;

                        // H1 and W1 scale with W2 by the library's iteration ratios, e.g. W2 = 400
                        // with H1Ratio 0.5 and W1Ratio 1.5 gives d2 = 200 and d3 = 600. Without
                        // project parameters both keep their old values.
                        d2 = halfRound.W2 * h1r;
                        d3 = halfRound.W2 * w1r;
                    }
                    
                    d4 = halfRound.W2;
                    // H2 is kept at half of W2, the same rule that UpdateDrainDimensions and the
                    // deserializers apply, so W2 = 400 gives H2 = 200.
                    d5 = d4 / 2;
                }
                else if (drain.DrainType == DrainType.Box)
                {
                    DALSARIO.Parameters.DraNet.Drain.BoxDrainDimension box = new DALSARIO.Parameters.DraNet.Drain.BoxDrainDimension(value);
                    d2 = box.W;
                    d3 = box.H;
                }
                else if (drain.DrainType == DrainType.VShape)
                {
                    DALSARIO.Parameters.DraNet.Drain.VShapeDrainDimension vShape = new DALSARIO.Parameters.DraNet.Drain.VShapeDrainDimension(value);
                    // The VShape text carries H first, so d2 takes H and d3/d4 take the two widths
                    // that Size adds together.
                    d2 = vShape.H;
                    d3 = vShape.W1;
                    d4 = vShape.W2;
                }
                else if (drain.DrainType == DrainType.Block)
                {
                    DALSARIO.Parameters.DraNet.Drain.BlockDrainDimension block = new DALSARIO.Parameters.DraNet.Drain.BlockDrainDimension(value);

                    if (drain != null && drain.ProjectRef != null && drain.ProjectRef.Parameter != null)
                    {
                        DALSARIO.Parameters.DraNet.Drain.BlockDrainIteration iter = drain.ProjectRef.Parameter.DraNetDrainTypes.Block.Iteration;

                        double h1r = iter.H1Ratio, w1r = iter.W1Ratio;

                        // Block scales H1 and W1 from W2 the same way as HalfRound, while R in d4
                        // is left unchanged by a new pick.
                        d2 = block.W2 * h1r;
                        d3 = block.W2 * w1r;
                    }
                    
                    d5 = block.H2;
                    d6 = block.W2;
                }
                else if (drain.DrainType == DrainType.PipeCulvert)
                {
                    DALSARIO.Parameters.DraNet.Drain.PipeCulvertDrainDimension pipeCulvert = new DALSARIO.Parameters.DraNet.Drain.PipeCulvertDrainDimension(value);
                    d3 = pipeCulvert.Dia;
                }
                else if (drain.DrainType == DrainType.BoxCulvert)
                {
                    DALSARIO.Parameters.DraNet.Drain.BoxCulvertDrainDimension boxCulvert = new DALSARIO.Parameters.DraNet.Drain.BoxCulvertDrainDimension(value);
                    d3 = boxCulvert.W;
                    d4 = boxCulvert.D;
                }
                else if (drain.DrainType == DrainType.Trapezoid)
                {
                    DALSARIO.Parameters.DraNet.Drain.TrapezoidDrainDimension trapezoid = new DALSARIO.Parameters.DraNet.Drain.TrapezoidDrainDimension(value);
                    // Trapezoid stores W2 before W1, so d3 is W2 and d4 is W1, matching
                    // UpdateDrainDimensions and ToString.
                    d2 = trapezoid.H;
                    d3 = trapezoid.W2;
                    d4 = trapezoid.W1;
                }
            }
        }

        /// <summary>
        /// Plain accessors over the fields. Setting one updates no other field, so derived values
        /// such as HalfRound H2 = W2/2 are kept only by LibraryDim's setter, UpdateDrainDimensions
        /// and the deserializers.
        /// </summary>
        public double D1
        {
            get => d1;
            set => d1 = value;
        }
        public double D2
        {
            get => d2;
            set => d2 = value;
        }
        public double D3
        {
            get => d3;
            set => d3 = value;
        }
        public double D4
        {
            get => d4;
            set => d4 = value;
        }
        public double D5
        {
            get => d5;
            set => d5 = value;
        }
        public double D6
        {
            get => d6;
            set => d6 = value;
        }

        /// <summary>
        /// Characteristic width per type: HalfRound W2, Box W, VShape W1 + W2, Block W2,
        /// PipeCulvert diameter, BoxCulvert W, Trapezoid W2; 0 for any other type.
        /// </summary>
        public double Size
        {
            get
            {
                switch (drain.DrainType)
                {
                    case DrainType.HalfRound:
                        return D4;
                    case DrainType.Box:
                        return D2;
                    case DrainType.VShape:
                        // e.g. W1 = 300 and W2 = 300 give a Size of 600.
                        return D3 + D4;
                    case DrainType.Block:
                        return D6;
                    case DrainType.PipeCulvert:
                        return D3;
                    case DrainType.BoxCulvert:
                        return D3;
                    case DrainType.Trapezoid:
                        return D3;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Depth per type: H1 + H2 for HalfRound and Block, H for Box, VShape and Trapezoid, the
        /// diameter for PipeCulvert and D for BoxCulvert. FB is not included for any type.
        /// </summary>
        public double Depth
        {
            get
            {
                switch (drain.DrainType)
                {
                    case DrainType.HalfRound:
                        // e.g. H1 = 200 and W2 = 400 (so H2 = 200) give a Depth of 400.
                        return D2 + D5;
                    case DrainType.Box:
                        return D3;
                    case DrainType.VShape:
                        return D2;
                    case DrainType.Block:
                        return D2 + D5;
                    case DrainType.PipeCulvert:
                        return D3;
                    case DrainType.BoxCulvert:
                        return D4;
                    case DrainType.Trapezoid:
                        return D2;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Width used for horizontal clashes. HalfRound and Block use W1 (d3) rather than the W2
        /// that Size uses, Trapezoid uses W1 (d4), VShape uses W1 + W2, and the remaining types use
        /// the same field as Size.
        /// </summary>
        public double HorizontalClashDiameter
        {
            get
            {
                switch (drain.DrainType)
                {
                    case DrainType.HalfRound:
                        return D3;
                    case DrainType.Box:
                        return D2;
                    case DrainType.VShape:
                        return D3 + D4;
                    case DrainType.Block:
                        return D3;
                    case DrainType.PipeCulvert:
                        return D3;
                    case DrainType.BoxCulvert:
                        return D3;
                    case DrainType.Trapezoid:
                        return D4;
                    default:
                        return 0;
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// 按【类型】更新
        /// </summary>
        /// <param name="drainType"></param>
        public void UpdateDrainDimensions(DrainType drainType)
        {
            // Loads the defaults for drainType from the project library: type-wide values (FB, and
            // for some types H1, W1, R or H) plus the first entry of the type's dimension list. It
            // returns with no field changed when the drain or its project parameters are missing,
            // and fields not listed for the type keep their current values. The argument, not the
            // drain's current type, decides which fields are written.
            DrainTypes drainTypes = null;
            if (drain != null && drain.ProjectRef != null && drain.ProjectRef.Parameter != null)
            {
                drainTypes = drain.ProjectRef.Parameter.DraNetDrainTypes;
            }
            else return;

            if (drainType == DrainType.HalfRound)
            {
                d1 = drainTypes.HalfRound.FB;
                d2 = drainTypes.HalfRound.H1;
                d3 = drainTypes.HalfRound.W1;
                // Each branch needs at least one entry in the type's Dimensions list, since index
                // 0 is read.
                d4 = drainTypes.HalfRound.Dimensions[0].W2;
                d5 = d4 / 2;
            }
            else if (drainType == DrainType.Box)
            {
                d1 = drainTypes.Box.FB;
                d2 = drainTypes.Box.Dimensions[0].W;
                d3 = drainTypes.Box.Dimensions[0].H;
            }
            else if (drainType == DrainType.VShape)
            {
                d1 = drainTypes.VShape.FB;
                d2 = drainTypes.VShape.Dimensions[0].H;
                d3 = drainTypes.VShape.Dimensions[0].W1;
                d4 = drainTypes.VShape.Dimensions[0].W2;
            }
            else if (drainType == DrainType.Block)
            {
                d1 = drainTypes.Block.FB;
                d2 = drainTypes.Block.H1;
                d3 = drainTypes.Block.W1;
                // Block's R comes from the type-wide settings, not from a dimension entry, so
                // picking another library entry through LibraryDim does not change it.
                d4 = drainTypes.Block.R;
                d5 = drainTypes.Block.Dimensions[0].H2;
                d6 = drainTypes.Block.Dimensions[0].W2;
            }
            else if (drainType == DrainType.PipeCulvert)
            {
                d1 = drainTypes.PipeCulvert.FB;
                d2 = drainTypes.PipeCulvert.H;
                d3 = drainTypes.PipeCulvert.Dimensions[0].Dia;
            }
            else if (drainType == DrainType.BoxCulvert)
            {
                d1 = drainTypes.BoxCulvert.FB;
                d2 = drainTypes.BoxCulvert.H;
                d3 = drainTypes.BoxCulvert.Dimensions[0].W;
                d4 = drainTypes.BoxCulvert.Dimensions[0].D;
            }
            else if (drainType == DrainType.Trapezoid)
            {
                d1 = drainTypes.Trapezoid.FB;
                d2 = drainTypes.Trapezoid.Dimensions[0].H;
                d3 = drainTypes.Trapezoid.Dimensions[0].W2;
                d4 = drainTypes.Trapezoid.Dimensions[0].W1;
            }

        }

        public override string ToString()
        {
            // Labelled text of the fields used by the type, in the order FromString reads by
            // position. Values are rounded to whole numbers by the "0" format, except HalfRound
            // H2, which uses the default format and can show decimals: W2 = 401 gives H2 = 200.5.
            // Separators differ between types (", " or ","), which FromString tolerates by
            // trimming.
            if (drain.DrainType == DrainType.HalfRound)
            {
                return "FB = " + D1.ToString("0")
                     + ",H1 = " + D2.ToString("0")
                     + ",H2 = " + D5.ToString()
                     + ",W1 = " + D3.ToString("0")
                     + ",W2 = " + D4.ToString("0");
            }
            else if (drain.DrainType == DrainType.Box)
            {
                return "FB = " + D1.ToString("0")
                     + ", W = " + D2.ToString("0")
                     + ", H = " + D3.ToString("0");
            }
            else if (drain.DrainType == DrainType.VShape)
            {
                return "FB = " + D1.ToString("0")
                     + ", H = " + D2.ToString("0")
                     + ", W1 = " + D3.ToString("0")
                     + ", W2 = " + D4.ToString("0");
            }
            else if (drain.DrainType == DrainType.Block)
            {
                return "FB = " + D1.ToString("0")
                     + ",H1 = " + D2.ToString("0")
                     + ",W1 = " + D3.ToString("0")
                     + ",R = " + D4.ToString("0")
                     + ",H2 = " + D5.ToString("0")
                     + ",W2 = " + D6.ToString("0");
            }
            else if (drain.DrainType == DrainType.PipeCulvert)
            {
                return "FB = " + D1.ToString("0")
                     + ", Ø = " + D3.ToString("0");
            }
            else if (drain.DrainType == DrainType.BoxCulvert)
            {
                return "FB = " + D1.ToString("0")
                     + ",W = " + D3.ToString("0")
                     + ",D = " + D4.ToString("0");
            }
            else if (drain.DrainType == DrainType.Trapezoid)
            {
                return "FB = " + D1.ToString("0")
                     + ",H = " + D2.ToString("0")
                     + ",W2 = " + D3.ToString("0")
                     + ",W1 = " + D4.ToString("0");
            }
            else
                return string.Empty;
        }

        public DrainDimensions FromString(string str, bool setIntoInstance)
        {
            string[] sa = str.Split(',');

            for (int i = 0; i < sa.Length; i++)
            {
                // e.g. "FB = 100, W = 400, H = 300" becomes "FB = 100", "W = 400" and "H = 300",
                // so a label such as "W = " can then be stripped exactly.
                sa[i] = sa[i].Trim();
            }

            if (drain.DrainType == DrainType.HalfRound && sa.Length == 5)
            {
                // HalfRound text runs FB, H1, H2, W1, W2, so W1 is at index 3 and H2 at index 2.
                double _d1 = Convert.ToDouble(sa[0].Replace("FB = ", ""));
                double _d2 = Convert.ToDouble(sa[1].Replace("H1 = ", ""));
                double _d3 = Convert.ToDouble(sa[3].Replace("W1 = ", ""));
                
                // With setIntoInstance, the whole parsed set replaces the drain's DrainDimensions
                // and that new object is returned. Otherwise only the leading values come from the
                // text, the rest are copied from this instance, and the result is a detached copy.
                if(setIntoInstance)
                {
                    double _d4 = Convert.ToDouble(sa[4].Replace("W2 = ", ""));
                    double _d5 = Convert.ToDouble(sa[2].Replace("H2 = ", ""));
                    // The constructor first loads the library defaults and the initializer then
                    // overwrites the named fields; d6 is not named, so it stays 0.
                    drain.DrainDimensions = new DrainDimensions(drain) { D1 = _d1, D2 = _d2, D3 = _d3, D4 = _d4, D5 = _d5 };
                    return drain.DrainDimensions;
                }
                else
                {
                    // In this branch D4 and D5 are copied from this instance, so H2 stays matched
                    // to W2.
                    return new DrainDimensions(drain) { D1 = _d1, D2 = _d2, D3 = _d3, D4 = D4, D5 = D5 };
                }
            }
            else if (drain.DrainType == DrainType.Box && sa.Length == 3)
            {
                double _d1 = Convert.ToDouble(sa[0].Replace("FB = ", ""));
                if (setIntoInstance)
                {
                    double _d2 = Convert.ToDouble(sa[1].Replace("W = ", ""));
                    double _d3 = Convert.ToDouble(sa[2].Replace("H = ", ""));
                    drain.DrainDimensions = new DrainDimensions(drain) { D1 = _d1, D2 = _d2, D3 = _d3 };
                    return drain.DrainDimensions;
                }
                else
                {
                    // Without setIntoInstance only FB is read from the text; W and H come from
                    // this instance.
                    return new DrainDimensions(drain) { D1 = _d1, D2 = D2, D3 = D3 };
                }
            }
            else if (drain.DrainType == DrainType.VShape && sa.Length == 4)
            {
                double _d1 = Convert.ToDouble(sa[0].Replace("FB = ", ""));
                if (setIntoInstance)
                {
                    double _d2 = Convert.ToDouble(sa[1].Replace("H = ", ""));
                    double _d3 = Convert.ToDouble(sa[2].Replace("W1 = ", ""));
                    double _d4 = Convert.ToDouble(sa[3].Replace("W2 = ", ""));
                    drain.DrainDimensions = new DrainDimensions(drain) {D1 = _d1, D2 = _d2, D3 = _d3, D4 = _d4 };
                    return drain.DrainDimensions;
                }
                else
                {
                    return new DrainDimensions(drain) { D1 = _d1, D2 = D2, D3 = D3, D4 = D4 };
                }
            }
            else if (drain.DrainType == DrainType.Block && sa.Length == 6)
            {
                double _d1 = Convert.ToDouble(sa[0].Replace("FB = ", ""));
                double _d2 = Convert.ToDouble(sa[1].Replace("H1 = ", ""));
                double _d3 = Convert.ToDouble(sa[2].Replace("W1 = ", ""));
                double _d4 = Convert.ToDouble(sa[3].Replace("R = ", ""));
                if (setIntoInstance)
                {
                    double _d5 = Convert.ToDouble(sa[4].Replace("H2 = ", ""));
                    double _d6 = Convert.ToDouble(sa[5].Replace("W2 = ", ""));
                    drain.DrainDimensions = new DrainDimensions(drain) { D1 = _d1, D2 = _d2, D3 = _d3, D4 = _d4, D5 = _d5, D6 = _d6 };
                    return drain.DrainDimensions;
                }
                else
                {
                    // Block takes H1, W1 and R from the text in both branches; only H2 and W2 are
                    // copied from this instance when not setting.
                    return new DrainDimensions(drain) { D1 = _d1, D2 = _d2, D3 = _d3, D4 = _d4, D5 = D5, D6 = D6 };
                }
            }
            else if (drain.DrainType == DrainType.PipeCulvert && sa.Length == 2)
            {
                double _d1 = Convert.ToDouble(sa[0].Replace("FB = ", ""));
                if (setIntoInstance)
                {
                    double _d2 = Convert.ToDouble(sa[1].Replace("Ø = ", ""));
                    // The parsed diameter goes to D3; D2 is not named, so it keeps the library H
                    // that the constructor loaded.
                    drain.DrainDimensions = new DrainDimensions(drain) { D1 = _d1, D3 = _d2 };
                    return drain.DrainDimensions;
                }
                else
                {
                    return new DrainDimensions(drain) { D1 = _d1, D3 = D3 };
                }
            }
            else if (drain.DrainType == DrainType.BoxCulvert && sa.Length == 3)
            {
                double _d1 = Convert.ToDouble(sa[0].Replace("FB = ", ""));
                if (setIntoInstance)
                {
                    double _d2 = Convert.ToDouble(sa[1].Replace("W = ", ""));
                    double _d3 = Convert.ToDouble(sa[2].Replace("D = ", ""));
                    // W and D go to D3 and D4, matching ToString; D2 again keeps the library H
                    // from the constructor.
                    drain.DrainDimensions = new DrainDimensions(drain) { D1 = _d1, D3 = _d2, D4 = _d3 };
                    return drain.DrainDimensions;
                }
                else
                {
                    return new DrainDimensions(drain) { D1 = _d1, D3 = D3, D4 = D4 };
                }
            }
            else if (drain.DrainType == DrainType.Trapezoid && sa.Length == 4)
            {
                double _d1 = Convert.ToDouble(sa[0].Replace("FB = ", ""));
                if (setIntoInstance)
                {
                    double _d2 = Convert.ToDouble(sa[1].Replace("H = ", ""));
                    double _d3 = Convert.ToDouble(sa[2].Replace("W2 = ", ""));
                    double _d4 = Convert.ToDouble(sa[3].Replace("W1 = ", ""));
                    drain.DrainDimensions = new DrainDimensions(drain) { D1 = _d1, D2 = _d2, D3 = _d3, D4 = _d4 };
                    return drain.DrainDimensions;
                }
                else
                {
                    return new DrainDimensions(drain) { D1 = _d1, D2 = D2, D3 = D3, D4 = D4 };
                }
            }

            // Reached for an unmatched type or a wrong piece count; no field is changed.
            return this;
        }

        /// <summary>
        /// 获取尺寸字符串 (FB)
        /// </summary>
        public string FreeboardStr
        {
            // FB rounded to a whole number, e.g. 150.4 gives "FB = 150"; the text is the same for
            // every listed type and is empty for any other type.
            get
            {
                if (drain.DrainType == DrainType.HalfRound)
                {
                    return "FB = " + D1.ToString("0");
                }
                else if (drain.DrainType == DrainType.Box)
                {
                    return "FB = " + D1.ToString("0");
                }
                else if (drain.DrainType == DrainType.VShape)
                {
                    return "FB = " + D1.ToString("0");
                }
                else if (drain.DrainType == DrainType.Block)
                {
                    return "FB = " + D1.ToString("0");
                }
                else if (drain.DrainType == DrainType.PipeCulvert)
                {
                    return "FB = " + D1.ToString("0");
                }
                else if (drain.DrainType == DrainType.BoxCulvert)
                {
                    return "FB = " + D1.ToString("0");
                }
                else if (drain.DrainType == DrainType.Trapezoid)
                {
                    return "FB = " + D1.ToString("0");
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取尺寸字符串 (不含FB)
        /// </summary>
        public string DimensionStrOnly
        {
            // ToString without the leading FB piece, with the same labels, order, rounding and
            // separators per type, so a layout change needs to be made in both places.
            get
            {
                if (drain.DrainType == DrainType.HalfRound)
                {
                    return "H1 = " + D2.ToString("0")
                     + ",H2 = " + D5.ToString()
                     + ",W1 = " + D3.ToString("0")
                     + ",W2 = " + D4.ToString("0");
                }
                else if (drain.DrainType == DrainType.Box)
                {
                    return "W = " + D2.ToString("0")
                      + ", H = " + D3.ToString("0");
                }
                else if (drain.DrainType == DrainType.VShape)
                {
                    return "H = " + D2.ToString("0")
                         + ", W1 = " + D3.ToString("0")
                         + ", W2 = " + D4.ToString("0");
                }
                else if (drain.DrainType == DrainType.Block)
                {
                    return "H1 = " + D2.ToString("0")
                         + ",W1 = " + D3.ToString("0")
                         + ",R = " + D4.ToString("0")
                         + ",H2 = " + D5.ToString("0")
                         + ",W2 = " + D6.ToString("0");
                }
                else if (drain.DrainType == DrainType.PipeCulvert)
                {
                    return "Ø = " + D3.ToString("0");
                }
                else if (drain.DrainType == DrainType.BoxCulvert)
                {
                    return "W = " + D3.ToString("0")
                         + ",D = " + D4.ToString("0");
                }
                else if (drain.DrainType == DrainType.Trapezoid)
                {
                    return "H = " + D2.ToString("0")
                         + ",W2 = " + D3.ToString("0")
                         + ",W1 = " + D4.ToString("0");
                }
                else
                    return string.Empty;
            }
        }

        #region Verify

        /// <summary>
        /// 校验参数是否正确
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool Verify(out string errMsg)
        {
            // errMsg is filled only on failure and stays empty when the checks pass. When the
            // drain's IterateDimension flag is set, every check is skipped.
            errMsg = string.Empty;
            if (this.drain.IterateDimension) return true;

            // HalfRound, Box and VShape have no checks here, and Trapezoid or any other type falls
            // through to true.
            if (this.drain.drainType == DrainType.HalfRound
              || this.drain.drainType == DrainType.Box
              || this.drain.drainType == DrainType.VShape)
            {
            }
            else if (this.drain.drainType == DrainType.Block)
            {
                //规格
                if (D4 > Math.Min(D5 / 2, D6 / 2))
                {
                    // R (D4) may be at most half the smaller of H2 and W2: H2 = 300 and W2 = 400
                    // give a limit of 150.0, so R = 160 fails.
                    errMsg = "R must be less than or equal to " + (Math.Min(D5 / 2, D6 / 2)).ToString("0.0") + "mm.";
                    return false;
                }
            }
            else if (this.drain.drainType == DrainType.PipeCulvert)
            {
                //规格
                if (D1 > D3)
                {
                    // PipeCulvert freeboard may not exceed the diameter, e.g. FB 1200 with Ø 1000
                    // fails; the limit is printed rounded to a whole number.
                    errMsg = "FB must be less than or equal to " + D3.ToString("0") + "mm.";
                    return false;
                }
            }
            else if (this.drain.drainType == DrainType.BoxCulvert)
            {
                //规格
                if (D1 > D4)
                {
                    // BoxCulvert freeboard is compared with the depth D in D4, not with the width.
                    errMsg = "FB must be less than or equal to " + D4.ToString("0") + "mm.";
                    return false;
                }
            }

            return true;
        }

        #endregion

        #endregion

        #region IMESSerialize

        public void Serialize(System.IO.BinaryWriter writer)
        {
            //版本号
            int version = 2;
            // The record is an Int32 version followed by six doubles in field order d1 to d6.
            // Deserialize reads the same order, so adding or reordering fields needs a new version
            // number and reader.
            writer.Write(version);

            writer.Write(d1);
            writer.Write(d2);
            writer.Write(d3);
            writer.Write(d4);
            writer.Write(d5);
            writer.Write(d6);
        }

        public void Deserialize(System.IO.BinaryReader reader)
        {
            // Dispatches on the stored version; for any version other than 1 or 2, nothing more is
            // read and the fields keep their values.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
            }


        }

        //版本1
        void Deserialize1(System.IO.BinaryReader reader)
        {
            // Version 1 holds the same six doubles as version 2; the difference lies in the
            // adjustments below.
            d1 = reader.ReadDouble();
            d2 = reader.ReadDouble();
            d3 = reader.ReadDouble();
            d4 = reader.ReadDouble();
            d5 = reader.ReadDouble();
            d6 = reader.ReadDouble();

            if (drain.drainType == DrainType.HalfRound && d5 == 0)
            {
                // A zero H2 for HalfRound is rebuilt as half of W2, e.g. W2 = 400 gives 200; a
                // nonzero stored H2 is kept.
                d5 = d4 / 2;
            }
            if (drain.drainType == DrainType.VShape)
            {
                // For VShape, the stored d3 is split into two equal widths, so W1 + W2, and
                // therefore Size, equals the stored value. For example, 600 becomes W1 = 300 and
                // W2 = 300, and the stored d4 is replaced.
                d3 /= 2;
                d4 = d3;
            }
        }

        //版本2
        void Deserialize2(System.IO.BinaryReader reader)
        {
            d1 = reader.ReadDouble();
            d2 = reader.ReadDouble();
            d3 = reader.ReadDouble();
            d4 = reader.ReadDouble();
            d5 = reader.ReadDouble();
            d6 = reader.ReadDouble();

            if (drain.drainType == DrainType.HalfRound && d5 == 0)
            {
                // Same HalfRound rule as version 1; VShape widths are kept as stored.
                d5 = d4 / 2;
            }
        }

        #endregion
    }
}
