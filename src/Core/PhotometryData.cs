/*
 * Backs the core's factory with internal classes. PhotometryData bundles one light emitting object
 * with the calculator and serves as its own read model. LightEmittingObject turns luminous sizes
 * into a projected area per direction, ValueTable interpolates linearly in a point list, and
 * CalculationGrid lays out cell-centred points with an index-matched value array.
 * Module.CreatePhotometryData hands the same distribution to the object as its photometry and to
 * PhotometryData as its calculator.
 */
using Landeno.PhotometrySuite.Core.MathFunctions;
using Landeno.PhotometrySuite.Core.Public;
using System;
using System.Collections.Generic;

namespace Landeno.PhotometrySuite.Core
{
  internal class PhotometryData : IPhotometryData, IPhotometryReadModel
  {
    public PhotometryData( ILightEmittingObject leo, ILightDistributionCalculator calculations, bool isAbsolutePhotometry )
    {
      // The list is mutable through IList, so objects can still be added after construction.
      Leos = new List<ILightEmittingObject> { leo };
      Calculations = calculations;
      IsAbsolutePhotometry = isAbsolutePhotometry;
    }

    public IPhotometryReadModel ReadModel
    {
      // Returns this object, so ReadModel.Leos is the very list held here.
      get { return this; }
    }

    public IList<ILightEmittingObject> Leos { get; }

    public ILightDistributionCalculator Calculations { get; }

    public bool IsAbsolutePhotometry { get; }
  }

  internal class LightEmittingObject : ILightEmittingObject
  {
    public LightEmittingObject( IPhotometry photometry, double length, double width, double height )
    {
      Photometry = photometry;
      Length = length;
      Width = width;
      Height = height;
    }

    public IPhotometry Photometry { get; }

    public double Length { get; }

    public double Width { get; }

    public double Height { get; }

    public double GetProjectedArea( double cAngleInDeg, double gAngleInDeg )
    {
      double c = cAngleInDeg.ToRadian();
      double g = gAngleInDeg.ToRadian();
      // The bottom face shows with |cos g| and the side faces with sin g, which is nonnegative for
      // gamma in [0, 180]. Length runs along C0-C180, so the Width side faces C0: 600 x 100 x 50
      // mm at g = 90, c = 0 gives 50 * 100 = 5000 mm².
      return Length * Width * Math.Abs( Math.Cos( g ) )
             + Height * Math.Sin( g ) * ( Width * Math.Abs( Math.Cos( c ) ) + Length * Math.Abs( Math.Sin( c ) ) );
    }
  }

  internal class ValueTable : IValueTable
  {
    public double GetValueFromParams( int[] xValues, double[] yValues, int count, int x )
    {
      // At or below the first x the first value holds, and past the last counted x the last value
      // holds.
      if ( x <= xValues[0] )
      {
        return yValues[0];
      }

      for ( int i = 1; i < count; i++ )
      {
        if ( x <= xValues[i] )
        {
          // Here x lies in (xValues[i-1], xValues[i]], and a repeated x is passed over before its
          // zero width could be divided by. Example: 15000 between (10000, 0.9) and (20000, 0.8)
          // gives 0.85.
          return yValues[i - 1] + ( yValues[i] - yValues[i - 1] ) * ( x - xValues[i - 1] ) / ( xValues[i] - xValues[i - 1] );
        }
      }

      return yValues[count - 1];
    }
  }

  internal class CalculationGrid : ICalculationGrid
  {
    public CalculationGrid( double xLength, double yLength, int xCount, int yCount )
    {
      DistanceInX = xLength / xCount;
      DistanceInY = yLength / yCount;
      Points = new Vector3D[xCount * yCount];
      // Values starts at zero and shares its indexing with Points.
      Values = new double[xCount * yCount];
      for ( int j = 0; j < yCount; j++ )
      {
        for ( int i = 0; i < xCount; i++ )
        {
          // Index j * xCount + i, x running fastest; xLength 4 with xCount 4 puts x at 0.5, 1.5,
          // 2.5 and 3.5.
          Points[j * xCount + i] = new Vector3D( ( i + 0.5 ) * DistanceInX, ( j + 0.5 ) * DistanceInY, 0.0 );
        }
      }
    }

    CalculationGrid( CalculationGrid other )
    {
      DistanceInX = other.DistanceInX;
      DistanceInY = other.DistanceInY;
      // The arrays are cloned, so writing a copy's Values leaves this grid's array untouched.
      Points = (Vector3D[])other.Points.Clone();
      Values = (double[])other.Values.Clone();
    }

    public Vector3D[] Points { get; }

    public double[] Values { get; }

    public double DistanceInX { get; }

    public double DistanceInY { get; }

    public ICalculationGrid DeepCopy()
    {
      return new CalculationGrid( this );
    }
  }
}
