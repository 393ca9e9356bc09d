/*
 * Derives a UTE classification string for a luminaire from its direct and indirect flux shares and
 * its CIE partial fluxes. TryGetUTEClass rejects missing or zero-flux data and returns an
 * indirect-only notation when the direct share is negligible. Otherwise it narrows the ten classes
 * in up to three passes: by F1, then by the cumulative F1+F2, then by F1+F2+F3. Each pass checks
 * against the matching range table through IsValueInRange. The first pass that leaves exactly one
 * class decides, and otherwise fallbacks keep the first surviving candidate.
 */
using Landeno.PhotometrySuite.Analytics.CIE;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.MathFunctions;
using Landeno.PhotometrySuite.Core.Public;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Landeno.PhotometrySuite.Analytics.UTE
{
  class UteMethod : IUteMethod
  {
    public bool TryGetUTEClass( IPhotometryData data, out string classification )
    {
      // Stays - whenever the method returns false.
      classification = "-";

      if ( data == null )
      {
        return false;
      }

      if ( data.Calculations.IntegratedFluxes.Sum.IsZero() )
      {
        return false;
      }

      var leo = data.ReadModel.Leos[0];
      var distribution = (ILightDistributionCalculator)leo.Photometry.LightDistribution;

      // Both shares are normalized flux divided by Std.ReferenceFlux and are printed with two
      // decimals in the notation.
      var directEffectiveness = distribution.IntegratedFluxes.NormalizedBelow / Std.ReferenceFlux;
      var indirectEffectiveness = distribution.IntegratedFluxes.NormalizedAbove / Std.ReferenceFlux;

      // With a direct part below 0.01 the result is the indirect-only "T" notation and the class
      // tables are skipped.
      if ( directEffectiveness.IsZero( 0.01 ) )
      {
        classification = GetUteNotationForIndirectOnly( indirectEffectiveness );

        return true;
      }

      // Uses the shared cached CIE calculator; indices 0, 1 and 2 of the returned array serve as
      // F1, F2 and F3.
      double[] cieLuminousFluxes = Module.CreateCieCalculator().GetCIELuminousFluxesForUTE( data );

      // Collects every class whose F1 range contains the value. Neighbouring ranges overlap, so
      // 835 matches classes 1 and 2, while 980 matches only class 1 through its open upper end.
      List<int> fluxClassVector = GetClassVector( cieLuminousFluxes[0] );

      // Verifying in the direct light flux 1st characteristic digit
      if ( fluxClassVector.Count == 1 )
      {
        // There is one match only
        classification = GetUteNotation( fluxClassVector.Count, fluxClassVector[0], distribution.IntegratedFluxes.NormalizedAbove, directEffectiveness, indirectEffectiveness );
        return true;
      }

      // There are more vectors at the matching location to be analyzed.
      bool isCase1Class = true;

      // With no F1 match, every class is tried in the F1+F2 pass. isCase1Class tells the loop
      // whether to read class numbers from the F1 list or to use the loop counter.
      int vectorCount = fluxClassVector.Count;
      if ( vectorCount == 0 )
      {
        vectorCount = ClassCount;
        isCase1Class = false;
      }

      // Running sum; F3 is added only when this pass leaves more than one candidate, or none and
      // no F1 candidate either.
      var f0_f1_f2 = cieLuminousFluxes[0];
      f0_f1_f2 += cieLuminousFluxes[1];

      List<int> fccVector = new List<int>();
      for ( int n = 0; n < vectorCount; n++ )
      {
        var i = isCase1Class ? fluxClassVector[n] - 1 : n;
        if ( IsValueInRange( f0_f1_f2, i, RangeForF1_F2 ) )
        {
          fccVector.Add( i + 1 );
        }
      }

      // F1 candidates existed but none fits F1+F2, so the first F1 candidate wins. For example, F1
      // 835 with a sum of 850 fails both class 1 (897 to 1000) and class 2 (863 to 1000), so class
      // 1 is kept.
      if ( fccVector.Count == 0 && fluxClassVector.Any() )
      {
        classification = GetUteNotation( fluxClassVector.Count, fluxClassVector[0], distribution.IntegratedFluxes.NormalizedAbove, directEffectiveness, indirectEffectiveness );
        return true;
      }

      // For example, F1 835 and F2 50 give a sum of 885, which fails class 1 (897 to 1000) but
      // fits class 2 (863 to 1000), giving letter B.
      if ( fccVector.Count == 1 )
      {
        // There is one match only
        fluxClassVector = fccVector;
        classification = GetUteNotation( fluxClassVector.Count, fluxClassVector[0], distribution.IntegratedFluxes.NormalizedAbove, directEffectiveness, indirectEffectiveness );
        return true;
      }

      // Verify the 3rd characteristic digit
      f0_f1_f2 += cieLuminousFluxes[2];

      // The cap lets a sum such as 1003 still pass the rows whose upper bound is 1000.
      if ( f0_f1_f2 > MaxRelativeLuminousFlux )
      {
        f0_f1_f2 = MaxRelativeLuminousFlux;
      }

      // Reuses the F1 list to hold the survivors of the third pass.
      fluxClassVector.Clear();
      for ( int n = 0; n < fccVector.Count; n++ )
      {
        var i = fccVector[n] - 1;
        if ( IsValueInRange( f0_f1_f2, i, RangeForF1_F2_F3 ) )
        {
          fluxClassVector.Add( fccVector[n] );
        }
      }

      // No F1+F2+F3 match, so the first F1+F2 candidate is kept. With no F1+F2 candidate either,
      // the list stays empty and the notation is empty.
      if ( fluxClassVector.Count == 0 && fccVector.Count != 0 )
      {
        fluxClassVector.Add( fccVector[0] );
      }

      // Candidates are added in ascending class order, so with several survivors the lowest class
      // number is used. An empty list gives a count of 0 and therefore an empty notation.
      classification = GetUteNotation( fluxClassVector.Count, fluxClassVector.FirstOrDefault(), distribution.IntegratedFluxes.NormalizedAbove, directEffectiveness, indirectEffectiveness );

      return true;
    }

    List<int> GetClassVector( double uteFlux )
    {
      var fluxClassVector = new List<int>();

      for ( int i = 0; i < ClassCount; i++ )
      {
        if ( IsValueInRange( uteFlux, i, RangeForF1 ) )
        {
          fluxClassVector.Add( i + 1 );
        }
      }

      return fluxClassVector;
    }

    /// <summary>
    /// Each table row is {upper, lower}, and a value is in range when lower ≤ value ≤ upper. Class
    /// 1 also accepts anything above its upper bound, and class 10 accepts any nonzero value below
    /// its lower bound. A class index outside 0 to 9 throws.
    /// </summary>
    bool IsValueInRange( double value, int classIdx, double[,] valueRange )
    {

      if ( valueRange == null )
      {
        throw new ArgumentNullException( "valueRange" );
      }

      if ( classIdx < 0 || classIdx > MinClassIdx )
      {
        throw new ArgumentOutOfRangeException( "classIdx" );
      }

      var isInRange = value <= valueRange[classIdx, 0] && value >= valueRange[classIdx, 1];

      if ( classIdx == MaxClassIdx && value > valueRange[classIdx, 0] )
      {
        return true;
      }

      if ( classIdx == MinClassIdx && !value.IsZero() && value < valueRange[classIdx, 1] )
      {
        return true;
      }

      return isInRange;
    }

    /// <summary>
    /// For example, an indirect share of 0.8 gives 0.80T.
    /// </summary>
    string GetUteNotationForIndirectOnly( double indirectEffectiveness )
    {
      return string.Format( Culture, "{0:F2}T", indirectEffectiveness );
    }

    /// <summary>
    /// vectorItem 1 to 10 becomes A to J by adding 64 to its character code. For example, direct
    /// 0.55, class 2 and indirect 0.12 with upward flux give 0.55B+0.12T.
    /// </summary>
    string GetUteNotation( int vectorCount, int vectorItem, double aboveFlux, double directEffectiveness, double indirectEffectiveness )
    {
      if ( vectorCount == 0 )
      {
        return "";
      }

      var sb = new StringBuilder();
      {
        sb.Append( string.Format( Culture, "{0:F2}", directEffectiveness ) );
        sb.Append( Convert.ToChar( vectorItem + 64 ) );

        if ( aboveFlux > 0 )
        {
          sb.Append( string.Format( Culture, "+{0:F2}T", indirectEffectiveness ) );
        }
      }

      return sb.ToString();
    }

    // UTE_MethodeCalculUTE.pdf / page 6  TABLEAU 3
    // fl1 / fu1 ; f2max / f2min ; f3max / f3min  (in percent)
    // Table is ordered reverse : UTE Class 1 to 10 is in row 0 ... 9

    readonly double[,] RangeForF1                    = {
                                  { 970, 830 },
                                  { 837, 697 },
                                  { 703, 563 },
                                  { 603, 463 },
                                  { 503, 363 },
                                  { 470, 330 },
                                  { 437, 297 },
                                  { 403, 263 },
                                  { 337, 197 },
                                  { 303, 163 }
                                };

    /// <summary>
    /// Bounds for the cumulative F1+F2, using the same row order and {upper, lower} layout.
    /// </summary>
    readonly double[,] RangeForF1_F2                 = {
                                  { 1000, 897 },
                                  { 1000, 863 },
                                  { 970, 830 },
                                  { 903, 763 },
                                  { 837, 697 },
                                  { 937, 797 },
                                  { 737, 597 },
                                  { 670, 530 },
                                  { 737, 597 },
                                  { 570, 430 }
                                };

    /// <summary>
    /// Bounds for F1+F2+F3; the sum is capped at MaxRelativeLuminousFlux before it is compared.
    /// </summary>
    readonly double[,] RangeForF1_F2_F3              = {
                                  { 1000, 930 },
                                  { 1000, 930 },
                                  { 1000, 897 },
                                  { 1000, 897 },
                                  { 1000, 897 },
                                  { 1000, 930 },
                                  { 970, 830 },
                                  { 903, 763 },
                                  { 1000, 863 },
                                  { 803, 663 }
                                };

    /// <summary>
    /// Number of rows in each range table and of candidate classes.
    /// </summary>
    const int ClassCount = 10;
    const int MaxClassIdx = 0;  // 0 is 1st
    const int MinClassIdx = 9;  // 9 is 10th
    const double MaxRelativeLuminousFlux = 1000.0;

    /// <summary>
    /// The invariant culture keeps a point as the decimal separator in the notation, whatever the
    /// system settings.
    /// </summary>
    readonly CultureInfo Culture = CultureInfo.InvariantCulture;
  }
}
