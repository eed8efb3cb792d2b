using System;
using DALSARIO.PondCAD.Engine.IDF;

namespace DALSARIO.PondCAD.Engine
{
    /// <summary>
    /// Calculate the time of concentration in minute
	/// n is the Manning's roughness coefficient
	/// L is the length of reach in ft
	/// S is the friction slope which is dimensionless; S is equal to (hmax – hmin)/L ,metre/metre
	/// hmax is the elevation at the start of the reach, in m
	/// hmin is the elevation at the end of the reach, in m
	/// Manning Equation : Q=A*(1/n)*R^2/3*S^1/2
	/// Tc = (n * L)/(60 * S^1/2 * R^2/3)
	/// Where Tc : Computed Time of Concentration in minute, 60 : is a constant that converts seconds to minutes
    /// <see cref="http://hmf.enr.state.nc.us/helpfiles/mitek/help/MDOTreferences.htm#CommitteeLinks/HMF/MDOT/CEL/designManual/Airports_Channel_Flow_Time_Method.htm"/>
    /// <see cref=" http://hmf.enr.state.nc.us/helpfiles/scs-tr55/SCS_TR20.htm"/>
    /// </summary>
   public sealed class ChannelFTC : ITimeFlowCalc
    {
       /// <summary>
       /// Roughness Coefficient
       /// </summary>
       public double n { get; set; }
       /// <summary>
       /// Length of reach
       /// </summary>
       public double L { get; set; }
       /// <summary>
       /// Friction slope value
       /// </summary>
       public double S { get; set; }
       /// <summary>
       /// Hydraulic radius where R=A/WP
       /// </summary>
       public double R { get; set; }

       /// <summary>
       /// n defaults to 1 so an unset roughness still gives a finite result.
       /// </summary>
       public ChannelFTC()
       {
           n = 1.00;
       }

       public override string ToString()
       {
           return string.Format("Channel Flow Time {{n={0}; L={1}; S={2}; R={3}}}",n,L,S,R);
       }
       /// <summary>
       /// Tc", is computed using the above equation.
       /// inputs R, S, n and L.
       /// </summary>
       /// <returns></returns>
       protected override  double _calculate()
       {
           // Check for exceptions
           if (double.IsNaN(n))
           {
               // Every check names "n" as the parameter, so ParamName does not tell which input
               // failed.
               throw new ArgumentException("Manning's roughness coefficient is not a valid number", "n");
           }
           if (double.IsNaN(L))
           {
               throw new ArgumentException("Length of reach is not a valid number", "n");
           }
           if (double.IsNaN(S))
           {
               throw new ArgumentException("Friction slope value is not a valid number", "n");
           }
           if (double.IsNaN(R))
           {
               throw new ArgumentException("Hydraulic radius is not a valid number", "n");
           }
           // calculates
           var rsqr = Math.Pow(R, (2.00 / 3.00));
           // S of 0 makes the denominator 0, so the result is infinity rather than an exception; a
           // negative S gives NaN.
           var ssqr = Math.Pow(S, 0.5);

           // Tc in minutes
           var tc = (n * L ) / 60.0;

           // returns calculated value of Tc
           var denominator = rsqr*ssqr;
           // Tc = n·L / (60·R^(2/3)·S^(1/2)); for n=0.03, L=600, S=0.01, R=1 this is 18/60/0.1 = 3
           // minutes.
           return tc/denominator;
       }
   }
}
