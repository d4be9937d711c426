/*
 * Collects static helpers for type lookup across assemblies, packing two ints into one, random
 * picks, Bezier points, array and list resets, pausing and resuming through Time.timeScale,
 * recursive layer setting and escaping non-printable characters. GamePause and GameContinue share
 * a scale saved in PlayerPrefs, so they work as a pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;
using System.Linq;

public static class Utility{
    private const string GLOBAL_TIME_SCALE = "GLOBAL_TIME_SCALE";
    public static System.Type GetType( string a_typeName )
    {
        // Searches in this order: Type.GetType, then the assembly named by the text before the
        // first dot, then each assembly the executing one references; returns null if none
        // matches.
        var type = System.Type.GetType( a_typeName );
        if( type != null )
            return type;

        if( a_typeName.Contains( "." ) )
        {
            var _strArr = a_typeName.Substring( 0,a_typeName.IndexOf( '.' ) );
            Assembly _assembly = null;
            // A load failure is ignored so the search can continue.
            try { _assembly = Assembly.Load( _strArr ); } catch( Exception ) { }
            if( _assembly != null )
                type = _assembly.GetType( a_typeName );

            if( type != null )
                return type;
        }

        var executingAssemply = System.Reflection.Assembly.GetExecutingAssembly();
        var _names = executingAssemply.GetReferencedAssemblies();

        foreach( var _name in _names )
        {
            var _asem = System.Reflection.Assembly.Load( _name );
            if( _asem != null )
            {
                type = _asem.GetType( a_typeName );
                if( type != null )
                    return type;
            }
        }

        return null;
    }

    public static int GetPairNum(int high, int low)
    {
        // high fills the upper 16 bits and low the lower 16; for example, high 3 and low 5 give
        // 0x00030005, which is 196613. low must be in 0..65535 for the two halves to stay
        // separate.
        int num = low | (high << 16);
        return num;
    }

    public static TValue RandomValue<TKey, TValue>(IDictionary<TKey, TValue> dict)
    {
        System.Random r = new System.Random();
        List<TValue> values = Enumerable.ToList(dict.Values);
        int size = dict.Count;
        // An empty dictionary returns default(TValue) instead of throwing.
        if (size == 0)
        {
            return default(TValue);
        }
        return values[r.Next(size)];
    }

    public static string RandomString(int a_len) {
        string str = string.Empty;
        var charCombin = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789".ToCharArray();
        while (str.Length < a_len) {
            // Range with int arguments excludes the maximum, so the index runs from 0 to 61 over
            // the 62 characters; an a_len of 0 or less returns an empty string.
            str += charCombin[UnityEngine.Random.Range(0, charCombin.Length)];
        }
        return str;
    }
    /// <summary>
    /// Computes a quadratic Bezier point in x and y only, with z set to 0. For example, from (0,0)
    /// with control (1,2) to (2,0) at factor 0.5 gives (1,1,0).
    /// </summary>
    public static Vector3 BezierCurve2( Vector3 fromVec, Vector3 toVec, Vector3 BezVec, float factor )
    {
        float P1x = fromVec.x;
        float P2x = BezVec.x;
        float P3x = toVec.x;
        float t = factor;
        float t1 = ( 1f - t );

        float P1 = t1 * t1 * P1x;

        float P2 = 2 * t * t1 * P2x;

        float P3 = t * t * P3x;

        float P4 = P1 + P2 + P3;

        P1x = fromVec.y;
        P2x = BezVec.y;
        P3x = toVec.y;

        P1 = t1 * t1 * P1x;

        P2 = 2 * t * t1 * P2x;

        P3 = t * t * P3x;

        float P5 = P1 + P2 + P3;

        Vector3 Resultv = new Vector3(P4, P5, 0);
		
		return Resultv;
    }
    /// <summary>
    /// 兩點四點計算貝茲曲線座標
    /// </summary>
    /// <returns></returns>
    public static Vector3 BezierCurve3( Vector3 from, Vector3 to, Vector3 ref0, Vector3 ref1, float factor ){
        // Computes a cubic Bezier point in nested form, with ref0 and ref1 as control points;
        // factor 0 returns from and factor 1 returns to.
        return ( ( ( -from + 3 * (ref0- ref1) + to) * factor + (3 * (from + ref1) - 6*ref0) ) * factor + 3 * (ref0 - from) ) * factor + from;
    }
    public static void Swap<T>( ref T lhs, ref T rhs ) {
        T temp;
        temp = lhs;
        lhs = rhs;
        rhs = temp;
    }
    public static void InitArray<T>( T[] array, T initVal ) {
        for ( int i = 0; i < array.Length; i ++ ) {
            array[i] = initVal;
        }
    }

    public static void DestroyList<T>( ref List<T> list ) {
        for ( int i=0; i<list.Count; i++ ) {
            list[i] = default( T );
        }
        list.Clear();
        // The list is passed by ref, so the caller's own variable becomes null.
        list = null;
    }

    public static void GamePause() {
        // Returning early when already paused keeps the saved scale from being overwritten with 0.
        if ( Time.timeScale == 0 )
            return;
        PlayerPrefs.SetFloat( GLOBAL_TIME_SCALE, Time.timeScale );
        Time.timeScale = 0.0f;
    }

    public static void GameContinue() {
        if ( Time.timeScale > 0 )
            return;
        // If no value was saved, GetFloat returns 0 and the game stays paused.
        Time.timeScale = PlayerPrefs.GetFloat( GLOBAL_TIME_SCALE );
    }

    public static void SetLayerRecursively( this GameObject obj, int layer ) {
        obj.layer = layer;
        // Visits children depth-first through recursion.
        foreach ( Transform child in obj.transform ) {
            //遞迴函式
            SetLayerRecursively( child.gameObject, layer );
        }
    }

    public static string GetHexString( string str ) {
        if ( str == null )
            return string.Empty;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int charCount = str.Length;
        char[] hex = new char[ 4 ];
        for ( int i=0; i<charCount; i++ ) {
            if ( str[i] >= 32 && str[i] <= 126 ) {
                builder.Append( str[i] );
            } else if ( str[i] == '\n' || str[i] == '\r' || str[i] == '\b' || str[i] == '\t' ) {
                builder.Append( str[i] );
            } else {
                MyIntToHex( str[i], ref hex );
                builder.Append( "\\u" );
                builder.Append( hex );
            }
        }
        hex = null;
        return builder.ToString();
    }
    private static void MyIntToHex(  int n, ref char[] hex ) {
        //for循環，做4次，依次求16進制數的個位，十位，百位，千位
        for ( int i=0; i<4; i++ ) {
            //進制的的算法 1101 = 1* 2^3 + 0 * 2^2 + 1 * 2^1 + 1 * 2^0
            int j = n % 16;
            //十進制大於9的部分用1方的字母表示
            if ( j < 10 )
                hex[3 - i] = (char)( j + 48 );
            else
                hex[3 - i] = (char)( j - 10 + 'a' );
            // Each pass takes the lowest 4 bits as the next digit from the right; 233 gives 9,
            // then e, then 0 and 0, so the result is 00e9.
            n >>= 4;
        }
    }
}
