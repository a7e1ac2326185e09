/*
 * Turns a JSON object for a house component into the concrete model subclass named by its numeric
 * Type entry. Read pulls the object as a string-keyed dictionary. GetTypeByName maps the Type
 * number through HouseComponentFactory.GetType. AssignFromDic then builds an instance and copies
 * the matching public fields and properties into it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using QuateDor.ZHouse.Models;

/// <summary>
/// 部件的json字符串转下面的类型
/// </summary>
public class HouseComponentConverter : JsonConverter  {
		public  HouseComponentConverter ()
		{
		}
		public override bool CanConvert (Type t)
		{
				// Only the base HouseComponent type is claimed; the subclass to build is chosen
				// from the JSON Type entry, not from the requested type.
				return t == typeof(QuateDor.ZHouse.Models.HouseComponent);
		}

		public override object Read (JsonReader reader, int depth,
        Type type, bool typeIsHint)
		{
				if (depth > 0 || convertAtDepthZero) {
						var source = reader.Read (typeof(Dictionary<string, object>),
                                                 false, true);
						var dic = source as Dictionary<string, object>;
                        if (dic == null) return null;
						if (dic.ContainsKey ("Type")) {
								// The Type value is unboxed straight to int, so it must arrive as
								// a boxed int.
								var t = GetTypeByName ((int)(dic ["Type"]));
								return AssignFromDic (t, dic);
						}
                        
				}

				// Reached at depth zero when convertAtDepthZero is off, or when the dictionary has
				// no Type key.
				return reader.Read (type, typeIsHint,true);
		}

		protected Type GetTypeByName (int enumIndex)
		{
				ComponentEnum componentEnum = (ComponentEnum)enumIndex;
				return HouseComponentFactory.GetType (componentEnum);
		}

		protected object AssignFromDic (Type t, Dictionary<string, object> dict)
		{
				// The target type needs a public parameterless constructor.
				var obj = Activator.CreateInstance (t);
				foreach (KeyValuePair<string, object> kv in dict) {
						// Keys are matched to public members by exact name; a key that matches
						// neither a field nor a property is skipped.
						var fd = t.GetField (kv.Key);
						if (fd != null) {
								if (fd.FieldType == typeof(UnityEngine.Vector3)) {
										// A Vector3 field expects a nested object with x, y and z
										// entries; any other value leaves the field untouched.
										var v3 = kv.Value as Dictionary<string, object>;
										if (v3 == null)
												continue;
										fd.SetValue (obj, new Vector3 (CastFloat (v3 ["x"]),
													CastFloat (v3 ["y"]),
                                                    CastFloat (v3 ["z"])));
								} else if (fd.FieldType == typeof(float)){
                                    fd.SetValue (obj, CastFloat(kv.Value));
                                }else {
										fd.SetValue (obj, kv.Value);
								}
						} else {
								var propertyInfo = t.GetProperty (kv.Key);
								if (propertyInfo != null)
										propertyInfo.SetValue (obj, kv.Value, null);
								else
										continue;
						}
				}
				return obj;
		}
}
