/*
 * Fills DrainType objects with starting settings: shared gradient, freeboard and colour-by-layer
 * values, a per-shape colour, a fresh catalogue of standard dimension entries, and a Manning
 * coefficient object with 0.013 in every slot. Callers pick a shape by DrainTypes.ID through
 * LoadDefault, which hands off to one private loader per shape, either for a single DrainType or
 * for each item of an ObservableCollectionEx. Every loader first calls LoadCommonDefaults and then
 * replaces Dimensions and ManningCoefficients outright, so nothing from their earlier state
 * survives. SetManningCoefficients is a separate path that swaps only the coefficient object,
 * putting one caller-given value in every slot. Ten shapes are handled, and any other ID throws
 * NotImplementedException.
 */
using System;
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.DraNet.Data.Materials;

namespace DALSARIO.DraNet.Data.DrainTypes
{
	/// <summary>
	/// Has no mutable fields. Every method's effect lands on the DrainType or collection passed in,
	/// and the four defaults below are read each time a loader runs.
	/// </summary>
	public static class DrainTypesDefault
	{
		/// <summary>
		/// Copied into Freeboard by LoadCommonDefaults. It is static readonly rather than const, so
		/// it is a field read at run time and cannot be reassigned after type initialisation.
		/// </summary>
		public static readonly double FreeBoardDefault = 50;
		/// <summary>
		/// Copied into MaxGradient as given. Nothing in this class compares it with
		/// MinGradientDefault or checks the order of the two values.
		/// </summary>
		public static readonly double MaxGradientDefault = 50;
		/// <summary>
		/// Copied into MinGradient as given, alongside MaxGradientDefault, by the same
		/// LoadCommonDefaults call.
		/// </summary>
		public static readonly double MinGradientDefault = 200;
		/// <summary>
		/// Fills every coefficient slot built by the private loaders; for example, LoadBoxDefaults
		/// passes it three times and LoadPipeCulvertDefaults once. SetManningCoefficients does not
		/// use it, because its value comes from the caller.
		/// </summary>
		public static readonly double ManningCoefficientDefault = 0.013;

		#region public functions

		/// <summary>
		/// Replaces dt.ManningCoefficients with a new shape-specific object in which every
		/// constructor argument is uniformValue. The shape comes from dt.ID, so the ID must already
		/// be set. The argument count follows each coefficient type: one for PipeCulvert, two for
		/// VShape, three or four for the others. For example, dt.ID = Block with 0.015 yields
		/// ManningCoeffBlock(0.015, 0.015, 0.015, 0.015). Dimensions, colour and gradients are left
		/// untouched.
		/// </summary>
		public static void SetManningCoefficients(DrainType dt, double uniformValue)
        {
            switch (dt.ID)
            {
				case DrainTypes.ID.Box:
					dt.ManningCoefficients = new ManningCoeffBox(uniformValue, uniformValue, uniformValue);
					break;
				case DrainTypes.ID.Block:
					dt.ManningCoefficients = new ManningCoeffBlock(uniformValue, uniformValue, uniformValue, uniformValue);
					break;
				case DrainTypes.ID.BoxCulvert:
					dt.ManningCoefficients = new ManningCoeffBoxCulvert(uniformValue, uniformValue, uniformValue, uniformValue);
					break;
				case DrainTypes.ID.HalfRound:
					dt.ManningCoefficients = new ManningCoeffHalfRound(uniformValue, uniformValue, uniformValue, uniformValue);
					break;
				case DrainTypes.ID.PipeCulvert:
					dt.ManningCoefficients = new ManningCoeffPipeCulvert(uniformValue);
					break;
				case DrainTypes.ID.Trapezoid:
					dt.ManningCoefficients = new ManningCoeffTrapezoid(uniformValue, uniformValue, uniformValue);
					break;
				case DrainTypes.ID.UDrainDWF:
					dt.ManningCoefficients = new ManningCoeffUDrainDWF(uniformValue, uniformValue, uniformValue);
					break;
				case DrainTypes.ID.UDrainStandard:
					dt.ManningCoefficients = new ManningCoeffUDrainStandard(uniformValue, uniformValue, uniformValue);
					break;
				case DrainTypes.ID.VShape:
					dt.ManningCoefficients = new ManningCoeffVShape(uniformValue, uniformValue);
					break;
				case DrainTypes.ID.SUDrain:
					dt.ManningCoefficients = new ManningCoeffSUDrain(uniformValue, uniformValue, uniformValue);
					break;
				// Any ID outside these ten cases throws before anything is assigned, so dt keeps
				// its previous coefficient object.
				default:
					throw new NotImplementedException($"{dt.ID} is not implemented");
            }
        }

		/// <summary>
		/// Unwraps mannig.Value and forwards it to the double overload, so dt.ID still decides
		/// which coefficient type is built.
		/// </summary>
		public static void SetManningCoefficients(DrainType dt, ManningCoeffUniform mannig) 
		{
			SetManningCoefficients(dt, mannig.Value);
        }

		/// <summary>
		/// Resets one DrainType to the defaults of the shape named by drainID. The switch reads
		/// drainID, not dt.ID, and nothing checks that they agree: passing Box for a drain whose ID
		/// is Trapezoid fills it with Box dimensions and ManningCoeffBox. Because each loader
		/// assigns new Dimensions and ManningCoefficients objects, calling this twice leaves one
		/// catalogue rather than a doubled one.
		/// </summary>
		public static void LoadDefault(DrainTypes.ID drainID, DrainType dt)
        {
			switch (drainID)
			{
				case DrainTypes.ID.Block:
					LoadBlockDefaults(dt);
					break;
				case DrainTypes.ID.Box:
					LoadBoxDefaults(dt);
					break;
				case DrainTypes.ID.BoxCulvert:
					LoadBoxCulvertDefaults(dt);
					break;
				case DrainTypes.ID.HalfRound:
					LoadHalfRoundDefaults(dt);
					break;
				case DrainTypes.ID.PipeCulvert:
					LoadPipeCulvertDefaults(dt);
					break;
				case DrainTypes.ID.Trapezoid:
					LoadTrapezoidDefaults(dt);
					break;
				case DrainTypes.ID.UDrainDWF:
					LoadUDrainDWFDefaults(dt);
					break;
				case DrainTypes.ID.UDrainStandard:
					LoadUDrainStandardDefaults(dt);
					break;
				case DrainTypes.ID.VShape:
					LoadVShapeDefaults(dt);
					break;
				case DrainTypes.ID.SUDrain:
					LoadSUDrainDefault(dt);
					break;
				// Unlisted IDs throw here before any loader runs, so dt is left unchanged.
				default:
					throw new NotImplementedException($"{drainID} not yet implemented the load default method");
			}
		}
		/// <summary>
		/// Applies the loader chosen by drainID to every item in dtList, whatever each item's own
		/// ID is, so a mixed list ends with every item holding that one shape's defaults. An empty
		/// list is left as is for the ten known IDs.
		/// </summary>
		public static void LoadDefault(DrainTypes.ID drainID, DALSARIO.Library.Mvvm.DataStructures.ObservableCollectionEx<DrainType> dtList)
		{
			switch (drainID)
			{
				case DrainTypes.ID.Block:
					LoadDrainsDefault(dtList, LoadBlockDefaults);
					break;
				case DrainTypes.ID.Box:
					LoadDrainsDefault(dtList, LoadBoxDefaults);
					break;
				case DrainTypes.ID.BoxCulvert:
					LoadDrainsDefault(dtList, LoadBoxCulvertDefaults);
					break;
				case DrainTypes.ID.HalfRound:
					LoadDrainsDefault(dtList, LoadHalfRoundDefaults);
					break;
				case DrainTypes.ID.PipeCulvert:
					LoadDrainsDefault(dtList, LoadPipeCulvertDefaults);
					break;
				case DrainTypes.ID.Trapezoid:
					LoadDrainsDefault(dtList, LoadTrapezoidDefaults);
					break;
				case DrainTypes.ID.UDrainDWF:
					LoadDrainsDefault(dtList, LoadUDrainDWFDefaults);
					break;
				case DrainTypes.ID.UDrainStandard:
					LoadDrainsDefault(dtList, LoadUDrainStandardDefaults);
					break;
				case DrainTypes.ID.VShape:
					LoadDrainsDefault(dtList, LoadVShapeDefaults);
					break;
				case DrainTypes.ID.SUDrain:
					LoadDrainsDefault(dtList, LoadSUDrainDefault);
					break;
				// The switch runs before LoadDrainsDefault, so an unknown ID throws even for an
				// empty list and no item is modified.
				default:
					throw new NotImplementedException($"{drainID} not yet implemented the load default method");

			}
		}
		#endregion

		#region private functions
		/// <summary>
		/// Sets the values shared by every shape; each loader calls this first and then sets
		/// CustomColor itself. ColorByLayer is set to true here for every shape, so after any
		/// default load that flag is on whichever CustomColor the loader then picks.
		/// </summary>
		private static void LoadCommonDefaults(DrainType target)
		{
			target.MaxGradient = MaxGradientDefault;
			target.MinGradient = MinGradientDefault;
			target.ColorByLayer = true;
			target.Freeboard = FreeBoardDefault;
		}
		/// <summary>
		/// Runs customLoadAction once per item in enumeration order, changing each item's own
		/// properties but never adding to or removing from drainTypes. If an action throws partway
		/// through, earlier items keep their new defaults and later items are not touched.
		/// </summary>
		private static void LoadDrainsDefault(DALSARIO.Library.Mvvm.DataStructures.ObservableCollectionEx<DrainType> drainTypes, 
					Action<DrainType> customLoadAction)
		{
			foreach (var item in drainTypes)
			{
				customLoadAction(item);
			}
		}

		/// <summary>
		/// Six HalfRound entries, each given only W2 and MaterialThickness, added in the listed
		/// order, so index 0 is W2 225 and index 5 is W2 600. Values are stored as written, with no
		/// sorting or checking here.
		/// </summary>
		private static void LoadHalfRoundDefaults(DrainType target)
		{
			LoadCommonDefaults(target);
			target.CustomColor = System.Windows.Media.Colors.Coral;
			// A new collection is assigned instead of clearing the old one. Any object still
			// holding a reference to the previous Dimensions collection keeps its old entries and
			// never sees these additions; the same holds in every loader below.
			target.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();
			// Each entry receives target as its constructor argument before the object initializer
			// sets its properties.
			target.Dimensions.Add(new HalfRound(target) { W2 = 225, MaterialThickness = 50.0 });
			target.Dimensions.Add(new HalfRound(target) { W2 = 300, MaterialThickness = 65.0 });
			target.Dimensions.Add(new HalfRound(target) { W2 = 305, MaterialThickness = 65.0 });
			target.Dimensions.Add(new HalfRound(target) { W2 = 375, MaterialThickness = 55.0 });
			target.Dimensions.Add(new HalfRound(target) { W2 = 450, MaterialThickness = 65.0 });
			target.Dimensions.Add(new HalfRound(target) { W2 = 600, MaterialThickness = 90.0 });
			// Four slots, all 0.013, the same count SetManningCoefficients uses for HalfRound.
			target.ManningCoefficients = new ManningCoeffHalfRound(ManningCoefficientDefault,
				ManningCoefficientDefault, ManningCoefficientDefault, ManningCoefficientDefault);
		}

		/// <summary>
		/// Five Block entries in which H2 equals W2, from 225 up to 600. The loop after them gives
		/// each one R = 75, since the initializers do not set R.
		/// </summary>
		private static void LoadBlockDefaults(DrainType target)
		{
			LoadCommonDefaults(target);
			target.CustomColor = System.Windows.Media.Colors.Firebrick;
			target.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();
			target.Dimensions.Add(new Block(target) { H2 = 225, W2 = 225, MaterialThickness = 50 });
			target.Dimensions.Add(new Block(target) { H2 = 300, W2 = 300, MaterialThickness = 65 });
			target.Dimensions.Add(new Block(target) { H2 = 375, W2 = 375, MaterialThickness = 55 });
			target.Dimensions.Add(new Block(target) { H2 = 450, W2 = 450, MaterialThickness = 65 });
			target.Dimensions.Add(new Block(target) { H2 = 600, W2 = 600, MaterialThickness = 90 });
			// The loop variable is typed Block, so each element is cast. This holds only because
			// all five entries were just added as Block; inserting any other DimensionsBase before
			// this loop would raise InvalidCastException.
			foreach (Block myProperty in target.Dimensions)
			{
				myProperty.R = 75;
			}
			// Four coefficient slots for Block, each 0.013.
			target.ManningCoefficients = new ManningCoeffBlock(ManningCoefficientDefault,
				ManningCoefficientDefault, ManningCoefficientDefault, ManningCoefficientDefault);
		}

		/// <summary>
		/// Builds 34 UDrainStandard entries grouped by Width: 600 has 3 heights, 750 has 4, 900 has
		/// 5, 1200 has 7, 1500 has 7 and 1800 has 8. Within a group Height climbs in steps of 150
		/// and never exceeds Width. Groups for Width 1500 and 1800 start at Height 600 and 750
		/// instead of 300.
		/// </summary>
		private static void LoadUDrainStandardDefaults(DrainType target)
		{
			LoadCommonDefaults(target);
			target.CustomColor = System.Windows.Media.Colors.DarkBlue;
			target.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();
			// For Width 600 through 900, td equals MaterialThickness: 70 for Width 600 and 80 for
			// 750 and 900.
			target.Dimensions.Add(new UDrainStandard(target) { Width = 600, Height = 300, td = 70, MaterialThickness = 70 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 600, Height = 450, td = 70, MaterialThickness = 70 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 600, Height = 600, td = 70, MaterialThickness = 70 });

			target.Dimensions.Add(new UDrainStandard(target) { Width = 750, Height = 300, td = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 750, Height = 450, td = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 750, Height = 600, td = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 750, Height = 750, td = 80, MaterialThickness = 80 });

			target.Dimensions.Add(new UDrainStandard(target) { Width = 900, Height = 300, td = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 900, Height = 450, td = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 900, Height = 600, td = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 900, Height = 750, td = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 900, Height = 900, td = 80, MaterialThickness = 80 });

			// From Width 1200 the two values part: td is 50 while MaterialThickness is 95 for
			// every height in this group.
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1200, Height = 300, td = 50, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1200, Height = 450, td = 50, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1200, Height = 600, td = 50, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1200, Height = 750, td = 50, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1200, Height = 900, td = 50, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1200, Height = 1050, td = 50, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1200, Height = 1200, td = 50, MaterialThickness = 95 });

			target.Dimensions.Add(new UDrainStandard(target) { Width = 1500, Height = 600, td = 50, MaterialThickness = 100 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1500, Height = 750, td = 50, MaterialThickness = 100 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1500, Height = 900, td = 50, MaterialThickness = 100 });
			// Within Width 1500, td switches from 50 to 100 at Height 1050 while MaterialThickness
			// stays 100, so in this group td depends on Height as well as Width.
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1500, Height = 1050, td = 100, MaterialThickness = 100 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1500, Height = 1200, td = 100, MaterialThickness = 100 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1500, Height = 1350, td = 100, MaterialThickness = 100 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1500, Height = 1500, td = 100, MaterialThickness = 100 });

			// For Width 1800, td and MaterialThickness are both 115 again at every height.
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1800, Height = 750, td = 115, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1800, Height = 900, td = 115, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1800, Height = 1050, td = 115, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1800, Height = 1200, td = 115, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1800, Height = 1350, td = 115, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1800, Height = 1500, td = 115, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1800, Height = 1650, td = 115, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainStandard(target) { Width = 1800, Height = 1800, td = 115, MaterialThickness = 115 });

			// Three coefficient slots of 0.013, the same count SetManningCoefficients uses for
			// UDrainStandard.
			target.ManningCoefficients = new ManningCoeffUDrainStandard(ManningCoefficientDefault, 
				ManningCoefficientDefault, ManningCoefficientDefault);
		}

		/// <summary>
		/// Uses the same 34 Width/Height pairs, in the same order and with the same td and
		/// MaterialThickness per row, as LoadUDrainStandardDefaults, so index i gives the same size
		/// in both catalogues. It adds c and e, which depend only on Width.
		/// </summary>
		private static void LoadUDrainDWFDefaults(DrainType target)
		{
			LoadCommonDefaults(target);
			// This is the same DarkBlue used for UDrainStandard and Box, so CustomColor alone does
			// not tell these three shapes apart.
			target.CustomColor = System.Windows.Media.Colors.DarkBlue;
			target.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();

			// Width 600 rows use c = 300 and e = 70.
			target.Dimensions.Add(new UDrainDWF(target) { Width = 600, Height = 300, td = 70, c = 300, e = 70, MaterialThickness = 70 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 600, Height = 450, td = 70, c = 300, e = 70, MaterialThickness = 70 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 600, Height = 600, td = 70, c = 300, e = 70, MaterialThickness = 70 });

			// Width 750 and Width 900 rows share c = 450 and e = 80.
			target.Dimensions.Add(new UDrainDWF(target) { Width = 750, Height = 300, td = 80, c = 450, e = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 750, Height = 450, td = 80, c = 450, e = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 750, Height = 600, td = 80, c = 450, e = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 750, Height = 750, td = 80, c = 450, e = 80, MaterialThickness = 80 });

			target.Dimensions.Add(new UDrainDWF(target) { Width = 900, Height = 300, td = 80, c = 450, e = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 900, Height = 450, td = 80, c = 450, e = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 900, Height = 600, td = 80, c = 450, e = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 900, Height = 750, td = 80, c = 450, e = 80, MaterialThickness = 80 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 900, Height = 900, td = 80, c = 450, e = 80, MaterialThickness = 80 });

			// Every row from Width 1200 up uses c = 1075 and e = 225, whatever its td and
			// MaterialThickness.
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1200, Height = 300, td = 50, c = 1075, e = 225, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1200, Height = 450, td = 50, c = 1075, e = 225, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1200, Height = 600, td = 50, c = 1075, e = 225, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1200, Height = 750, td = 50, c = 1075, e = 225, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1200, Height = 900, td = 50, c = 1075, e = 225, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1200, Height = 1050, td = 50, c = 1075, e = 225, MaterialThickness = 95 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1200, Height = 1200, td = 50, c = 1075, e = 225, MaterialThickness = 95 });

			target.Dimensions.Add(new UDrainDWF(target) { Width = 1500, Height = 600, td = 50, c = 1075, e = 225, MaterialThickness = 100 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1500, Height = 750, td = 50, c = 1075, e = 225, MaterialThickness = 100 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1500, Height = 900, td = 50, c = 1075, e = 225, MaterialThickness = 100 });
			// As in the standard U-drain list, td moves from 50 to 100 at Height 1050 for Width
			// 1500 while c and e stay fixed.
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1500, Height = 1050, td = 100, c = 1075, e = 225, MaterialThickness = 100 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1500, Height = 1200, td = 100, c = 1075, e = 225, MaterialThickness = 100 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1500, Height = 1350, td = 100, c = 1075, e = 225, MaterialThickness = 100 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1500, Height = 1500, td = 100, c = 1075, e = 225, MaterialThickness = 100 });

			target.Dimensions.Add(new UDrainDWF(target) { Width = 1800, Height = 750, td = 115, c = 1075, e = 225, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1800, Height = 900, td = 115, c = 1075, e = 225, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1800, Height = 1050, td = 115, c = 1075, e = 225, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1800, Height = 1200, td = 115, c = 1075, e = 225, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1800, Height = 1350, td = 115, c = 1075, e = 225, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1800, Height = 1500, td = 115, c = 1075, e = 225, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1800, Height = 1650, td = 115, c = 1075, e = 225, MaterialThickness = 115 });
			target.Dimensions.Add(new UDrainDWF(target) { Width = 1800, Height = 1800, td = 115, c = 1075, e = 225, MaterialThickness = 115 });

			// Three coefficient slots of 0.013, like UDrainStandard.
			target.ManningCoefficients = new ManningCoeffUDrainDWF(ManningCoefficientDefault,
				ManningCoefficientDefault, ManningCoefficientDefault);
		}

		/// <summary>
		/// Box catalogue with the same 34 Width/Height pairs as the U-drain loaders and the same
		/// MaterialThickness per Width (70, 80, 80, 95, 100, 115). Box entries set no td, c or e,
		/// so only size and thickness carry over.
		/// </summary>
		private static void LoadBoxDefaults(DrainType target)
		{
			LoadCommonDefaults(target);
			target.CustomColor = System.Windows.Media.Colors.DarkBlue;
			target.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();
			target.Dimensions.Add(new Box(target) { Width = 600, Height = 300, MaterialThickness = 70 });
			target.Dimensions.Add(new Box(target) { Width = 600, Height = 450, MaterialThickness = 70 });
			target.Dimensions.Add(new Box(target) { Width = 600, Height = 600, MaterialThickness = 70 });

			target.Dimensions.Add(new Box(target) { Width = 750, Height = 300, MaterialThickness = 80 });
			target.Dimensions.Add(new Box(target) { Width = 750, Height = 450, MaterialThickness = 80 });
			target.Dimensions.Add(new Box(target) { Width = 750, Height = 600, MaterialThickness = 80 });
			target.Dimensions.Add(new Box(target) { Width = 750, Height = 750, MaterialThickness = 80 });

			target.Dimensions.Add(new Box(target) { Width = 900, Height = 300, MaterialThickness = 80 });
			target.Dimensions.Add(new Box(target) { Width = 900, Height = 450, MaterialThickness = 80 });
			target.Dimensions.Add(new Box(target) { Width = 900, Height = 600, MaterialThickness = 80 });
			target.Dimensions.Add(new Box(target) { Width = 900, Height = 750, MaterialThickness = 80 });
			target.Dimensions.Add(new Box(target) { Width = 900, Height = 900, MaterialThickness = 80 });

			target.Dimensions.Add(new Box(target) { Width = 1200, Height = 300, MaterialThickness = 95 });
			target.Dimensions.Add(new Box(target) { Width = 1200, Height = 450, MaterialThickness = 95 });
			target.Dimensions.Add(new Box(target) { Width = 1200, Height = 600, MaterialThickness = 95 });
			target.Dimensions.Add(new Box(target) { Width = 1200, Height = 750, MaterialThickness = 95 });
			target.Dimensions.Add(new Box(target) { Width = 1200, Height = 900, MaterialThickness = 95 });
			target.Dimensions.Add(new Box(target) { Width = 1200, Height = 1050, MaterialThickness = 95 });
			target.Dimensions.Add(new Box(target) { Width = 1200, Height = 1200, MaterialThickness = 95 });

			target.Dimensions.Add(new Box(target) { Width = 1500, Height = 600, MaterialThickness = 100 });
			target.Dimensions.Add(new Box(target) { Width = 1500, Height = 750, MaterialThickness = 100 });
			target.Dimensions.Add(new Box(target) { Width = 1500, Height = 900, MaterialThickness = 100 });
			target.Dimensions.Add(new Box(target) { Width = 1500, Height = 1050, MaterialThickness = 100 });
			target.Dimensions.Add(new Box(target) { Width = 1500, Height = 1200, MaterialThickness = 100 });
			target.Dimensions.Add(new Box(target) { Width = 1500, Height = 1350, MaterialThickness = 100 });
			target.Dimensions.Add(new Box(target) { Width = 1500, Height = 1500, MaterialThickness = 100 });

			target.Dimensions.Add(new Box(target) { Width = 1800, Height = 750, MaterialThickness = 115 });
			target.Dimensions.Add(new Box(target) { Width = 1800, Height = 900, MaterialThickness = 115 });
			target.Dimensions.Add(new Box(target) { Width = 1800, Height = 1050, MaterialThickness = 115 });
			target.Dimensions.Add(new Box(target) { Width = 1800, Height = 1200, MaterialThickness = 115 });
			target.Dimensions.Add(new Box(target) { Width = 1800, Height = 1350, MaterialThickness = 115 });
			target.Dimensions.Add(new Box(target) { Width = 1800, Height = 1500, MaterialThickness = 115 });
			target.Dimensions.Add(new Box(target) { Width = 1800, Height = 1650, MaterialThickness = 115 });
			target.Dimensions.Add(new Box(target) { Width = 1800, Height = 1800, MaterialThickness = 115 });
			// Three coefficient slots, matching the ManningCoeffBox case in
			// SetManningCoefficients.
			target.ManningCoefficients = new ManningCoeffBox(ManningCoefficientDefault,
				ManningCoefficientDefault, ManningCoefficientDefault);

		}

		/// <summary>
		/// Same 34 size pairs and thicknesses as Box, but the horizontal size goes into InnerWidth
		/// instead of Width. The coefficient object has four slots rather than Box's three.
		/// </summary>
		private static void LoadBoxCulvertDefaults(DrainType target)
		{
			LoadCommonDefaults(target);
			// SeaGreen sets culverts apart from the DarkBlue Box and U-drain entries.
			target.CustomColor = System.Windows.Media.Colors.SeaGreen;
			target.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 600, Height = 300, MaterialThickness = 70 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 600, Height = 450, MaterialThickness = 70 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 600, Height = 600, MaterialThickness = 70 });

			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 750, Height = 300, MaterialThickness = 80 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 750, Height = 450, MaterialThickness = 80 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 750, Height = 600, MaterialThickness = 80 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 750, Height = 750, MaterialThickness = 80 });

			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 900, Height = 300, MaterialThickness = 80 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 900, Height = 450, MaterialThickness = 80 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 900, Height = 600, MaterialThickness = 80 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 900, Height = 750, MaterialThickness = 80 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 900, Height = 900, MaterialThickness = 80 });

			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1200, Height = 300, MaterialThickness = 95 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1200, Height = 450, MaterialThickness = 95 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1200, Height = 600, MaterialThickness = 95 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1200, Height = 750, MaterialThickness = 95 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1200, Height = 900, MaterialThickness = 95 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1200, Height = 1050, MaterialThickness = 95 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1200, Height = 1200, MaterialThickness = 95 });

			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1500, Height = 600, MaterialThickness = 100 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1500, Height = 750, MaterialThickness = 100 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1500, Height = 900, MaterialThickness = 100 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1500, Height = 1050, MaterialThickness = 100 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1500, Height = 1200, MaterialThickness = 100 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1500, Height = 1350, MaterialThickness = 100 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1500, Height = 1500, MaterialThickness = 100 });

			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1800, Height = 750, MaterialThickness = 115 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1800, Height = 900, MaterialThickness = 115 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1800, Height = 1050, MaterialThickness = 115 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1800, Height = 1200, MaterialThickness = 115 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1800, Height = 1350, MaterialThickness = 115 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1800, Height = 1500, MaterialThickness = 115 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1800, Height = 1650, MaterialThickness = 115 });
			target.Dimensions.Add(new BoxCulvert(target) { InnerWidth = 1800, Height = 1800, MaterialThickness = 115 });

			target.ManningCoefficients = new ManningCoeffBoxCulvert(ManningCoefficientDefault,
				ManningCoefficientDefault, ManningCoefficientDefault, ManningCoefficientDefault);
		}

		/// <summary>
		/// Sixteen entries with InnerDiameter from 150 to 1800, stepping by 75 up to 750 and by 150
		/// after that. MaterialThickness stays 35 up to 375, then rises: 450 gives 40, 525 gives
		/// 45, 600 and 675 give 50, and from 750 it grows by 10 per step, ending at 125 for 1800.
		/// </summary>
		private static void LoadPipeCulvertDefaults(DrainType target)
		{
			LoadCommonDefaults(target);
			target.CustomColor = System.Windows.Media.Colors.SkyBlue;
			target.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 150, MaterialThickness = 35 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 225, MaterialThickness = 35 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 300, MaterialThickness = 35 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 375, MaterialThickness = 35 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 450, MaterialThickness = 40 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 525, MaterialThickness = 45 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 600, MaterialThickness = 50 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 675, MaterialThickness = 50 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 750, MaterialThickness = 55 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 900, MaterialThickness = 65 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 1050, MaterialThickness = 75 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 1200, MaterialThickness = 85 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 1350, MaterialThickness = 95 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 1500, MaterialThickness = 105 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 1650, MaterialThickness = 115 });
			target.Dimensions.Add(new PipeCulvert(target) { InnerDiameter = 1800, MaterialThickness = 125 });
			// PipeCulvert is the only shape here whose coefficient object takes a single value.
			target.ManningCoefficients = new ManningCoeffPipeCulvert(ManningCoefficientDefault);
		}

		/// <summary>
		/// Four Trapezoid entries in which W2 equals Height and W1 is three times Height; for
		/// example, Height 300 gives W2 300 and W1 900. MaterialThickness is 50 in every row.
		/// </summary>
		private static void LoadTrapezoidDefaults(DrainType target)
		{
			LoadCommonDefaults(target);
			target.CustomColor = System.Windows.Media.Colors.Magenta;
			target.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();
			target.Dimensions.Add(new Trapezoid(target) { Height = 150, W2 = 150, W1=450, MaterialThickness = 50 });
			target.Dimensions.Add(new Trapezoid(target) { Height = 300, W2 = 300, W1= 900, MaterialThickness = 50 });
			target.Dimensions.Add(new Trapezoid(target) { Height = 450, W2 = 450, W1=1350, MaterialThickness = 50 });
			target.Dimensions.Add(new Trapezoid(target) { Height = 600, W2 = 600, W1=1800, MaterialThickness = 50 });
			// Three coefficient slots of 0.013.
			target.ManningCoefficients = new ManningCoeffTrapezoid(ManningCoefficientDefault,
				ManningCoefficientDefault, ManningCoefficientDefault);
		}

		/// <summary>
		/// Four VShape entries in which W1 and W2 are each half of Height; for example, Height 450
		/// gives 225 for both. MaterialThickness is 50 in every row.
		/// </summary>
		private static void LoadVShapeDefaults(DrainType target)
		{
			LoadCommonDefaults(target);
			target.CustomColor = System.Windows.Media.Colors.Snow;
			target.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();
			target.Dimensions.Add(new VShape(target) { Height = 150, W1 = 75,  W2 = 75, MaterialThickness = 50 });
			target.Dimensions.Add(new VShape(target) { Height = 300, W1 = 150,  W2 = 150, MaterialThickness = 50 });
			target.Dimensions.Add(new VShape(target) { Height = 450, W1 = 225, W2 = 225, MaterialThickness = 50 });
			target.Dimensions.Add(new VShape(target) { Height = 600, W1 = 300,  W2 = 300, MaterialThickness = 50 });
			// VShape is the only shape built with two coefficient slots.
			target.ManningCoefficients = new ManningCoeffVShape(ManningCoefficientDefault,
				ManningCoefficientDefault);
		}

		/// <summary>
		/// Four SUDrain entries. Cantilever is 150 with MaterialThickness 75 for Width 600, and 125
		/// with MaterialThickness 100 for Widths 1200 and 1500. Unlike the box-style loaders, the
		/// heights here do not step through every 150 value.
		/// </summary>
		private static void LoadSUDrainDefault(DrainType target)
		{
			LoadCommonDefaults(target);
			target.CustomColor = System.Windows.Media.Colors.Aqua;
			target.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();
			target.Dimensions.Add(new SUDrain(target) { Width = 600, Height = 600, MaterialThickness = 75, Cantilever = 150}); 
			target.Dimensions.Add(new SUDrain(target) { Width = 600, Height = 900, MaterialThickness = 75, Cantilever = 150});
			target.Dimensions.Add(new SUDrain(target) { Width = 1200, Height = 1200, MaterialThickness = 100, Cantilever = 125});
			target.Dimensions.Add(new SUDrain(target) { Width = 1500, Height = 1500, MaterialThickness = 100, Cantilever = 125 });
			// Three coefficient slots of 0.013, the same count SetManningCoefficients uses for
			// SUDrain.
			target.ManningCoefficients = new ManningCoeffSUDrain(ManningCoefficientDefault,
				ManningCoefficientDefault, ManningCoefficientDefault);
		}
		#endregion
	}
}
