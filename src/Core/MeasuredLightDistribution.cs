/*
 * Stores a measured intensity table in cd/klm over C planes and gamma angles. It answers
 * interpolated intensity, luminance through an emitting object's projected area, the C and gamma
 * of the peak, a plane's field angle, and the fluxes below and above the horizon. GetIntensity
 * interpolates first between neighbouring C planes, then between gamma samples within each plane.
 * ZonalFlux integrates GetIntensity numerically over a gamma zone; it serves both the cached
 * integrated fluxes here and the CIE cone fluxes. The input arrays are cloned, so later changes by
 * the caller do not reach the table.
 */
using Landeno.PhotometrySuite.Core.DataInterface;
using Landeno.PhotometrySuite.Core.DataInterface.Enums;
using Landeno.PhotometrySuite.Core.Public;
using System;

namespace Landeno.PhotometrySuite.Core
{
  /// <summary>
  /// A measured distribution in cd/klm: it is the photometry, its light distribution and its
  /// calculator at once.
  /// </summary>
  internal class MeasuredLightDistribution : IPhotometry, ILightDistributionCalculator
  {
    readonly double[] _cAngles;
    readonly double[] _gAngles;
    readonly double[,] _intensities;
    /// <summary>
    /// Left null until IntegratedFluxes is first read, then reused.
    /// </summary>
    IntegratedFluxes? _integratedFluxes;

    public MeasuredLightDistribution( double lampFlux, double[] cAngles, double[] gAngles, double[,] intensities )
    {
      TotalFlux = lampFlux;
      // Array.BinarySearch below needs both angle arrays in ascending order.
      _cAngles = (double[])cAngles.Clone();
      _gAngles = (double[])gAngles.Clone();
      _intensities = (double[,])intensities.Clone();
    }

    public double TotalFlux { get; }

    public ILightDistribution LightDistribution
    {
      get { return this; }
    }

    public IntegratedFluxes IntegratedFluxes
    {
      get
      {
        if ( _integratedFluxes == null )
        {
          var below = ZonalFlux.Get( this, 0.0, 90.0 );
          var above = ZonalFlux.Get( this, 90.0, 180.0 );
          // The third value is in lumens. For example, 800 below and 0 above per 1000 lm, at a
          // TotalFlux of 3000, gives 2400 lm.
          _integratedFluxes = new IntegratedFluxes( below, above, ( below + above ) * TotalFlux / MathFunctions.Std.ReferenceFlux );
        }

        return _integratedFluxes.Value;
      }
    }

    public CgAngles GetCgOfMaxIntensity()
    {
      // The search starts at [0,0] and uses a strict comparison, so the first of equal maxima is
      // kept.
      int cMax = 0, gMax = 0;
      for ( int c = 0; c < _cAngles.Length; c++ )
      {
        for ( int g = 0; g < _gAngles.Length; g++ )
        {
          if ( _intensities[c, g] > _intensities[cMax, gMax] )
          {
            cMax = c;
            gMax = g;
          }
        }
      }

      return new CgAngles( _cAngles[cMax], _gAngles[gMax] );
    }

    /// <summary>
    /// Samples the plane every 0.1 degree, from the zenith on the C + 180 side (-180) over the nadir
    /// (0) to the zenith on the C side (+180), and finds on each side of the maximum where the
    /// intensity falls to 10 % of it.
    /// </summary>
    public bool TryGetFieldAngleForCPlane( double cAngleInDeg, ref double fieldAngleInDeg, LdcType type )
    {
      const double step = 0.1;
      // 3601 samples cover -180 to +180 inclusive at 0.1 degree.
      const int count = 3601;
      var profile = new double[count];
      int maxIdx = 0;
      for ( int i = 0; i < count; i++ )
      {
        double angle = -180.0 + i * step;
        // A negative angle is read from the opposite plane, C + 180, at the positive gamma -angle.
        profile[i] = angle < 0.0
          ? GetIntensity( InterpolationType.Linear, cAngleInDeg + 180.0, -angle, true )
          : GetIntensity( InterpolationType.Linear, cAngleInDeg, angle, true );
        if ( profile[i] > profile[maxIdx] )
        {
          maxIdx = i;
        }
      }

      // If every sample is 0 or below, the threshold is not positive and no field angle is
      // defined.
      double threshold = 0.1 * profile[maxIdx];
      if ( threshold <= 0.0 )
      {
        return false;
      }

      double? right = null, left = null;
      for ( int i = maxIdx + 1; i < count && right == null; i++ )
      {
        if ( profile[i] <= threshold )
        {
          // Interpolates linearly between the last sample above the threshold and the first at or
          // below it. With 50 and 30 around a threshold of 40, the edge falls halfway between the
          // two samples.
          right = -180.0 + ( i - 1 + ( profile[i - 1] - threshold ) / ( profile[i - 1] - profile[i] ) ) * step;
        }
      }
      for ( int i = maxIdx - 1; i >= 0 && left == null; i-- )
      {
        if ( profile[i] <= threshold )
        {
          left = -180.0 + ( i + 1 - ( profile[i + 1] - threshold ) / ( profile[i + 1] - profile[i] ) ) * step;
        }
      }

      // If the intensity never falls to 10 % on one side within the sampled range, the method
      // fails and leaves the ref value unchanged.
      if ( right == null || left == null )
      {
        return false;
      }

      // For a cos^2 distribution, 10 % is reached where cos g = 0.316, at about 71.6 degrees on
      // each side, so the field angle is about 143 degrees.
      fieldAngleInDeg = right.Value - left.Value;
      return true;
    }

    /// <summary>
    /// Bilinear in C and gamma. C wraps round 360; outside the gamma data the intensity is 0.
    /// </summary>
    public double GetIntensity( InterpolationType type, double cAngleInDeg, double gAngleInDeg, bool checkLimits )
    {
      if ( checkLimits )
      {
        // Gamma is clamped only when checkLimits is set; ZonalFlux passes false.
        gAngleInDeg = Math.Max( 0.0, Math.Min( 180.0, gAngleInDeg ) );
      }

      // The % operator keeps the sign, so -90 gives -90, which becomes 270.
      double c = cAngleInDeg % 360.0;
      if ( c < 0.0 )
      {
        c += 360.0;
      }

      if ( _cAngles.Length == 1 )
      {
        // A single plane stands for every C.
        return GetIntensityInPlane( 0, gAngleInDeg );
      }

      int last = _cAngles.Length - 1;
      int lower = last, upper = 0;
      double lowerAngle = _cAngles[last] - 360.0, upperAngle = _cAngles[0];
      // With planes at 0, 90, 180 and 270 and c = 45, BinarySearch returns the complement of 1.
      // Then upper = 1, lower = 0 and t = 0.5.
      if ( c >= _cAngles[0] && c < _cAngles[last] )
      {
        upper = Array.BinarySearch( _cAngles, c );
        upper = upper >= 0 ? upper : ~upper;
        if ( _cAngles[upper] == c )
        {
          return GetIntensityInPlane( upper, gAngleInDeg );
        }
        lower = upper - 1;
        lowerAngle = _cAngles[lower];
        upperAngle = _cAngles[upper];
      }
      else if ( c >= _cAngles[last] )
      {
        lowerAngle = _cAngles[last];
        upperAngle = _cAngles[0] + 360.0;
      }

      // When c lies below the first plane, the defaults above apply. For planes 10 to 350 and c =
      // 5, lowerAngle = -10 and upperAngle = 10, so t = 0.75.
      double t = ( c - lowerAngle ) / ( upperAngle - lowerAngle );
      return ( 1.0 - t ) * GetIntensityInPlane( lower, gAngleInDeg ) + t * GetIntensityInPlane( upper, gAngleInDeg );
    }

    public double GetLuminance( ILightEmittingObject leo, InterpolationType type, double cAngleInDeg, double gAngleInDeg, double flux )
    {
      // mm² to m²
      double area = leo.GetProjectedArea( cAngleInDeg, gAngleInDeg ) / 1_000_000.0;
      // A zero or negative projected area returns 0 instead of dividing by it.
      if ( area <= 0.0 )
      {
        return 0.0;
      }

      // For example, 1000 cd/klm at 3000 lm is 3000 cd; over 0.36 m² that is about 8333 cd/m².
      return GetIntensity( type, cAngleInDeg, gAngleInDeg, true ) * flux / MathFunctions.Std.ReferenceFlux / area;
    }

    double GetIntensityInPlane( int cIdx, double g )
    {
      int last = _gAngles.Length - 1;
      // Outside the measured gamma range the intensity is 0, not extrapolated.
      if ( g < _gAngles[0] || g > _gAngles[last] )
      {
        return 0.0;
      }

      int upper = Array.BinarySearch( _gAngles, g );
      if ( upper >= 0 )
      {
        return _intensities[cIdx, upper];
      }

      upper = ~upper;
      int lower = upper - 1;
      // For gamma samples at 0 and 5, g = 2 gives t = 0.4.
      double t = ( g - _gAngles[lower] ) / ( _gAngles[upper] - _gAngles[lower] );
      return ( 1.0 - t ) * _intensities[cIdx, lower] + t * _intensities[cIdx, upper];
    }
  }

  /// <summary>
  /// Integrates a distribution over the zone between two gamma angles.
  /// </summary>
  internal static class ZonalFlux
  {
    /// <summary>
    /// lm per 1000 lamp lm between gFrom and gTo (degrees): the integral of I sin g, by the midpoint
    /// rule on 1 degree in C and at most 0.25 degree in gamma.
    /// </summary>
    public static double Get( ILightDistributionCalculator ldc, double gFromInDeg, double gToInDeg )
    {
      const int cSteps = 360;
      // The gamma step is the zone split into equal parts of at most 0.25 degree. The zone from 0
      // to about 41.41 degrees takes 166 steps of about 0.2495 degree.
      int gSteps = (int)Math.Ceiling( ( gToInDeg - gFromInDeg ) / 0.25 );
      double dg = ( gToInDeg - gFromInDeg ) / gSteps;
      double sum = 0.0;
      for ( int j = 0; j < gSteps; j++ )
      {
        double g = gFromInDeg + ( j + 0.5 ) * dg;
        double sinG = Math.Sin( g * Math.PI / 180.0 );
        for ( int i = 0; i < cSteps; i++ )
        {
          // C midpoints run from 0.5 to 359.5 degrees. Limits are not checked, since g stays
          // inside the requested zone.
          sum += ldc.GetIntensity( InterpolationType.Linear, i + 0.5, g, false ) * sinG;
        }
      }

      // The solid angle element is sin g dg dC, with both steps in radians. Because intensities
      // are in cd/klm, the sum is lm per 1000 lamp lm.
      return sum * ( dg * Math.PI / 180.0 ) * ( 2.0 * Math.PI / cSteps );
    }
  }
}
