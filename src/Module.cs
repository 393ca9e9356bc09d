/*
 * Serves as the single public entry point for creating the analytics calculators and their input
 * objects. Thirteen classification and maintenance-factor calculators are created lazily. Each of
 * their Create methods checks its static field, builds the instance on the first call and hands
 * that same instance to every later caller, so any state those objects hold is shared by all
 * callers. Calculators that need data when they are built (energy efficiency, UGR, utilization and
 * emergency spacing tables) are created new on every call, as are the room and field-arrangement
 * parameter objects. These factories simply forward their arguments to the concrete constructors
 * or static Create methods.
 */
using Landeno.PhotometrySuite.Analytics.CIE;
using Landeno.PhotometrySuite.Analytics.CIE.GlareRating;
using Landeno.PhotometrySuite.Analytics.CIE.Maintenance;
using Landeno.PhotometrySuite.Analytics.CIE.Utilization;
using Landeno.PhotometrySuite.Analytics.CIBSE;
using Landeno.PhotometrySuite.Analytics.DataInterface;
using Landeno.PhotometrySuite.Analytics.DIN;
using Landeno.PhotometrySuite.Analytics.EU;
using Landeno.PhotometrySuite.Analytics.IESNA;
using Landeno.PhotometrySuite.Analytics.JIEG.Maintenance;
using Landeno.PhotometrySuite.Analytics.LG12;
using Landeno.PhotometrySuite.Analytics.LiTG;
using Landeno.PhotometrySuite.Analytics.NEMA;
using Landeno.PhotometrySuite.Analytics.Public;
using Landeno.PhotometrySuite.Analytics.UTE;
using Landeno.PhotometrySuite.Core.Public;
using Landeno.PhotometrySuite.ErrorHandling.Public;
using System.Collections.Generic;

namespace Landeno.PhotometrySuite.Analytics
{
  /// <summary>
  /// Static, so the cached calculators below live as long as the application domain.
  /// </summary>
  public static class Module
  {
    /// <summary>
    /// Cache slots for the shared calculator instances. Each stays null until its Create method is
    /// first called, and nothing in this class resets it afterwards.
    /// </summary>
    static IDinMethod DinMethod;
    static ICieMethod CieMethod;
    static IUteMethod UteMethod;
    static ICibseMethod CibseMethod;
    static INemaMethod NemaMethod;
    static ILiTGMethod LiTGMethod;
    static ICenCodeMethod CenCodeMethod;
    static IBugRatingMethod BugRatingMethod;
    static IRoadwayLateralMethod RoadwayLateralMethod;
    static ICieMfCalculatorForIndoor CieMfCalculatorForIndoor;
    static ICieMfCalculatorForOutdoor CieMfCalculatorForOutdoor;
    static IJiegMfCalculatorForIndoor JiegMfCalculatorForIndoor;
    static IJiegMfCalculatorForOutdoor JiegMfCalculatorForOutdoor;

    /// <summary>
    /// Returns the cached instance when one exists. Otherwise it constructs one, stores it in the
    /// field and returns it, so two calls yield the same object.
    /// </summary>
    public static IDinMethod CreateDinCalculator() 
    {
      if ( DinMethod != null )
      {
        return DinMethod;
      }
      else
      {
        DinMethod = new DinMethod();
        return DinMethod;
      }
    }

    /// <summary>
    /// Uses the same lazy caching. UteMethod also obtains its CIE calculator through this method,
    /// so both work with one shared instance.
    /// </summary>
    public static ICieMethod CreateCieCalculator()
    {
      if ( CieMethod != null )
      {
        return CieMethod;
      }
      else
      {
        CieMethod = new CieMethod();
        return CieMethod;
      }
    }

    public static IUteMethod CreateUteCalculator()
    {
      if ( UteMethod != null )
      {
        return UteMethod;
      }
      else
      {
        UteMethod = new UteMethod();
        return UteMethod;
      }
    }

    public static ICibseMethod CreateCibseCalculator()
    {
      if ( CibseMethod != null )
      {
        return CibseMethod;
      }
      else
      {
        CibseMethod = new CibseMethod();
        return CibseMethod;
      }
    }

    public static INemaMethod CreateNemaCalculator()
    {
      if ( NemaMethod != null )
      {
        return NemaMethod;
      }
      else
      {
        NemaMethod = new NemaMethod();
        return NemaMethod;
      }
    }

    public static ILiTGMethod CreateLiTGCalculator()
    {
      if ( LiTGMethod != null )
      {
        return LiTGMethod;
      }
      else
      {
        LiTGMethod = new LiTGMethod();
        return LiTGMethod;
      }
    }

    public static ICenCodeMethod CreateCenCodeCalculator()
    {
      if ( CenCodeMethod != null )
      {
        return CenCodeMethod;
      }
      else
      {
        CenCodeMethod = new CenCodeMethod();
        return CenCodeMethod;
      }
    }

    /// <summary>
    /// Caches a BUGRatingMethod instance behind the IBugRatingMethod field, creating it on the
    /// first call.
    /// </summary>
    public static IBugRatingMethod CreateBugRatingCalculator()
    {
      if ( BugRatingMethod != null )
      {
        return BugRatingMethod;
      }
      else
      {
        BugRatingMethod = new BUGRatingMethod();
        return BugRatingMethod;
      }
    }

    /// <summary>
    /// Returns the cached RoadwayLateralMethod, creating it on the first call.
    /// </summary>
    public static IRoadwayLateralMethod CreateRoadwayLcsCalculator()
    {
      if ( RoadwayLateralMethod != null )
      {
        return RoadwayLateralMethod;
      }
      else
      {
        RoadwayLateralMethod = new RoadwayLateralMethod();
        return RoadwayLateralMethod;
      }
    }

    /// <summary>
    /// Not cached: each call wraps the given photometry data in a new EnergyEfficencyMethod, so the
    /// result is bound to that data object.
    /// </summary>
    public static IEnergyEfficiencyMethod CreateEnergyEfficiencyCalculator( IPhotometryData data )
    {
      return new EnergyEfficencyMethod( data );
    }

    /// <summary>
    /// Builds a new UGR calculation for one dataset. The height is 2.0 when the caller omits it.
    /// </summary>
    public static IUgrMethod CreateUgrCalculator( IPhotometryData data, UgrShr shr, double flux, double height = 2.0 )
    {
      return new UgrCalculation( data, shr, flux, height );
    }

    /// <summary>
    /// Same as the overload above, but it also hands a two-dimensional reflections array to the
    /// calculation.
    /// </summary>
    public static IUgrMethod CreateUgrCalculator( IPhotometryData data, UgrShr shr, double flux, double[,] reflections, double height = 2.0 )
    {
      return new UgrCalculation( data, shr, flux, reflections, height );
    }

    /// <summary>
    /// Returns a fresh parameter object, to be filled and then passed to CreateRoom.
    /// </summary>
    public static IRoomParams CreateRoomParameters()
    {
      return new RoomParams();
    }

    /// <summary>
    /// Delegates to Room.Create. The result is an IEither carrying either an IRoom or a string, so
    /// callers must check which side is set.
    /// </summary>
    public static IEither<IRoom, string> CreateRoom( IRoomParams p )
    {
      return Room.Create( p );
    }

    public static IFieldArrangementParams CreateFieldArrangementParameters()
    {
      return new FieldArrangementParams();
    }

    /// <summary>
    /// This overload seeds the field-arrangement parameters from existing room parameters.
    /// </summary>
    public static IFieldArrangementParams CreateFieldArrangementParameters( IRoomParams p )
    {
      return new FieldArrangementParams( p );
    }

    public static IEither<IFieldArrangement, string> CreateFieldArrangement( IFieldArrangementParams p )
    {
      return FieldArrangement.Create( p );
    }

    /// <summary>
    /// Forwards explicit luminaire counts in X and Y together with the parameters.
    /// </summary>
    public static IEither<IFieldArrangement, string> CreateFieldArrangement( IFieldArrangementParams p, int lumCountInX, int lumCountInY )
    {
      return FieldArrangement.Create( p, lumCountInX, lumCountInY );
    }

    /// <summary>
    /// A new utilization calculator is built for each call from a room and an arrangement. The
    /// three overloads differ only in how the luminaires are described: one photometry dataset, a
    /// list of datasets, or a list of flux-code luminaires.
    /// </summary>
    public static IUtilizationCalculator CreateUtilizationCalculator( IRoom room, IFieldArrangement arrangement, IPhotometryData lightDistribution )
    {
      return new UtilizationCalculator( room, arrangement, lightDistribution );
    }

    public static IUtilizationCalculator CreateUtilizationCalculator( IRoom room, IFieldArrangement arrangement, IList<IPhotometryData> lightDistributions )
    {
      return new UtilizationCalculator( room, arrangement, lightDistributions );
    }

    public static IUtilizationCalculator CreateUtilizationCalculator( IRoom room, IFieldArrangement arrangement, IList<FluxCodeLeo> fluxCodeLuminaires )
    {
      return new UtilizationCalculator( room, arrangement, fluxCodeLuminaires );
    }

    /// <summary>
    /// The four maintenance-factor calculators use the same lazy caching as the classification
    /// calculators above.
    /// </summary>
    public static ICieMfCalculatorForIndoor CreateCieMfIndoorCalculator()
    {
      if ( CieMfCalculatorForIndoor != null )
      {
        return CieMfCalculatorForIndoor;
      }
      else
      {
        CieMfCalculatorForIndoor = new CieMfCalculatorForIndoor();
        return CieMfCalculatorForIndoor;
      }
    }

    public static ICieMfCalculatorForOutdoor CreateCieMfOutdoorCalculator()
    {
      if ( CieMfCalculatorForOutdoor != null )
      {
        return CieMfCalculatorForOutdoor;
      }
      else
      {
        CieMfCalculatorForOutdoor = new CieMfCalculatorForOutdoor();
        return CieMfCalculatorForOutdoor;
      }
    }

    public static IJiegMfCalculatorForIndoor CreateJiegMfIndoorCalculator()
    {
      if ( JiegMfCalculatorForIndoor != null )
      {
        return JiegMfCalculatorForIndoor;
      }
      else
      {
        JiegMfCalculatorForIndoor = new JiegMfCalculatorForIndoor();
        return JiegMfCalculatorForIndoor;
      }
    }

    public static IJiegMfCalculatorForOutdoor CreateJiegMfOutdoorCalculator()
    {
      if ( JiegMfCalculatorForOutdoor != null )
      {
        return JiegMfCalculatorForOutdoor;
      }
      else
      {
        JiegMfCalculatorForOutdoor = new JiegMfCalculatorForOutdoor();
        return JiegMfCalculatorForOutdoor;
      }
    }

    /// <summary>
    /// Each call builds a new spacing-table method. The overloads take one photometry dataset,
    /// none, or a list of datasets, alongside the input parameters.
    /// </summary>
    public static IEmergencySpacingTableMethod CreateEmergencySpacingTableMethod( SpacingTableInputParams inputParams, IPhotometryData photometryData )
    {
      return new EmergencySpacingTableMethod( inputParams, photometryData );
    }

    public static IEmergencySpacingTableMethod CreateEmergencySpacingTableMethod( SpacingTableInputParams inputParams )
    {
      return new EmergencySpacingTableMethod( inputParams );
    }

    public static IEmergencySpacingTableMethod CreateEmergencySpacingTableMethod( SpacingTableInputParams inputParams, IList<IPhotometryData> photometryData )
    {
      return new EmergencySpacingTableMethod( inputParams, photometryData );
    }

  }
}
