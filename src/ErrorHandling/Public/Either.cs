/*
 * Two-case result: Either.Left and Either.Right choose the case, and Case runs exactly one of the
 * caller's two functions on the held value, so every caller must supply a handler for both.
 */
using System;

namespace Landeno.PhotometrySuite.ErrorHandling.Public
{
  /// <summary>
  /// A result that holds either a value (left) or an error text (right).
  /// </summary>
  public interface IEither<TLeft, TRight>
  {
    /// <summary>
    /// Both handlers return the same TResult; only the one for the held case is called.
    /// </summary>
    TResult Case<TResult>( Func<TLeft, TResult> left, Func<TRight, TResult> right );
  }

  public static class Either
  {
    public static IEither<TLeft, TRight> Left<TLeft, TRight>( TLeft value )
    {
      return new LeftCase<TLeft, TRight>( value );
    }

    public static IEither<TLeft, TRight> Right<TLeft, TRight>( TRight value )
    {
      return new RightCase<TLeft, TRight>( value );
    }

    /// <summary>
    /// Private, so instances come only from the two factory methods.
    /// </summary>
    class LeftCase<TLeft, TRight> : IEither<TLeft, TRight>
    {
      readonly TLeft _value;

      public LeftCase( TLeft value )
      {
        _value = value;
      }

      public TResult Case<TResult>( Func<TLeft, TResult> left, Func<TRight, TResult> right )
      {
        return left( _value );
      }
    }

    class RightCase<TLeft, TRight> : IEither<TLeft, TRight>
    {
      readonly TRight _value;

      public RightCase( TRight value )
      {
        _value = value;
      }

      public TResult Case<TResult>( Func<TLeft, TResult> left, Func<TRight, TResult> right )
      {
        return right( _value );
      }
    }
  }
}
