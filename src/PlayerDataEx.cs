/*
 * Stores extra integer counters as string key/value pairs in one serializable list, so new
 * counters need no new fields. Each property finds its key with a linear search and reads 0 when
 * the key is absent. On write, it updates the existing pair or appends a new one.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class PlayerDataEx
{
	[Serializable]
	public class DataPairs
	{
		public string key = string.Empty;
		public string value = string.Empty;
	}

	/// <summary>
	/// Setters append a key only when Find misses, so each key written through them appears once.
	/// int.Parse in a getter throws if a stored value is not integer text.
	/// </summary>
	public List<DataPairs> playerDataEx = new List<DataPairs> ();

	public int lastCheckShareEatNum {
		get {
			DataPairs dataPairs = playerDataEx.Find (dp => {return dp.key.Equals ("lastCheckShareEatNum");});
			if (dataPairs != null) {
				return int.Parse (dataPairs.value);
			}
			return 0;
		}

		set{
			DataPairs dataPairs = playerDataEx.Find (dp => {return dp.key.Equals ("lastCheckShareEatNum");});
			if (dataPairs != null) {
				dataPairs.value = value.ToString();
			} else {
				dataPairs = new DataPairs ();
				dataPairs.key = "lastCheckShareEatNum";
				dataPairs.value = value.ToString ();
				playerDataEx.Add (dataPairs);
			}
		}
	}

	public int checkShareByEatTotalNum {
		get {
			DataPairs dataPairs = playerDataEx.Find (dp => {return dp.key.Equals ("checkShareByEatTotalNum");});
			if (dataPairs != null) {
				return int.Parse (dataPairs.value);
			}
			return 0;
		}

		set{
			DataPairs dataPairs = playerDataEx.Find (dp => {return dp.key.Equals ("checkShareByEatTotalNum");});
			if (dataPairs != null) {
				dataPairs.value = value.ToString();
			} else {
				dataPairs = new DataPairs ();
				dataPairs.key = "checkShareByEatTotalNum";
				dataPairs.value = value.ToString ();
				playerDataEx.Add (dataPairs);
			}
		}
	}
}
