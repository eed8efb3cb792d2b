/*
 * Turns a chainage into a label, either "CH" followed by the number or a station written as whole
 * kilometres plus metres. The number of decimals comes from the horizontal or vertical layer
 * settings of the shared parameter object, or is passed in directly.
 */
using DALSARIO.Parameters;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.BrivoVik;

public class ChainageFormatter
{
 readonly DALSARIO.Parameters.Parameter _parameter;
 public ChainageFormatter(DALSARIO.Parameters.Parameter para)
 {
  _parameter = para;
 }

 public string FormatForHorizontal(double chainage)
 {
  return Format(chainage, _parameter.RoadDetailLayers.DecimalPoint);
 }

 public string FormatForVertical(double chainage)
 {
  return Format(chainage, _parameter.RoadCrossSectDetailLayers.DecimalPoint);
 }

 public string Format(double chainage, int decimals, bool decimalsOptional = false)
 {
  // Station labels always show every decimal place, so optional trailing digits only apply to the
  // chainage format.
  if (_parameter.RoadDesign.AlignmentLabelFormat == Parameters.Road.AlignmentLabelFormat.Station)
   decimalsOptional = false;

  string d = decimals > 0 ? "." : "";
  for (int i = 0; i < decimals; i++)
   d += decimalsOptional ? "#" : "0";

  switch (_parameter.RoadDesign.AlignmentLabelFormat)
  {
   case Parameters.Road.AlignmentLabelFormat.Chainage:
    return "CH " + chainage.ToString("0" + d);
   case Parameters.Road.AlignmentLabelFormat.Station:
    // Rounding happens before the split so the metre part can never print as 1000. For example,
    // -1234.5678 with 2 decimals rounds to 1234.57, giving km 1 and m 234.57, which prints as
    // "-1+234.57".
    double abs = System.Math.Round(System.Math.Abs(chainage), System.Math.Max(0, System.Math.Min(decimals, 15)), System.MidpointRounding.AwayFromZero);
    int km = (int)(abs / 1000);
    double m = abs % 1000;
    return (chainage < 0 ? "-" : "") + km.ToString() + "+" + m.ToString("000" + d);
   default:
    throw new System.NotSupportedException("Unknown format");
  }
 }

}
