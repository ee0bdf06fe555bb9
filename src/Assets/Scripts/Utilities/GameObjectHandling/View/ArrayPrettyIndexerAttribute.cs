using System;
using UnityEngine;

// Inspector labels for the elements of an array field: "<firstPrefix> <n>" counted from firstIndex, or
// "<firstPrefix> <name>" when names are given. Inspector metadata only.
[AttributeUsage(AttributeTargets.Field)]
public class ArrayPrettyIndexerAttribute : PropertyAttribute
{
	public int firstIndex;
	public string firstPrefix;
	public string[] names;

	public ArrayPrettyIndexerAttribute()
	{
	}

	public ArrayPrettyIndexerAttribute(int firstIndex, string firstPrefix)
	{
		this.firstIndex = firstIndex;
		this.firstPrefix = firstPrefix;
	}

	public ArrayPrettyIndexerAttribute(string firstPrefix, params string[] names)
	{
		this.firstPrefix = firstPrefix;
		this.names = names;
	}
}
