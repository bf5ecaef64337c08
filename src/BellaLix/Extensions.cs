// The maker's extension methods: vectors with one component replaced, lists cleared through a callback per item.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
	public static Vector2 SetY(this Vector2 vector, float y)
	{
		return new Vector2(vector.x, y);
	}

	public static Vector3 SetX(this Vector3 vector, float x)
	{
		return new Vector3(x, vector.y, vector.z);
	}

	public static Vector3 SetY(this Vector3 vector, float y)
	{
		return new Vector3(vector.x, y, vector.z);
	}

	public static Vector3 SetZ(this Vector3 vector, float z)
	{
		return new Vector3(vector.x, vector.y, z);
	}

	// Empties the list, handing each item to onRemove (e.g. to reclaim it).
	public static void Clear<T>(this List<T> list, Action<T> onRemove)
	{
		List<T> items = new List<T>(list);
		list.Clear();

		foreach (T item in items)
		{
			onRemove(item);
		}
	}
}
