using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Case.cs
/// class that contains all the case data for specific case instances
/// </summary>
public class Case
{
	public string caseName;
	public string dataFullPath;
	public Icons icons;
	public float casePrice;
	/// <summary>
	/// Keys cost 50 unless the data overrides it.
	/// </summary>
	public float keyPrice = 50f;
	/// <summary>
	/// One list per rarity tier; an empty list simply adds no icons in the collection view.
	/// </summary>
	public List<ItemData> Blue = new List<ItemData>();
	public List<ItemData> Purple = new List<ItemData>();
	public List<ItemData> Pink = new List<ItemData>();
	public List<ItemData> Red = new List<ItemData>();
	public List<ItemData> Gold = new List<ItemData>();

	/// <summary>
	/// Newtonsoft's ShouldSerialize convention; returning false keeps dataFullPath out of the JSON
	/// output.
	/// </summary>
	public bool ShouldSerializedataFullPath ()
	{
		return false;
	}
	
}
