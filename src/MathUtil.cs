/*
 * Static helpers for randomness and 2D geometry. Shuffles and random picks draw from
 * UnityEngine.Random, so they follow its global seed. GetRandomValue snaps its result to multiples
 * of a step. The vector helpers work per component, and the line routines use only x and y: one
 * tests whether two segments cross, and the other finds where the infinite lines through them
 * meet.
 */
using UnityEngine;
using System.Collections.Generic;

public class MathUtil
{
    /// <summary>
    /// Each output slot draws from the shrinking list of unused indices, so every element appears
    /// exactly once and the input is left unchanged. Random.Range with ints excludes its upper
    /// bound, so the drawn index is always valid.
    /// </summary>
    static public T[] GetShuffle<T>( T[] array )
    {
        List<int> list = new List<int>();

        T[] rltArray = new T[array.Length];

        for ( int i = 0; i < array.Length; ++i )
        {
            list.Add( i );
        }

        for ( int i = 0; i < array.Length; ++i )
        {
            int index = Random.Range( 0, list.Count );

            rltArray[i] = array[list[index]];

            list.RemoveAt( index );
        }

        return rltArray;
    }

    /// <summary>
    /// Works like the array version. The result starts as a copy so that its indexer can be
    /// assigned in place.
    /// </summary>
    static public List<T> GetShuffle<T>( List<T> array )
    {
        List<int> list = new List<int>();

        List<T> rltArray = new List<T>( array );

        for ( int i = 0; i < array.Count; ++i )
        {
            list.Add( i );
        }

        for ( int i = 0; i < array.Count; ++i )
        {
            int index = Random.Range( 0, list.Count );

            rltArray[i] = array[list[index]];

            list.RemoveAt( index );
        }

        return rltArray;
    }

    /// <summary>
    /// An empty list throws, because Random.Range(0, 0) returns 0 and index 0 is out of range.
    /// </summary>
    static public T GetRandomItem<T>( List<T> list )
    {
        int randomIndex = Random.Range( 0, list.Count );

        return list[randomIndex];
    }

    static public T GetRandomItem<T>( T[] array )
    {
        int randomIndex = Random.Range( 0, array.Length );

        return array[randomIndex];
    }

    /// <summary>
    /// Returns min plus a whole number of steps. For example, min 1, max 2 and step 0.25 give
    /// maxStep 4, so the result is one of 1, 1.25, 1.5, 1.75 or 2. The cast truncates, so a max
    /// that is not on the grid is never returned.
    /// </summary>
    static public float GetRandomValue( float min, float max, float step )
    {
        int minStep = 0;

        int maxStep = (int) ( ( max - min ) / step );

        return min + Random.Range( minStep, maxStep + 1 ) * step;
    }

    static public Vector3 Abs( Vector3 v )
    {
        return new Vector3( Mathf.Abs( v.x ), Mathf.Abs( v.y ), Mathf.Abs( v.z ) );
    }

    static public Vector3 Multi( Vector3 a, Vector3 b )
    {
        return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z );
    }

    static public Vector2 Multi( Vector2 a, Vector2 b )
    {
        return new Vector2( a.x * b.x, a.y * b.y );
    }

    static public void Swap( ref Vector3 a, ref Vector3 b )
    {
        Vector3 temp = a;

        a = b;
        b = temp;
    }

    static public void Swap( ref Vector2 a, ref Vector2 b )
    {
        Vector2 temp = a;

        a = b;
        b = temp;
    }

    static public void Swap( ref Color a, ref Color b )
    {
        Color temp = a;

        a = b;
        b = temp;
    }

    static public void Swap( ref float a, ref float b )
    {
        float temp = a;

        a = b;
        b = temp;
    }

    static public float GetRandomSign()
    {
        return Random.value < 0.5f ? 1 : -1;
    }

    static public float GetSign( float value )
    {
        return value == 0 ? 0 : value / Mathf.Abs( value );
    }

    static public bool CheckLineSegmentIntersection( Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4 )
    {
        Vector3 v12 = p2 - p1;
        Vector3 v34 = p3 - p4;
        Vector3 v13 = p1 - p3;

        // t = d/d1 is the position along p1→p2 and u = d2/d1 is the position along p3→p4. For
        // example, p1 (0,0), p2 (2,2), p3 (0,2) and p4 (2,0) give d = -4, d1 = -8 and d2 = -4, so
        // t = u = 0.5. Parallel or collinear segments make d1 zero and count as not crossing.
        float d = v34.y * v13.x - v34.x * v13.y;

        float d1 = v12.y * v34.x - v12.x * v34.y;
        float d2 = v12.x * v13.y - v12.y * v13.x;

        bool isIntersect = true;

        if ( d1 == 0 )
        {
            //not intersect
            isIntersect = false;
        }
        else
        {
            //Check 0 <= d <= d1
            if ( d1 > 0 )
            {
                // The ratio lies in [0,1] when the numerator lies between 0 and d1. The else
                // branch mirrors the test for a negative d1, so no division is needed, and
                // touching at an endpoint counts as crossing.
                if ( d < 0 || d > d1 )
                {
                    //not intersect
                    isIntersect = false;
                }
            }
            else
            {
                if ( d > 0 || d < d1 )
                {
                    //not intersect
                    isIntersect = false;
                }
            }

            if ( isIntersect )
            {
                //Check 0 <= d2 <= d1
                if ( d1 > 0 )
                {
                    if ( d2 < 0 || d2 > d1 )
                    {
                        // d2 < 0 || d2 > d1
                        //not intersect
                        isIntersect = false;
                    }


                }
                else
                {
                    // d2 > 0 || d2 < d1
                    if ( d2 > 0 || d2 < d1 )
                    {
                        //not intersect
                        isIntersect = false;
                    }
                }
            }
        }
        return isIntersect;
    }

    /// <summary>
    /// Uses the slope-intercept form. A vertical line is handled by evaluating the other line at
    /// its x. Parallel lines, including two vertical ones, return Vector3.zero, the same value as a
    /// real crossing at the origin.
    /// </summary>
    static public Vector3 GetLineIntersectionPoint( Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4 )
    {
        Vector3 rltPoint = Vector3.zero;

        if ( p2.x == p1.x )
        {
            if ( p4.x == p3.x )
            {
                return rltPoint;
            }

            float a = ( p4.y - p3.y ) / ( p4.x - p3.x );

            float b = a * p1.x - a * p3.x + p3.y;

            rltPoint = new Vector2( p1.x, b );

            return rltPoint;
        }
        else if ( p4.x == p3.x )
        {
            float a = ( p2.y - p1.y ) / ( p2.x - p1.x );

            float b = a * p3.x - a * p1.x + p1.y;

            rltPoint = new Vector2( p3.x, b );

            return rltPoint;
        }
        else
        {
            float a = ( p2.y - p1.y ) / ( p2.x - p1.x );
            float b = ( p4.y - p3.y ) / ( p4.x - p3.x );

            if ( a == b )
            {
                return rltPoint;
            }

            // The x comes from setting a(x - p1.x) + p1.y equal to b(x - p3.x) + p3.y. For
            // example, slopes 1 and -1 through (0,0) and (0,2) give x = 2/2 = 1 and y = 1.
            float x = ( -b * p3.x + p3.y + a * p1.x - p1.y ) / ( a - b );

            float y = a * ( x - p1.x ) + p1.y;

            rltPoint = new Vector2( x, y );

            return rltPoint;
        }
    }
}

/// <summary>
/// A plain min/max pair; nothing here enforces min &lt;= max.
/// </summary>
internal class FRange
{
    public float min;
    public float max;

    public FRange( float min, float max )
    {
        this.min = min;
        this.max = max;
    }
}
