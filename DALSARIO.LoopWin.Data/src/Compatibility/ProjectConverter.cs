/*
 * Maps an engine accessory object to the AccessoryType enum used by the data entities, by testing
 * its runtime type against each accessory class in turn. The extern alias separates the engine
 * assembly's classes from same-named ones here. This is why Accessory and Valve are aliased to the
 * engine versions.
 */
extern alias Engine;

using DALSARIO.MiTS.Common.Data.Compatibility;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.WaterDemand;
using DALSARIO.Networks.Data;
using System;
using Engine::DALSARIO.LoopWin.Data;
using Accessory = Engine::DALSARIO.LoopWin.Data.Accessory;
using AccessoryType = DALSARIO.LoopWin.Data.Entities.AccessoryType;
using Valve = Engine::DALSARIO.LoopWin.Data.Valve;

namespace DALSARIO.LoopWin.Data.Compatibility
{
	public partial class ProjectConverter : ProjectConverterBase
	{
		/// <summary>
		/// The checks run top to bottom and the first match wins. Any subclass must therefore be
		/// tested before a base class it derives from, or it would map to the base type.
		/// </summary>
		private AccessoryType GetAccessoryType(Accessory acc)
		{
			if (acc is AirValve)
			{
				return AccessoryType.AirValve;
			}
			if (acc is BoosterStation)
			{
				return AccessoryType.BoosterStation;
			}
			if (acc is ButterflyValve)
			{
				return AccessoryType.ButterflyValve;
			}
			if (acc is CappedEnd)
			{
				return AccessoryType.CappedEnd;
			}
			if (acc is FlowMeterBypass)
			{
				return AccessoryType.FlowMeterBypass;
			}
			if (acc is Hydrant)
			{
				return AccessoryType.Hydrant;
			}
			if (acc is Intake)
			{
				return AccessoryType.Intake;
			}
			if (acc is Meter)
			{
				return AccessoryType.Meter;
			}
			if (acc is NonReturnValve)
			{
				return AccessoryType.NonReturnValve;
			}
			if (acc is PressureControlValve)
			{
				return AccessoryType.PressureControlValve;
			}
			if (acc is PressureReducingValve)
			{
				return AccessoryType.PressureReducingValve;
			}
			if (acc is PumpingStation)
			{
				return AccessoryType.PumpingStation;
			}
			if (acc is SamplingPoint)
			{
				return AccessoryType.SamplingPoint;
			}
			if (acc is ScourValve)
			{
				return AccessoryType.ScourValve;
			}
			if (acc is ServiceResevoir)
			{
				return AccessoryType.ServiceReservoir;
			}
			if (acc is Tapping)
			{
				return AccessoryType.Tapping;
			}
			if (acc is TreatmentWork)
			{
				return AccessoryType.TreatmentWork;
			}
			if (acc is Valve)
			{
				return AccessoryType.Valve;
			}
			if (acc is WaterTower)
			{
				return AccessoryType.WaterTower;
			}
			// A null accessory fails every is test and ends here too, as does any accessory class
			// not listed above.
			throw new NotSupportedException();
		}
	}
}
