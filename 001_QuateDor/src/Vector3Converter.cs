/*
 * Lets the JsonFx serializer read and write Vector3 values as objects holding x, y and z entries.
 */
using Pathfinding.Serialization.JsonFx;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Vector3Converter : JsonConverter
{
	public override bool CanConvert(Type type)
	{
		return type == typeof(Vector3);
	}

	public override object ReadJson(Type type, Dictionary<string, object> values)
	{
		// All three keys must be present, since the Dictionary indexer throws KeyNotFoundException
		// for a missing one.
		return new Vector3(base.CastFloat(values["x"]), base.CastFloat(values["y"]), base.CastFloat(values["z"]));
	}

	public override Dictionary<string, object> WriteJson(Type type, object value)
	{
		Vector3 vector = (Vector3)value;
		return new Dictionary<string, object>
		{
			{
				"x",
				vector.x
			},
			{
				"y",
				vector.y
			},
			{
				"z",
				vector.z
			}
		};
	}
}
