/*
 * Extension helpers for resetting Unity transforms and adding to lists and dictionaries only when
 * the item is absent. They also pick or shuffle list items with Unity's random generator and fetch
 * or add a component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UtitlityExtension 
{

    public static void ResetLocal( this RectTransform rt )
    {
        rt.localPosition = Vector3.zero;
        rt.localScale = Vector3.one;
        rt.localRotation = Quaternion.identity;
        // A zero sizeDelta makes a stretched RectTransform match its parent's rect and gives a
        // non-stretched one zero size.
        rt.sizeDelta = Vector2.zero;
    }

    /// <summary>
    /// Keeps sizeDelta, so the element's size survives the reset.
    /// </summary>
    public static void ResetLocalWithoutSizeDelta( this RectTransform rt )
    {
        rt.localPosition = Vector3.zero;
        rt.localScale = Vector3.one;
        rt.localRotation = Quaternion.identity;
    }

    public static void ResetLocal( this Transform t )
    {
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
    }

    public static void AddNotRepeat<T>( this List<T> list, T value )
    {
        // Contains is a linear scan, so each call costs O(n) in the list length.
        if ( !list.Contains( value ) )
        {
            list.Add( value );
        }
    }

    public static T Random<T>( this List<T> list )
    {
        // An empty list returns default(T), such as null or 0, instead of throwing.
        if ( list.Count < 1 )
        {
            return default(T);
        }
        // The int overload of Range excludes its maximum, so any index from 0 to Count-1 can be
        // chosen.
        return list[UnityEngine.Random.Range( 0, list.Count )];
    }

    /// <summary>
    /// Shuffles in place and returns the same list instance. Each position swaps with a random
    /// index from itself to the end, so every order is equally likely.
    /// </summary>
    public static List<T> RandomList<T>( this List<T> list )
    {
        for ( int i = 0; i < list.Count; i++ )
        {
            // n lies in [i, Count-1]; for a three-item list, i = 0 draws 0, 1 or 2, and drawing i
            // leaves that slot unchanged.
            int n = UnityEngine.Random.Range( i, list.Count );
            if ( n != i )
            {
                T tempT = list[n];
                list[n] = list[i];
                list[i] = tempT;
            }
        }
        return list;
    }

    public static void TryAdd<TKey, TValue>( this Dictionary<TKey, TValue> dic, TKey key, TValue value )
    {
        // An existing key keeps its old value and the new value is dropped without notice.
        if ( !dic.ContainsKey( key ) )
        {
            dic.Add( key, value );
        }
    }

    public static T GetOrAddComponent<T>( this GameObject g ) where T:Component
    {
        T _t = g.GetComponent<T>();
        if( _t == null )
        {
            _t = g.AddComponent<T>();
        }
        return _t;
    }

    #region 获得rectobject在rect的相对位置

    public static Vector3 GetPointRect( RectTransform root, RectTransform obj )
    {
        Vector3 endVec = new Vector3();
        var rectArr = root.GetComponentsInChildren<RectTransform>();
        for ( int i = 0; i < rectArr.Length; i++ )
        {
            Debug.Log( "rectArr[" + i + "] = " + rectArr[i].name );
        }
        return endVec;
    }
   
    #endregion

}
