using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Util class.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Parses the time.
	/// </summary>
	/// <returns>The time.</returns>
	/// <param name="dateStr">Date string.</param>
	public static DateTime ParseTime(string dateStr)
	{
		// Any parse failure returns the current local time instead of throwing.
		DateTime dt = DateTime.Now;
		try
		{
		    dt = System.Convert.ToDateTime(dateStr);
		}
		catch(Exception)
		{
			dt= DateTime.Now;
		}
		return dt;
	}
	
	/// <summary>
	/// Chainable extension method. Hashtable.Add throws on a duplicate key or a null key.
	/// </summary>
	public static Hashtable Prop(this Hashtable ht, object key, object value) {
        ht.Add(key, value);
        return ht;
    }
}
