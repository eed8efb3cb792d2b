/*
 * Looks up a value for a key in a table of key/value pairs ordered by key, increasing or
 * decreasing. An exact key match returns its value directly; otherwise the chosen scheme either
 * interpolates linearly or snaps to one of the neighbouring values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry.Interpolation
{
  public class LinearInterpolation
  {
    public enum InterpolationScheme
    {
      RoundDown,
      RoundUp,
      Interpolate
    }

    public InterpolationScheme Interpolation { get; }
    public List<Tuple<double, double>> Table { get; }

    public LinearInterpolation(List<Tuple<double, double>> table, InterpolationScheme interpolation)
    {
      this.Table = table;
      this.Interpolation = interpolation;
    }

    /// <summary>
    /// 与えられたキーに対応する値をテーブルから求める
    /// </summary>
    public double GetValue(double thresholdKey)
    {
      // The direction comes from the first two keys alone, so the table needs at least two
      // entries.
      var isIncremental = Table[0].Item1 < Table[1].Item1;
      // Keys at or beyond the first entry clamp to the first entry's value.
      if ((isIncremental && thresholdKey <= Table.First().Item1) || (!isIncremental && thresholdKey >= Table.First().Item1))
        return Table.First().Item2;
      for (var i = 0; i < Table.Count - 1; i++)
      {
        if ((isIncremental && Table[i].Item1 == thresholdKey) ||
            (!isIncremental && Table[i].Item1 == thresholdKey))
        {
          return Table[i].Item2;
        }
        if ((isIncremental && Table[i + 1].Item1 == thresholdKey) ||
            (!isIncremental && Table[i + 1].Item1 == thresholdKey))
        {
          return Table[i + 1].Item2;
        }

        var signLeft = Math.Sign(Table[i].Item1 - thresholdKey);
        var signRight = Math.Sign(Table[i + 1].Item1 - thresholdKey);
        //二つのデータの値の間にある場合
        if (signLeft * signRight < 0)
        {
          // Opposite signs mean the key lies strictly between the two keys; for example,
          // (0,10),(2,20) with key 1 interpolates to 10 + 1*10/2 = 15.
          switch (this.Interpolation)
          {
            case InterpolationScheme.Interpolate:
              return Table[i].Item2 +
                     (thresholdKey - Table[i].Item1) *
                     (Table[i + 1].Item2 - Table[i].Item2) / (Table[i + 1].Item1 - Table[i].Item1);
            // In either table direction, RoundDown returns the value at the smaller of the two
            // keys and RoundUp the value at the larger.
            case InterpolationScheme.RoundDown:
              if (isIncremental && signLeft < 0 || !isIncremental && signLeft < 0) return Table[i].Item2;
              return Table[i + 1].Item2;
            case InterpolationScheme.RoundUp:
              if (isIncremental && signRight > 0 || !isIncremental && signRight > 0) return Table[i + 1].Item2;
              return Table[i].Item2;
          default:
            throw new NotImplementedException();
          }
        }
      }
      //この位置に来るのは，与えられた値がテーブルの範囲外（閾値にはあり得ないが）の場合
      return Table.Last().Item2;
    }
  }
}
