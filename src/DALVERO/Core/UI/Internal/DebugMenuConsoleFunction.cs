/*
 * Turns typed C# functions into debug console commands that take an array of string tokens, and
 * supplies a set of built-in command targets. Each Create overload wraps its delegate in a lambda
 * that calls the matching _TryCall. _TryCall checks the token count, skips token 0, parses the
 * remaining tokens into the parameter types through _TryParse, and invokes the delegate. The same
 * Create overload builds a colored prototype string from the name and types. Call runs the wrapper
 * and can cast its result, while the static Func_ methods echo text, clear the console panel, dump
 * the scene tree and set Unity time and quality values.
 */
using System;
using System.Linq;
using DALVERO.Core;
using DALVERO.Core.UI;
using log4net;
using UnityEngine;

namespace DALVERO.Core.UI.Internal
{
  public class DebugMenuConsoleFunction
  {
    public String FuncPrototypeString { get; protected set; }

    /// <summary>
    /// Wrapper built by Create; it receives the whole token array, including token 0, and returns
    /// the typed function's result boxed as object.
    /// </summary>
    protected Func<String[], object> _func = null;

    /// <summary>
    /// Protected, so instances come only from Create or subclasses, which keeps the wrapper and its
    /// prototype string paired.
    /// </summary>
    protected DebugMenuConsoleFunction(Func<String[], object> func_, String funcPrototypeString_)
    {
      _func = func_;
      FuncPrototypeString = funcPrototypeString_;
    }

    //------------------------------------------------------------------------------------------------------------
    //--- STATIC FUNCTIONS -----------------------------------------------------------------------------------
    //------------------------------------------------------------------------------------------------------------
    static readonly ILog logger = LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );
    /// <summary>
    /// Joins the arguments with no separator, so "a" and "b" give "ab", and no arguments give an
    /// empty string. The result is logged at Info level only when that level is enabled, and is
    /// returned either way.
    /// </summary>
    internal static String Func_Echo( params String[] args_ )
    {
      String str = String.Empty;
      for( int i = 0; i < args_.Length; ++i )
      {
        str += args_[ i ];
      }
      if( logger.IsInfoEnabled )
      {
        logger.Info( str );
      }

      return str;
    }

    /// <summary>
    /// Returns 0 after clearing the console panel's static instance, or 1 when no instance exists.
    /// </summary>
    internal static int Func_Clear()
    {
      if( DebugMenu_Panel_Console.instance != null )
      {
        DebugMenu_Panel_Console.instance.Clear();
        return 0;
      }
      return 1;
    }

    internal static String Func_Hierarchy( int maxDepth_, params Type[] types_ )
    {
      // FindObjectsOfType returns only active objects, so inactive roots are left out; roots are
      // then picked by having no parent.
      GameObject[] roots = GameObject.FindObjectsOfType<GameObject>();
      String output = String.Empty;
      for( int i = 0; i < roots.Length; ++i )
      {
        if( roots[ i ].transform.parent == null )
        {
          // Each root gets a fresh buffer, so the 10000-character limit in _Func_Hierarchy applies
          // to each root separately, not to the whole output.
          String subOutput = String.Empty;
          _Func_Hierarchy( roots[ i ], ref subOutput, 0, maxDepth_ );
          output += subOutput;
        }
      }
      return output;
    }

    /// <summary>
    /// Appends one line per object, indented four spaces per depth level, then recurses into direct
    /// children. With maxDepth 0 only root names are written; with 1, each root is followed by its
    /// children indented four spaces. A negative maxDepth never equals depth, so the walk goes down
    /// to the leaves, bounded only by the length check.
    /// </summary>
    private static void _Func_Hierarchy( GameObject obj_, ref String output_, int depth_, int maxDepth_ )
    {
      output_ += "\n";
      for( int i = 0; i < depth_; ++i ) { output_ += "    "; }
      output_ += obj_.name;

      if( depth_ == maxDepth_ ) { return; }

      // Passing true includes inactive children; the array holds the object itself and every
      // descendant, so the loop keeps only those whose parent is this object.
      Transform[] children = obj_.GetComponentsInChildren<Transform>( true );
      for( int i = 0; i < children.Length; ++i )
      {
        if( children[ i ].parent == obj_.transform )
        {
          _Func_Hierarchy( children[ i ].gameObject, ref output_, depth_ + 1, maxDepth_ );
          // Once the buffer passes 10000 characters this level stops, and each caller makes the
          // same check after its recursive call, so the walk of this root ends.
          if( output_.Length > 10000 ) { return; }
        }
      }
    }

    /// <summary>
    /// The setters below assign the value straight to Unity's Time or QualitySettings property
    /// without checking it, and always return 0.
    /// </summary>
    public static int Func_TimeScale( Single scale_ )
    {
      Time.timeScale = scale_;
      return 0;
    }

    public static int Func_TimeMaxDelta( Single step_ )
    {
      Time.maximumDeltaTime = step_;
      return 0;
    }

    public static int Func_TimeFixedDelta( Single step_ )
    {
      Time.fixedDeltaTime = step_;
      return 0;
    }

    public static int Func_Gfx_AnisotropicFiltering( Boolean enable_ )
    {
      // True maps to Enable and false to Disable; ForceEnable is never chosen.
      QualitySettings.anisotropicFiltering = enable_ ? AnisotropicFiltering.Enable : AnisotropicFiltering.Disable;
      return 0;
    }

    public static int Func_Gfx_AntiAliasing( int level_ )
    {
      QualitySettings.antiAliasing = level_;
      return 0;
    }

    public static int Func_Gfx_PixelLightCount( int count_ )
    {
      QualitySettings.pixelLightCount = count_;
      return 0;
    }

    public static int Func_Gfx_VSync( int count_ )
    {
      QualitySettings.vSyncCount = count_;
      return 0;
    }

    //------------------------------------------------------------------------------------------------------------
    //--- CONSTRUCTOR FUNCTIONS ----------------------------------------------------------------------------------
    //------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Call the function.
    /// </summary>
    public void Call( string[] args_ )
    {
      // The result is discarded; exceptions from argument parsing or from the wrapped function
      // propagate to the caller.
      _func.Invoke( args_ );
    }

    /// <summary>
    /// Call the function.
    /// </summary>
    public RET Call<RET>( string[] args_ )
    {
      // GetType is called on the result, so the wrapped function must return non-null. A result
      // not assignable to RET yields default(RET); for example, Call<String> on an int result
      // gives null.
      object ret = _func.Invoke( args_ ); 
      if( typeof( RET ).IsAssignableFrom( ret.GetType() ) )
      {
        return (RET)ret;
      }
      return default( RET );
    }

    /// <summary>
    /// The overloads differ only in arity. The delegate is captured by the lambda, and tokens are
    /// parsed on each call, not here.
    /// </summary>
    public static DebugMenuConsoleFunction Create<RET>( String functionName_, Func<RET> func_ )
    {
      // Create the function delegate
      return new DebugMenuConsoleFunction( ( String[] args ) => _TryCall( func_, args ), _BuildFuncPrototypeString( functionName_, typeof( RET ) ) );
    }

    public static DebugMenuConsoleFunction Create<ARG1, RET>( String functionName_, Func<ARG1, RET> func_ )
    {
      // Create the function delegate
      return new DebugMenuConsoleFunction( ( String[] args ) => _TryCall( func_, args ), _BuildFuncPrototypeString( functionName_, typeof( RET ), typeof( ARG1 ) ) );
    }

    public static DebugMenuConsoleFunction Create<ARG1, ARG2, RET>( String functionName_, Func<ARG1, ARG2, RET> func_ )
    {
      // Create the function delegate
      return new DebugMenuConsoleFunction( ( String[] args ) => _TryCall( func_, args ), _BuildFuncPrototypeString( functionName_, typeof( RET ), typeof( ARG1 ), typeof( ARG2 ) ) );
    }

    public static DebugMenuConsoleFunction Create<ARG1, ARG2, ARG3, RET>( String functionName_, Func<ARG1, ARG2, ARG3, RET> func_ )
    {
      // Create the function delegate
      return new DebugMenuConsoleFunction( ( String[] args ) => _TryCall( func_, args ), _BuildFuncPrototypeString( functionName_, typeof( RET ), typeof( ARG1 ), typeof( ARG2 ), typeof( ARG3 ) ) );
    }

    public static DebugMenuConsoleFunction Create<ARG1, ARG2, ARG3, ARG4, RET>( String functionName_, Func<ARG1, ARG2, ARG3, ARG4, RET> func_ )
    {
      // Create the function delegate
      return new DebugMenuConsoleFunction( ( String[] args ) => _TryCall( func_, args ), _BuildFuncPrototypeString( functionName_, typeof( RET ), typeof( ARG1 ), typeof( ARG2 ), typeof( ARG3 ), typeof( ARG4 ) ) );
    }

    public static DebugMenuConsoleFunction Create<ARG1, ARG2, ARG3, ARG4, ARG5, RET>( String functionName_, Func<ARG1, ARG2, ARG3, ARG4, ARG5, RET> func_ )
    {
      // Create the function delegate
      return new DebugMenuConsoleFunction( ( String[] args ) => _TryCall( func_, args ), _BuildFuncPrototypeString( functionName_, typeof( RET ), typeof( ARG1 ), typeof( ARG2 ), typeof( ARG3 ), typeof( ARG4 ), typeof( ARG5 ) ) );
    }

    /// <summary>
    /// Build a colorized prototype string for the function, for use in some audodocumentation for the console.
    /// </summary>
    protected static String _BuildFuncPrototypeString( String functionName_, Type returnType_, params Type[] argTypes_ )
    {
      Color typeColor = new Color( 1f, 0.75f, 0.5f, 1f );
      Color nameColor = new Color( 0.75f, 1f, 0.75f, 1f );
      String prototype = String.Empty;
      // Example: name "f" with return type Int32 and one Single argument gives "Int32  f ( Single
      // )". Type names are wrapped in the orange type color and the name in the green color. With
      // no arguments, the parentheses hold two spaces.
      prototype += TextUtil.ColorizeRichText( returnType_.Name, typeColor ) + "  " + TextUtil.ColorizeRichText( functionName_, nameColor ) + " ( ";
      for( int i = 0; i < argTypes_.Length; ++i )
      {
        // A comma follows every argument except the last.
        prototype += TextUtil.ColorizeRichText( argTypes_[ i ].Name, typeColor ) + ( i < ( argTypes_.Length - 1 ) ? ", " : String.Empty );
      }
      prototype += " )";
      return prototype;
    }

    /// <summary>
    /// With no parameters, the tokens are ignored, so extra tokens are accepted.
    /// </summary>
    protected static RET _TryCall<RET>( Func<RET> func_, String[] arguments_ )
    {
      return func_();
    }

    protected static RET _TryCall<ARG1, RET>( Func<ARG1, RET> func_, String[] arguments_ )
    {
      // Token 0 is skipped, so one parameter needs at least two tokens; tokens past the parameter
      // count are ignored.
      if( arguments_ == null || arguments_.Length < 2 )
      {
        throw new ArgumentException( "Argument count mismatch" );
      }

      ARG1 arg1;
      // An array parameter in the last position collects every token from its index to the end, so
      // {"f","3","4","5"} gives {3, 4, 5}. The count check above means such an array always has at
      // least one element.
      if( typeof( ARG1 ).IsArray )
      {
        arg1 = _TryParseArray<ARG1>( 1, arguments_ );
      }
      else
      {
        arg1 = _TryParse<ARG1>( arguments_[ 1 ] );
      }

      return func_( arg1 );
    }

    protected static RET _TryCall<ARG1, ARG2, RET>( Func<ARG1, ARG2, RET> func_, String[] arguments_ )
    {
      if( arguments_ == null || arguments_.Length < 3 )
      {
        throw new ArgumentException( "Argument count mismatch" );
      }

      // Only the last parameter gets array handling; an array type in an earlier position goes to
      // _TryParse, which has no array case and throws.
      ARG1 arg1 = _TryParse<ARG1>( arguments_[ 1 ] );

      ARG2 arg2;
      if( typeof( ARG2 ).IsArray )
      {
        arg2 = _TryParseArray<ARG2>( 2, arguments_ );
      }
      else
      {
        arg2 = _TryParse<ARG2>( arguments_[ 2 ] );
      }

      return func_( arg1, arg2 );
    }

    protected static RET _TryCall<ARG1, ARG2, ARG3, RET>( Func<ARG1, ARG2, ARG3, RET> func_, String[] arguments_ )
    {
      if( arguments_ == null || arguments_.Length < 4 )
      {
        throw new ArgumentException( "Argument count mismatch" );
      }

      ARG1 arg1 = _TryParse<ARG1>( arguments_[ 1 ] );
      ARG2 arg2 = _TryParse<ARG2>( arguments_[ 2 ] );

      ARG3 arg3;
      if( typeof( ARG3 ).IsArray )
      {
        arg3 = _TryParseArray<ARG3>( 3, arguments_ );
      }
      else
      {
        arg3 = _TryParse<ARG3>( arguments_[ 3 ] );
      }

      return func_( arg1, arg2, arg3 );
    }

    protected static RET _TryCall<ARG1, ARG2, ARG3, ARG4, RET>( Func<ARG1, ARG2, ARG3, ARG4, RET> func_, String[] arguments_ )
    {
      if( arguments_ == null || arguments_.Length < 5 )
      {
        throw new ArgumentException( "Argument count mismatch" );
      }

      ARG1 arg1 = _TryParse<ARG1>( arguments_[ 1 ] );
      ARG2 arg2 = _TryParse<ARG2>( arguments_[ 2 ] );
      ARG3 arg3 = _TryParse<ARG3>( arguments_[ 3 ] );

      ARG4 arg4;
      if( typeof( ARG4 ).IsArray )
      {
        arg4 = _TryParseArray<ARG4>( 4, arguments_ );
      }
      else
      {
        arg4 = _TryParse<ARG4>( arguments_[ 4 ] );
      }

      return func_( arg1, arg2, arg3, arg4 );
    }

    protected static RET _TryCall<ARG1, ARG2, ARG3, ARG4, ARG5, RET>( Func<ARG1, ARG2, ARG3, ARG4, ARG5, RET> func_, String[] arguments_ )
    {
      if( arguments_ == null || arguments_.Length < 6 )
      {
        throw new ArgumentException( "Argument count mismatch" );
      }

      ARG1 arg1 = _TryParse<ARG1>( arguments_[ 1 ] );
      ARG2 arg2 = _TryParse<ARG2>( arguments_[ 2 ] );
      ARG3 arg3 = _TryParse<ARG3>( arguments_[ 3 ] );
      ARG4 arg4 = _TryParse<ARG4>( arguments_[ 4 ] );

      ARG5 arg5;
      if( typeof( ARG5 ).IsArray )
      {
        arg5 = _TryParseArray<ARG5>( 5, arguments_ );
      }
      else
      {
        arg5 = _TryParse<ARG5>( arguments_[ 5 ] );
      }

      return func_( arg1, arg2, arg3, arg4, arg5 );
    }

    protected static T _TryParseArray<T>( int startingIndex_, params String[] strs_ )
    {
      // Non-array types are rejected; the _TryCall methods call this only when the parameter type
      // is an array.
      if( !typeof( T ).IsArray )
      {
        throw new ArgumentException( "Failure to parse array of type (" + typeof( T ).Name + ")" );
      }
      Type elemType = typeof( T ).GetElementType();
      if( elemType != null )
      {
        // The array holds the tokens from startingIndex_ onward; for "f 1 2" with start 1 the
        // result is {1, 2}.
        System.Array arr = Array.CreateInstance( elemType, strs_.Length - startingIndex_ );
        for( int i = startingIndex_; i < strs_.Length; ++i )
        {
          // Each element goes through _TryParse with the element type, so one bad token throws and
          // no partial array is returned.
          arr.SetValue( _TryParse( strs_[ i ], elemType ), i - startingIndex_ );
        }
        return (T)(object)arr;
      }
      throw new ArgumentException( "Failure to parse array of type (" + typeof( T ).Name + ")" );
    }

    protected static T _TryParse<T>( String str_ )
    {
      // The boxed value from _TryParse already has the requested type for each supported case, so
      // this cast only unboxes or narrows the reference.
      return (T)_TryParse( str_, typeof( T ) );
    }

    /// <summary>
    /// Dispatches on the exact type. Types other than int, float, double, String, Boolean and Type
    /// fall through to the exception at the end, as do tokens that fail to parse.
    /// </summary>
    protected static object _TryParse( String str_, Type type_ )
    {
      if( type_ == typeof( int ) )
      {
        int num;
        // These TryParse overloads follow the current culture's number format.
        if( Int32.TryParse( str_, out num ) )
        {
          return num;
        }

        float fnum;
        // A decimal token for an int falls back to float, then double, and is truncated toward
        // zero, so "2.7" gives 2 and "-2.7" gives -2.
        if( Single.TryParse( str_, out fnum ) )
        {
          return (Int32)( fnum );
        }

        double dnum;
        if( Double.TryParse( str_, out dnum ) )
        {
          return (Int32)(dnum);
        }
      }
      else if( type_ == typeof( float ) )
      {
        float fnum;
        if( Single.TryParse( str_, out fnum ) )
        {
          return fnum;
        }
      }
      else if( type_ == typeof( double ) )
      {
        double dnum;
        if( Double.TryParse( str_, out dnum ) ) {
          return dnum;
        }
      }
      else if( type_ == typeof( String ) )
      {
        // One pair of surrounding double quotes is removed, so "ab" in quotes becomes ab. A token
        // of just two quotes is returned unchanged, because its length must exceed 2.
        if( str_.Length > 2 && (str_[0] == '\"' && str_[str_.Length-1] == '\"') )
        {
          return str_.Substring( 1, str_.Length-2 );
        }
        return str_;
      }
      else if( type_ == typeof( Boolean ) )
      {
        // Only "false" or "0", compared case-insensitively, give false; any other token, such as
        // "no", gives true.
        return ( ( String.Equals( str_, "false", StringComparison.InvariantCultureIgnoreCase ) || String.Equals( str_, "0", StringComparison.InvariantCultureIgnoreCase ) ) ? false : true );
      }
      else if( type_ == typeof( System.Type ) )
      {
        // Find match across classes
        Type[] matches = System.Reflection.Assembly.GetCallingAssembly().GetTypes().Where( (m) => m.Name.Contains(str_) ).ToArray();
        // Matches any type in the assembly from GetCallingAssembly whose Name contains the token,
        // case-sensitively. When several types match, the first in GetTypes order is taken.
        if( matches != null && matches.Length > 0 ) { return matches[ 0 ]; }
      }

      // The message names the target type and the raw token, so the console can show which
      // argument failed.
      throw new ArgumentException( "Could not parse argument of type (" + type_.Name + ") from string \"" + str_ + "\"" );
    }
  }
}
