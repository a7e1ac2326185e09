/*
 * Creates or resolves house component model types from ComponentEnum values. The static
 * constructor maps each enum number to a full type name in the models namespace, so AirConditioner
 * maps to QuateDor.ZHouse.Models.AirConditioner. GetType and Create both check Init.TemplateConfig
 * first: an id with a template sample is routed to FurnitureStyle instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

/// <summary>
/// 房屋部件工厂
/// </summary>
public class HouseComponentFactory {
        static Dictionary<int, string> enum2TypeName = new Dictionary<int, string>();
        /// <summary>
        /// Overwritten on every GetType or Create call with the decimal string of the enum value,
        /// so it holds the most recent call's id.
        /// </summary>
        public static string componentid = string.Empty;
        const string nameSpace = "QuateDor.ZHouse.Models.";

        static HouseComponentFactory() {
                System.Array enumArray = System.Enum.GetValues(typeof(QuateDor.ZHouse.Models.ComponentEnum));
                // Dictionary.Add throws on a repeated key, so two ComponentEnum members with the
                // same number would make the type initializer fail.
                foreach (int enumIndex in enumArray) {
                        enum2TypeName.Add(enumIndex, nameSpace + System.Enum.GetName(typeof(QuateDor.ZHouse.Models.ComponentEnum), enumIndex));
                }
        }

        public static Type GetType(ComponentEnum type)
        {
                componentid = ((int)type).ToString();
                if (Init.TemplateConfig.GetSampleByComponent_ID(componentid)!=null)
                        return AssemblyUtils.Models.GetType(nameSpace+"FurnitureStyle");
                if (enum2TypeName.ContainsKey((int)type))
                    return AssemblyUtils.Models.GetType(enum2TypeName[(int)type]);
                // Enum values missing from the map fall back to the base HouseComponent type.
                return typeof(HouseComponent);
        }

        public static HouseComponent Create(ComponentEnum type)
        {
            componentid = ((int)type).ToString();
                object obj = null;
                if (Init.TemplateConfig.GetSampleByComponent_ID(componentid)!=null){
                        obj =AssemblyUtils.Models.CreateInstance(nameSpace + "FurnitureStyle");
                        
                }else {
                        // Unlike GetType, an unmapped value gives null here instead of a base
                        // instance.
                        if (!enum2TypeName.ContainsKey((int)type))
                                return null;
                        obj = AssemblyUtils.Models.CreateInstance(enum2TypeName[(int)type]);
                }
					
                if (obj == null) {
                        Debug.Log("no type: " + type.ToString());
                        return null;
                } else {
                        HouseComponent hc = (HouseComponent)obj;
                        // Each created component gets a fresh id from IDUtils.NewId.
                        hc.Id = IDUtils.NewId();
                        return hc;
                }
        }
}
