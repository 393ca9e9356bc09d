/*
 * Builds one rotationally symmetric cosine-power distribution and wraps it as photometry data. The
 * same data object then goes to several calculators from the Analytics module: the CIE flux code,
 * the UTE class, the NEMA beam type, a UGR table, utilization illuminance, CIE and JIEG
 * maintenance factors, and an emergency spacing table. The room path needs its steps in order:
 * room parameters, then a validated room, then field parameters seeded from those room parameters,
 * then an arrangement, and only then the utilization calculator that takes all three. Results that
 * can fail come back as either values and are unwrapped with Case.
 */
using Landeno.PhotometrySuite.Analytics;
using Landeno.PhotometrySuite.Analytics.DataInterface;
using Landeno.PhotometrySuite.Analytics.Models.Luminaires.Luminaires.InteriorLuminaires;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Core.Public;
using System;
using System.Collections.Generic;

namespace Landeno.PhotometrySuite.Example
{
  /// <summary>
  /// Builds a cosine-power downlight and prints the result of each job of the library.
  /// </summary>
  static class Program
  {
    static void Main()
    {
      // A rotationally symmetric downlight, I = I0 cos^n(gamma) below the horizon, scaled so that
      // it sends 800 of every 1000 lamp lumens down (light output ratio 0.8).
      const int n = 2;
      // One C plane with 181 gamma samples, one per degree from 0 to 180 inclusive.
      var gAngles = new double[181];
      var intensities = new double[1, 181];
      for ( int g = 0; g <= 180; g++ )
      {
        gAngles[g] = g;
        // I0 = 0.8 * 1000 * 3 / (2 pi), about 381.97 cd/klm. The integral of I0 cos^2 g sin g over
        // the lower hemisphere is 2 pi I0 / 3 = 800 lm per 1000 lamp lm.
        intensities[0, g] = g < 90 ? 0.8 * 1000.0 * ( n + 1 ) / ( 2.0 * Math.PI ) * Math.Pow( Math.Cos( g * Math.PI / 180.0 ), n ) : 0.0;
      }
      // A single C plane is enough because the distribution is the same in every C plane.
      IPhotometryData data = Core.Module.CreatePhotometryData( 3000.0, new[] { 0.0 }, gAngles, intensities, 600.0, 600.0, 50.0 );

      // A flux of 0.0 makes CieMethod.GetFluxCode fall back to the distribution's own total flux.
      Console.WriteLine( "CIE flux code:  {0}", Module.CreateCieCalculator().GetFluxCode( data, 0.0 ) );
      Module.CreateUteCalculator().TryGetUTEClass( data, out var ute );
      Console.WriteLine( "UTE class:      {0}", ute );
      Module.CreateNemaCalculator().TryGetOutdoorNEMAClassification( data, out var nema );
      Console.WriteLine( "NEMA beam type: {0}", nema );

      var ugr = Module.CreateUgrCalculator( data, UgrShr.Low, 3000.0 ).GetUgrTableResults();
      Console.WriteLine( "UGR 4Hx8H (C70W50F20): crosswise {0:F1}, endwise {1:F1}, standard table {2}",
        ugr.GetUgrValue( Reflection.C70W50F20, RoomSizeX.X4H, RoomSizeY.Y8H, ViewDirection.Crosswise ),
        ugr.GetUgrValue( Reflection.C70W50F20, RoomSizeX.X4H, RoomSizeY.Y8H, ViewDirection.Endwise ),
        ugr.GetStdTableValueAsString( ViewDirection.Crosswise ) );

      var roomParams = Module.CreateRoomParameters();
      // Room index here: 10 * 8 / ((10 + 8) * (3 - 0.85 - 0)) = 80 / 38.7, about 2.07.
      // SuspensionHeight is left at 0.
      roomParams.Length = 10.0;
      roomParams.Width = 8.0;
      roomParams.Height = 3.0;
      roomParams.WorkplaneHeight = 0.85;
      roomParams.ReflectionCeiling = 0.7;
      roomParams.ReflectionWalls = 0.5;
      roomParams.ReflectionWorkplane = 0.2;
      // Case yields the room on success and throws with the validation message otherwise.
      var room = Module.CreateRoom( roomParams ).Case( r => r, error => throw new InvalidOperationException( error ) );
      // Only the room's length and width (10 m and 8 m) are copied; the luminaire size is set
      // below.
      var fieldParams = Module.CreateFieldArrangementParameters( roomParams );
      fieldParams.LuminaireLength = 0.6;
      fieldParams.LuminaireWidth = 0.6;
      // A 4 by 3 grid gives spacings of 2.5 m and about 2.667 m. Centres lie at x = 1.25, 3.75,
      // 6.25, 8.75 and y = 1.333, 4.0, 6.667.
      var arrangement = Module.CreateFieldArrangement( fieldParams, 4, 3 ).Case( a => a, error => throw new InvalidOperationException( error ) );
      var utilization = Module.CreateUtilizationCalculator( room, arrangement, data );
      Console.WriteLine( "Illuminance:    {0}", utilization.GetIlluminanceForExistingArrangement( 0.8 ).Case( r => r.ToString(), error => error ) );
      Console.WriteLine( "For 500 lx:     {0}", utilization.GetSuggestedArrangementForIlluminance( 500.0, 0.8 ).Case( r => r.ToString(), error => error ) );

      var cieMf = Module.CreateCieMfIndoorCalculator();
      // 15000 h lies between the second and third sample hours.
      int[] hours = { 0, 10000, 20000 };
      Console.WriteLine( "CIE LLMF, LSF at 15000 h: {0:F3}, {1:F3}",
        cieMf.GetUserDefinedLlmf( hours, new[] { 1.0, 0.9, 0.8 }, 3, 15000, false ),
        cieMf.GetUserDefinedLsf( hours, new[] { 1.0, 0.98, 0.9 }, 3, 15000, false ) );
      var jiegIndoor = Module.CreateJiegMfIndoorCalculator().GetMfFor6MonthsIntervalOutdoor( new PhotometryDataInfo( data ),
        MidwallDistanceHorizontal2.UpTo5m, MidwallDistanceVertical2.UpTo5m, Landeno.PhotometrySuite.Analytics.Public.Environment.Normal, 4380.0 );
      var jiegOutdoor = Module.CreateJiegMfOutdoorCalculator().GetMfFor3MonthsIntervalItoVToX( PhotometryBeamAngle.Wide,
        MidwallDistanceVertical1.UpTo10m, Landeno.PhotometrySuite.Analytics.Public.Environment.Dirty, Quality.Poor );
      Console.WriteLine( "JIEG MF indoor, outdoor: {0:F3}, {1:F3}", jiegIndoor, jiegOutdoor );

      var spacingParams = new SpacingTableInputParams { EMinCenterLine = 1.0, EMinHalfWidth = 0.5, MaxDiversity = 40, EscapeRouteWidth = 2.0 };
      Module.CreateEmergencySpacingTableMethod( spacingParams, data ).TryGetSpacingTable( out List<SpacingTableEntry> table );
      Console.WriteLine( "Emergency spacing table (2.0, 2.5, 3.0, 4.0, 5.0, 6.0 m):" );
      // Console.Write adds no line break between entries.
      table.ForEach( entry => Console.Write( entry ) );
    }
  }
}
