using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.PondCAD.Engine.RWH;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project
{
	/// <summary>
	/// The base project for RWH MSMA2 Method
	/// </summary>
	[Description("RWH Water Balance MSMA 2")]
	public class BaseRWHProject_MSMA2_WaterBalance : IRWHProject_MSMA2_WaterBalance, Utilities.Interface.IMESSerialize
	{
		#region attribute
		/// <summary>
		/// Whether to show key point of rainfall
		/// </summary>
		/// <remarks>
		/// Number of items is 3 (in order of lestless existed roof, rational C, impervious pave)
		/// </remarks>
		public bool[] GraphShowPoint { get; set; } = new bool[] { true, true, true };

		/// <summary>
		/// Whether to show value of key point of rainfall
		/// </summary>
		/// <remarks>
		/// Number of items is 3 (in order of lestless existed roof, rational C, impervious pave)
		/// </remarks>
		public bool[] GraphShowValue { get; set; } = new bool[3];

		/// <summary>
		/// The name of the project
		/// </summary>
		public string Name { get; set; } = string.Empty;

		/// <summary>
		/// Rectangular Water Tank Length
		/// </summary>
		public double Length { get; set; } = 1.0;

		/// <summary>
		/// Rectangular Water Tank Width
		/// </summary>
		public double Width { get; set; } = 1.0;

		/// <summary>
		/// The depth of the water in highest water level
		/// </summary>
		public double DepthRect { get; set; } = 1.0;

		/// <summary>
		/// New project constructor
		/// </summary>
		public BaseRWHProject_MSMA2_WaterBalance()
		{
			this._AvgDaysPerMonth = 30.42;

			ProjectProgress = Parameters.ProjectStateEnum.None;
			HarvestedRainfallCalculated = false;
			RequiredTankStorageCalculated = false;
		}
		#endregion attribute

		#region property
		/// <summary>
		/// Is he project using legacy MSMA1 approach that is inherited attributes ony
		/// </summary>
		public bool IsLegacyProject { get { return true; } }

		/// <summary>
		/// Flag whether the project able to proceed to calculation
		/// </summary>
		public bool CanProceedToCalculation { get { return true; } }

		/// <summary>
		/// Information of the project. <i>It will display as tooltip</i>
		/// </summary>
		public string ToolTip { get { return null; } }
		#endregion property

		/// <summary>
		/// Reset the graph settings to default
		/// </summary>
		public void ResetGraphSetting()
		{
			this.GraphShowValue = new bool[3];
			this.GraphShowPoint = new bool[] { true, true, true };
		}

		#region PropertyChanged
		/// <summary>
		/// Event handler
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Send the event to property changed subscriber/UI
		/// </summary>
		/// <param name="propertyName">Name of the property changed</param>
		public void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion PropertyFlag

		#region Project Saving process

		/// <summary>
		/// Serializes the specified writer.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public void Serialize(BinaryWriter writer)
		{
			int version = 2;
			writer.Write(version);

			writer.Write(this.harvestedRainfallDataRooftop != null);
			if (this.harvestedRainfallDataRooftop != null)
			{
				writer.Write(this.harvestedRainfallDataRooftop.Length);
				foreach (var d in this.harvestedRainfallDataRooftop)
				{
					writer.Write(d);
				}
			}

			writer.Write(this.harvestedRainfallDataImpPavement != null);
			if (this.harvestedRainfallDataImpPavement != null)
			{
				writer.Write(this.harvestedRainfallDataImpPavement.Length);
				foreach (var d in this.harvestedRainfallDataImpPavement)
				{
					writer.Write(d);
				}
			}

			writer.Write(this.harvestedRainfallDataLandscape != null);
			if (this.harvestedRainfallDataLandscape != null)
			{
				writer.Write(this.harvestedRainfallDataLandscape.Length);
				foreach (var d in this.harvestedRainfallDataLandscape)
				{
					writer.Write(d);
				}
			}

			writer.Write(this.harvestedRainfallDataSum != null);
			if (this.harvestedRainfallDataSum != null)
			{
				writer.Write(this.harvestedRainfallDataSum.Length);
				foreach (var d in this.harvestedRainfallDataSum)
				{
					writer.Write(d);
				}
			}

			writer.Write(this.HarvestedRainfallRooftop);
			writer.Write(this.HarvestedRainfallImpPavement);
			writer.Write(this.HarvestedRainfallLandscape);

			writer.Write(this.ProvidedTankStorage);

			writer.Write(this.tnkCalc != null);
			if (this.tnkCalc != null)
			{
				writer.Write(this.tnkCalc.GetType().AssemblyQualifiedName);
				this.tnkCalc.Serialize(writer);
				writer.Write(this.RequiredTankStorage);
			}
		}

		/// <summary>
		/// Deserializes the specified reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public void Deserialize(BinaryReader reader)
		{
			int version = reader.ReadInt32();
			switch (version)
			{
				case 1: this.deserialize01(reader); break;
				case 2: this.deserialize02(reader); break;
			}

		}
		private void deserialize01(BinaryReader reader)
		{
			if (reader.ReadBoolean())
			{
				int length = reader.ReadInt32();	// 读取 length
				this.harvestedRainfallDataRooftop = new double[length];
				for (int i = 0; i < length; i++)
				{
					this.harvestedRainfallDataRooftop[i] = reader.ReadDouble();
				}
			}

			if (reader.ReadBoolean())
			{
				int length = reader.ReadInt32();	// 读取 length
				this.harvestedRainfallDataImpPavement = new double[length];
				for (int i = 0; i < length; i++)
				{
					this.harvestedRainfallDataImpPavement[i] = reader.ReadDouble();
				}
			}

			if (reader.ReadBoolean())
			{
				int length = reader.ReadInt32();	// 读取 length
				this.harvestedRainfallDataLandscape = new double[length];
				for (int i = 0; i < length; i++)
				{
					this.harvestedRainfallDataLandscape[i] = reader.ReadDouble();
				}
			}

			if (reader.ReadBoolean())
			{
				int length = reader.ReadInt32();	// 读取 length
				this.harvestedRainfallDataSum = new double[length];
				for (int i = 0; i < length; i++)
				{
					this.harvestedRainfallDataSum[i] = reader.ReadDouble();
				}
			}

			this.ProvidedTankStorage = reader.ReadDouble();

			if (reader.ReadBoolean())
			{
				string assQuaName = reader.ReadString();
				this.tnkCalc = createTankStorageCalculator(assQuaName);
				if (this.tnkCalc != null)
				{
					tnkCalc.Deserialize(reader);
					this.RequiredTankStorage = reader.ReadDouble();
				}
			}
		}
		private static RWHTankStorageCalculator createTankStorageCalculator(string assQuaName)
		{
			Type type = Type.GetType(assQuaName);
			if (type == null || !typeof(RWHTankStorageCalculator).IsAssignableFrom(type))
				return null;
			return Activator.CreateInstance(type) as RWHTankStorageCalculator;
		}
		private void deserialize02(BinaryReader reader)
		{
			if (reader.ReadBoolean())
			{
				int length = reader.ReadInt32();    // 读取 length
				this.harvestedRainfallDataRooftop = new double[length];
				for (int i = 0; i < length; i++)
				{
					this.harvestedRainfallDataRooftop[i] = reader.ReadDouble();
				}
			}

			if (reader.ReadBoolean())
			{
				int length = reader.ReadInt32();    // 读取 length
				this.harvestedRainfallDataImpPavement = new double[length];
				for (int i = 0; i < length; i++)
				{
					this.harvestedRainfallDataImpPavement[i] = reader.ReadDouble();
				}
			}

			if (reader.ReadBoolean())
			{
				int length = reader.ReadInt32();    // 读取 length
				this.harvestedRainfallDataLandscape = new double[length];
				for (int i = 0; i < length; i++)
				{
					this.harvestedRainfallDataLandscape[i] = reader.ReadDouble();
				}
			}

			if (reader.ReadBoolean())
			{
				int length = reader.ReadInt32();    // 读取 length
				this.harvestedRainfallDataSum = new double[length];
				for (int i = 0; i < length; i++)
				{
					this.harvestedRainfallDataSum[i] = reader.ReadDouble();
				}
			}

			this.HarvestedRainfallRooftop = reader.ReadDouble();
			this.HarvestedRainfallImpPavement = reader.ReadDouble();
			this.HarvestedRainfallLandscape = reader.ReadDouble();

			this.ProvidedTankStorage = reader.ReadDouble();

			if (reader.ReadBoolean())
			{
				string assQuaName = reader.ReadString();
				this.tnkCalc = createTankStorageCalculator(assQuaName);
				if (this.tnkCalc != null)
				{
					tnkCalc.Deserialize(reader);
					this.RequiredTankStorage = reader.ReadDouble();
				}
			}
		}

		/// <summary>
		/// Copy this object to target object
		/// </summary>
		/// <param name="target">target object receiving the value</param>
		public void CopyTo(BaseRWHProject_MSMA2_WaterBalance target)
		{
			Utilities.Interface.Copy.CopyObject(this, target);
		}

		/// <summary>
		/// Copy from a source object to this object
		/// </summary>
		/// <param name="source">source object provide the value</param>
		public void CopyFrom(BaseRWHProject_MSMA2_WaterBalance source)
		{
			Utilities.Interface.Copy.CopyObject(source, this);
		}
		#endregion Project Saving process

		#region Instances
		/// <summary>
		/// Gets or sets the project progress.
		/// </summary>
		/// <value>The project progress.</value>
		public Parameters.ProjectStateEnum ProjectProgress { get; set; }

        #endregion Instances

        #region MSMA 2 RWH Calculation Inputs
        private double[] avgMonthlyRainfallData = new double[12];
		/// <summary>
		/// Average rainfall data per month
		/// </summary>
		public double[] AvgMonthlyRainfallData
		{
			get { return this.avgMonthlyRainfallData; }
			set
			{
				if (value.Any(x => x < 0))
					return;
				value.CopyTo(this.avgMonthlyRainfallData, 0);
				this.HarvestedRainfallCalculated = false;
				this.RequiredTankStorageCalculated = false;
				ProjectProgress = Parameters.ProjectStateEnum.ParameterSet;
			}
		}
		/// <summary>
		/// Gets the average yearly rainfall.
		/// </summary>
		/// <value>The average yearly rainfall.</value>
		public double AvgYearlyRainfall { get { return this.AvgMonthlyRainfallData.Sum(); } }

		private double roofFtPrint;
		/// <summary>
		/// Roof’s footprint area
		/// </summary>
		public double RoofFootprint
		{
			get { return this.roofFtPrint; }
			set
			{
				if (value < 0)
					return;
				this.roofFtPrint = value;
				this.HarvestedRainfallCalculated = false;
				this.RequiredTankStorageCalculated = false;
				ProjectProgress = Parameters.ProjectStateEnum.ParameterSet;
			}
		}

		private double impPavement;
		/// <summary>
		/// Impervious pavement's area
		/// </summary>
		public double ImpPavementCA
		{
			get { return this.impPavement; }
			set
			{
				if (value < 0)
					return;
				this.impPavement = value;
				this.HarvestedRainfallCalculated = false;
				this.RequiredTankStorageCalculated = false;
				ProjectProgress = Parameters.ProjectStateEnum.ParameterSet;
			}
		}

		private double landscapeCA;
		/// <summary>
		/// Landscape's area
		/// </summary>
		public double LandscapeCA
		{
			get { return this.landscapeCA; }
			set
			{
				if (value < 0)
					return;
				this.landscapeCA = value;
				this.HarvestedRainfallCalculated = false;
				this.RequiredTankStorageCalculated = false;
				ProjectProgress = Parameters.ProjectStateEnum.ParameterSet;
			}
		}

		private double roofFtPrintRCC = 0.9;
		/// <summary>
		/// Roof rational coefficient
		/// </summary>
		public double RoofRCC
		{
			get { return this.roofFtPrintRCC; }
			set
			{
				if (value <= 0 || value > 1)
					return;
				this.roofFtPrintRCC = value;
				this.HarvestedRainfallCalculated = false;
				this.RequiredTankStorageCalculated = false;
				ProjectProgress = Parameters.ProjectStateEnum.ParameterSet;
			}
		}
		private double impPavementRCC = 0.7;
		/// <summary>
		/// Impervious pavement rational coefficient
		/// </summary>
		public double ImpPavementRCC
		{
			get { return this.impPavementRCC; }
			set
			{
				if (value <= 0 || value > 1)
					return;
				this.impPavementRCC = value;
				this.HarvestedRainfallCalculated = false;
				this.RequiredTankStorageCalculated = false;
				ProjectProgress = Parameters.ProjectStateEnum.ParameterSet;
			}
		}
		private double landscapeCARCC = 0.15;
		/// <summary>
		/// Landscape rational coefficient
		/// </summary>
		public double LandscapeRCC
		{
			get { return this.landscapeCARCC; }
			set
			{
				if (value <= 0 || value > 1)
					return;
				this.landscapeCARCC = value;
				this.HarvestedRainfallCalculated = false;
				this.RequiredTankStorageCalculated = false;
				ProjectProgress = Parameters.ProjectStateEnum.ParameterSet;
			}
		}

		private double[] harvestedRainfallDataRooftop;
		private double[] harvestedRainfallDataImpPavement;
		private double[] harvestedRainfallDataLandscape;
		private double[] harvestedRainfallDataSum;
		/// <summary>
		/// Average number of days in a month
		/// </summary>
		/// <remarks>
		/// It represent thje <c>n'</c> in the manual MSMA
		/// </remarks>
		public double AvgDaysPerMonth
		{
			get { return this._AvgDaysPerMonth; }
			set
			{
				this._AvgDaysPerMonth = value;
				this.HarvestedRainfallCalculated = false;
				this.RequiredTankStorageCalculated = false;
			}
		}
		double _AvgDaysPerMonth = 30.42;

		/// <summary>
		/// Harvested rainfall from roof (only)
		/// </summary>
		public double HarvestedRainfallRooftop { get; set; }
		/// <summary>
		/// Harvested rainfall from impervious pavement (only)
		/// </summary>
		public double HarvestedRainfallImpPavement { get; set; }
		/// <summary>
		/// Harvested rainfall from landscape (only)
		/// </summary>
		public double HarvestedRainfallLandscape { get; set; }
		/// <summary>
		/// Total Yearly Harvested Rainfall
		/// </summary>
		public double TotalYearlyHarvestedRainfall { get { return this.HarvestedRainfallRooftop + this.HarvestedRainfallLandscape + this.HarvestedRainfallImpPavement; } }

		/// <summary>
		/// Indoor water usage list
		/// </summary>
		public IList<WaterUsagePerAppliance> Indoor { get { return this.indoorWaterUsage; } }

		private List<WaterUsagePerAppliance> indoorWaterUsage = new List<WaterUsagePerAppliance>();
		/// <summary>
		/// Outoor water usage list
		/// </summary>
		public IList<WaterUsagePerAppliance> Outdoor { get { return this.outdoorWaterUsage; } }

		private List<WaterUsagePerAppliance> outdoorWaterUsage = new List<WaterUsagePerAppliance>();
		/// <summary>
		/// Total Indoor Water Demand
		/// </summary>
		public double TotalIndoorWaterDemand { get { return this.indoorWaterUsage.Sum(x => x.TotalUsage); } }
		/// <summary>
		/// Total Outdoor Water Demand
		/// </summary>
		public double TotalOutdoorWaterDemand { get { return this.outdoorWaterUsage.Sum(x => x.TotalUsage); } }
		/// <summary>
		/// Average Daily Water Demand
		/// </summary>
		/// <remarks>Average Daily Water Demand is total usage<i>, it means whatever quantity used per day</i></remarks>
		public double AvgDailyWaterDemand { get { return this.TotalIndoorWaterDemand + this.TotalOutdoorWaterDemand; } }
		/// <summary>
		/// Average Monthly Water Demand
		/// </summary>
		public double AvgMonthlyWaterDemand { get { return this.AvgDailyWaterDemand * this.AvgDaysPerMonth / 1000.0; } }
		/// <summary>
		/// Average Yearly Water Demand
		/// </summary>
		public double AvgYearlyWaterDemand { get { return this.AvgMonthlyWaterDemand * 12.0; } }
		/// <summary>
		/// Maximum Daily Water Demand
		/// </summary>
		public double MaxDailyWaterDemand { get { return this.TotalYearlyHarvestedRainfall / 12.0 / this.AvgDaysPerMonth * 1000.0; } }
		/// <summary>
		/// Estimated Monthly Water Demand
		/// </summary>
		public double EstimatedMonthlyWaterDemand { get { return this.AvgYearlyWaterDemand / 12; } }

		#region number not in manual
		/// <summary>
		/// Estimated Monthly Reduced Water Demand
		/// </summary>
		public double EstimatedMonthlyReducedWaterDemand { get { return this.TotalYearlyHarvestedRainfall / 12; } }
		/// <summary>
		/// Average Daily Reduced Water Demand
		/// </summary>
		public double AvgDailyReducedWaterDemand { get { return this.MaxDailyWaterDemand; } }
		/// <summary>
		/// Average Monthly Reduced Water Demand
		/// </summary>
		public double AvgMonthlyReducedWaterDemand { get { return this.MaxDailyWaterDemand * this.AvgDaysPerMonth / 1000.0; } }
		/// <summary>
		/// Average Yearly Reduced Water Demand
		/// </summary>
		public double AvgYearlyReducedWaterDemand { get { return this.AvgMonthlyReducedWaterDemand * 12.0; } }
		#endregion number not in manual

		/// <summary>
		/// Required Water Tank Storage
		/// </summary>
		public double RequiredTankStorage { get; set; }
		/// <summary>
		/// Type of data supplied
		/// </summary>
		public RWHDetailingType TypeOfTank { get; set; }
		/// <summary>
		/// Number of Rectangular Water Tank
		/// </summary>
		public int NosRect { get { return this.nosRect; } set { if (value <= 0) return; this.nosRect = value; } }
		private int nosRect = 1;
		/// <summary>
		/// Circular Water Tank Top Diameter
		/// </summary>
		public double Dtop { get { return this.diameterTopCircular; } set { if (value <= 0D) return; this.diameterTopCircular = value; } }
		private double diameterTopCircular = 1.0;
		/// <summary>
		/// Circular Water Tank Bottom Diameter
		/// </summary>
		public double Dbottom { get { return this.diameterBottomCircular; } set { if (value <= 0D) return; this.diameterBottomCircular = value; } }
		private double diameterBottomCircular = 1.0;
		/// <summary>
		/// Circular Water Tank Depth
		/// </summary>
		public double DepthCircular { get { return this.depthCircular; } set { if (value <= 0D) return; this.depthCircular = value; } }
		private double depthCircular = 1.0;
		/// <summary>
		/// Number of Circular Water Tank
		/// </summary>
		public int NosCircular { get { return this.nosCircular; } set { if (value <= 0) return; this.nosCircular = value; } }
		private int nosCircular = 1;
		/// <summary>
		/// Chosen Water Tank Volume
		/// </summary>
		public double ProvidedTankStorage { get; set; }

		/// <summary>
		/// Get the tank storage calculator
		/// </summary>
		/// <returns>the calculator</returns>
		public RWHTankStorageCalculator GetTankStorageCalculator()
		{
			return this.tnkCalc;
		}
		#endregion MSMA 2 Calculation Inputs

		#region Calculation
		/// <summary>
		/// Add Indoor Water Usage
		/// </summary>
		/// <param name="appliance">Type of Appliance or Location</param>
		/// <param name="unit">Unit of Water Supplied</param>
		/// <param name="avgWtrUsed">Average of Water Used</param>
		/// <param name="frequency">Frequency of using the Appliance</param>
		public void AddIndoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency)
		{
			this.indoorWaterUsage.Add(new WaterUsagePerAppliance
			{
				Appliance = appliance,
				Unit = unit,
				AvgWaterUsed = avgWtrUsed,
				Frequency = frequency
			});

			this.RequiredTankStorageCalculated = false;
			ProjectProgress = Parameters.ProjectStateEnum.ParameterSet;
		}
		/// <summary>
		/// Add Outdoor Water Usage
		/// </summary>
		/// <param name="appliance">Type of Appliance or Location</param>
		/// <param name="unit">Unit of Water Supplied</param>
		/// <param name="avgWtrUsed">Average of Water Used</param>
		/// <param name="frequency">Frequency of using the Appliance</param>
		public void AddOutdoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency)
		{
			this.outdoorWaterUsage.Add(new WaterUsagePerAppliance
			{
				Appliance = appliance,
				Unit = unit,
				AvgWaterUsed = avgWtrUsed,
				Frequency = frequency
			});

			this.RequiredTankStorageCalculated = false;
			ProjectProgress = Parameters.ProjectStateEnum.ParameterSet;
		}

		/// <summary>
		/// Flag whether the averahe harvested rainfall had been calculated
		/// </summary>
		public bool HarvestedRainfallCalculated { get; set; }
		/// <summary>
		/// Calculate The Average Harvested Rainfall
		/// </summary>
		public void CalculateHarvestedRainfall()
		{
			var hrfCalc = new HarvestedRainfallCalculator();

			this.harvestedRainfallDataSum = new double[12];
			if (this.roofFtPrint >= 0)
			{
				this.harvestedRainfallDataRooftop = new double[12];
				for (int i = 0; i < this.avgMonthlyRainfallData.Length; i++)
				{
					this.harvestedRainfallDataRooftop[i] = hrfCalc.CalcAverageHarvestedRainfall(this.avgMonthlyRainfallData[i], roofFtPrint, roofFtPrintRCC);
					harvestedRainfallDataSum[i] += this.harvestedRainfallDataRooftop[i];
				}
				this.HarvestedRainfallRooftop = this.harvestedRainfallDataRooftop.Sum();
			}

			if (this.impPavement >= 0)
			{
				this.harvestedRainfallDataImpPavement = new double[12];
				for (int i = 0; i < this.avgMonthlyRainfallData.Length; i++)
				{
					this.harvestedRainfallDataImpPavement[i] = hrfCalc.CalcAverageHarvestedRainfall(this.avgMonthlyRainfallData[i], impPavement, impPavementRCC);
					harvestedRainfallDataSum[i] += this.harvestedRainfallDataImpPavement[i];
				}
				this.HarvestedRainfallImpPavement = this.harvestedRainfallDataImpPavement.Sum();
			}

			if (this.landscapeCA >= 0)
			{
				this.harvestedRainfallDataLandscape = new double[12];
				for (int i = 0; i < this.avgMonthlyRainfallData.Length; i++)
				{
					this.harvestedRainfallDataLandscape[i] = hrfCalc.CalcAverageHarvestedRainfall(this.avgMonthlyRainfallData[i], landscapeCA, landscapeCARCC);
					harvestedRainfallDataSum[i] += this.harvestedRainfallDataLandscape[i];
				}
				this.HarvestedRainfallLandscape = this.harvestedRainfallDataLandscape.Sum();
			}

			this.HarvestedRainfallCalculated = true;
		}

		/// <summary>
		/// Flag whether the required tank volume had been calculated
		/// </summary>
		public bool RequiredTankStorageCalculated { get; set; }

		private RWHTankStorageCalculator tnkCalc;
		/// <summary>
		/// Iterate required tank storage value
		/// </summary>
		public void CalcRequiredTankStorage()
		{
			if (this.harvestedRainfallDataSum == null || !this.HarvestedRainfallCalculated)
				this.CalculateHarvestedRainfall();

			if (this.AvgYearlyWaterDemand > this.TotalYearlyHarvestedRainfall)
			{
				this.tnkCalc = new RWHTankStorageCalculatorNotEnough();
				this.tnkCalc.EstimatedMonthlyWaterDemand = Math.Round(this.EstimatedMonthlyReducedWaterDemand, 4);
				this.tnkCalc.CalcRequiredTankStorage(this.harvestedRainfallDataSum);
				this.RequiredTankStorage = 	tnkCalc.RequiredTankStorage;
			}
			else
			{
				this.tnkCalc = new RWHTankStorageCalculatorEnough();
				this.tnkCalc.EstimatedMonthlyWaterDemand = Math.Round(this.EstimatedMonthlyWaterDemand, 4);
				this.tnkCalc.CalcRequiredTankStorage(this.harvestedRainfallDataSum);
				this.RequiredTankStorage = 	tnkCalc.RequiredTankStorage;
			}

			this.RequiredTankStorageCalculated = true;
		}

		/// <summary>
		/// Calculate Chosen Water Tank
		/// </summary>
		public void CalculateTankStorage()
		{
			if (this.TypeOfTank == 
				RWHDetailingType.Circular)
			{
				IPondVolumeCalculator topTankVol = new AboveGroundCircularPondVolume(this.Dtop, this.Dbottom, this.DepthCircular);
				this.ProvidedTankStorage = topTankVol.GetVolume() * this.nosCircular;
			}
			else
			{
				IPondVolumeCalculator topTankVol = new AboveGroundRectangularPondVolume(this.Length, this.Width, this.DepthRect, 0.0);
				this.ProvidedTankStorage = topTankVol.GetVolume() * this.nosRect;
			}
		}
		#endregion Calculation

		#region Graph Plotter
		/// <summary>
		/// Get the dataset of Average Harvested Rainfall only
		/// </summary>
		/// <returns>dataset</returns>
		public double[] GetAverageHarvestedRainfallValues()
		{
			if (this.harvestedRainfallDataSum != null)
				return this.harvestedRainfallDataSum;
			else
				return new double[12];
		}

		/// <summary>
		/// Get the dataset for Reduced Water Demand
		/// </summary>
		/// <returns>dataset</returns>
		public double[] GetReducedWaterDemandValues()
		{
			if (this.tnkCalc != null)
			{
				double val = this.tnkCalc.EstimatedMonthlyWaterDemand;
				return new double[] { val, val, val, val, val, val, val, val, val, val, val, val };
			}
			else
				return new double[12];
		}

		/// <summary>
		/// Get the dataset of cumulative Harvested Rainfall
		/// </summary>
		/// <returns>dataset</returns>
		/// <remarks>
		/// it starts from <see cref="GetStartingMonth"/>
		/// </remarks>
		public double[] GetCumulativeHarvestedRainfallValues()
		{
			var calc = this.tnkCalc as RWHTankStorageCalculatorNotEnough;
			if (calc != null)
				return calc.RearrangedCumulatedHarvestedRF;
			else
				return new double[12];
		}

		/// <summary>
		/// Get the dataset of cumulative Reduced water demand
		/// </summary>
		/// <returns>dataset</returns>
		/// <remarks>
		/// it starts from <see cref="GetStartingMonth"/>
		/// </remarks>
		public double[] GetCumulativeReducedWaterDemandValues()
		{
			var calc = this.tnkCalc as RWHTankStorageCalculatorNotEnough;
			if (calc != null)
				return calc.RearrangedCumulatedReducedHarvestedRF;
			else
				return new double[12];
		}

		/// <summary>
		/// Get the starting month that makes cumulative Harvested Rainfall is bigger than cumulative Reduced Water Denand
		/// </summary>
		/// <returns>the value [1-12]</returns>
		public int GetStartingMonth()
		{
			var calc = this.tnkCalc as RWHTankStorageCalculatorNotEnough;
			if (calc != null)
				return calc.StartingMonth;
			else
				return -1;
		}

		/// <summary>
		/// Get the month that be chosen as optimation model
		/// </summary>
		/// <returns>the value [1-12]</returns>
		public int GetMonthWithOptimizedSize()
		{
			var calc = this.tnkCalc as RWHTankStorageCalculatorNotEnough;
			if (calc != null)
				return calc.MaxCollectibleMonth;
			else
				return -1;
		}

		/// <summary>
		/// Get the dataset of differences of Harvested Rainfall and Reduced Water Demand of the month
		/// </summary>
		/// <returns>dataset</returns>
		public double[] GetWaterDemandDifferenceValues()
		{
			var calc = this.tnkCalc as RWHTankStorageCalculatorEnough;
			if (calc != null)
				return calc.WaterDemandDifference;
			else
				return new double[12];
		}

		/// <summary>
		/// Get iterated values of intermidateResult
		/// </summary>
		/// <param name="month">the month that be chosen as optimation model</param>
		/// <returns>the iterated value</returns>
		public double[] GetIteratedArrayValues(int month)
		{
			var calc = this.tnkCalc as RWHTankStorageCalculatorEnough;
			if (calc != null)
				return calc.GetIteratedArray(month);
			else
				return new double[12];
		}

		/// <summary>
		/// Get Number of Empty Tank storage (for the optimized month selected)
		/// </summary>
		/// <param name="month">Selected month</param>
		/// <returns></returns>
		public int GetNumberOfEmptyTank(int month)
		{
			var calc = this.tnkCalc as RWHTankStorageCalculatorEnough;
			if (calc != null)
				return calc.NumberOfEmptyTank(month);
			else
				return -1;
		}
		/// <summary>
		/// Get the required tank storage size per month that be chosen as optimation model
		/// </summary>
		/// <param name="month">the month that be chosen as optimation model</param>
		/// <returns>Value</returns>
		public double GetMinRequiredTankStorage(int month)
		{
			var calc = this.tnkCalc as RWHTankStorageCalculatorEnough;
			if (calc != null)
				return calc.GetIteratedArray(month).Max();
			else
				return 0.0;
		}
		#endregion Graph Plotter

		#region для Data Table
		/// <summary>
		/// Get the dataset of Average Harvested Rainfall from Roof only
		/// </summary>
		/// <returns>dataset</returns>
		public double[] GetRooftopAvgHarvestedRainfallValues()
		{
			if (this.harvestedRainfallDataRooftop != null)
				return this.harvestedRainfallDataRooftop;
			else
				return new double[12];
		}

		/// <summary>
		/// Get the dataset of Average Harvested Rainfall from Impervious Pavement only
		/// </summary>
		/// <returns>dataset</returns>
		public double[] GetImpPavementAvgHarvestedRainfallValues()
		{
			if (this.harvestedRainfallDataImpPavement != null)
				return this.harvestedRainfallDataImpPavement;
			else
				return new double[12];
		}

		/// <summary>
		/// Get the dataset of Average Harvested Rainfall from Landscape only
		/// </summary>
		/// <returns>dataset</returns>
		public double[] GetLandscapeAvgHarvestedRainfallValues()
		{
			if (this.harvestedRainfallDataLandscape != null)
				return this.harvestedRainfallDataLandscape;
			else
				return new double[12];
		}
		#endregion для Data Table
	}

	#region CCF Correct
	public static class CorrectionUtils
	{
		/// <summary>
		/// Корректировка идф в соответствии с CCF
		/// </summary>
		public static void CCFCorrection(Engine.IDF_MSMA2.IDFCoefficient idfCoefficient, ARIValues ariValues, int locationIndex)
		{
			if (locationIndex < 0)
				return;

			var l = Engine.IDF_MSMA2.FC4UrbanCentre.Instance.List[locationIndex];

			idfCoefficient.Coefficients = new Engine.IDF_MSMA2.FCDetail.CoefficientItem(
				idfCoefficient.Coefficients.λ,
				idfCoefficient.Coefficients.K,
				idfCoefficient.Coefficients.θ,
				idfCoefficient.Coefficients.ƞ,
				l.coef[ariValues].CCF);
		}
	}
	#endregion CCF Correct
}
