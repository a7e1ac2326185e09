/*
 * A furniture model whose defaults come from the template row for
 * HouseComponentFactory.componentid, read when the object is constructed. The parameterless
 * constructor places the object at (-100, 0, -100). It takes its size from the first three
 * Component_Size values and its floor distance from Component_Distance2Floor, or uses zero size
 * when no row exists. Every lookup that misses logs an error, and this constructor chain can look
 * up the same missing id several times.
 */
using UnityEngine;
    
using QuateDor.ZHouse.Data.HouseJson;

namespace QuateDor.ZHouse.Models
{
    public class FurnitureStyle : Furniture
    {
        /// <summary>
        /// Component_Size must hold at least three values when the row exists, otherwise indexing
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public FurnitureStyle() : this(string.Empty, new Vector3(-100, 0, -100), new Vector3(Init.TemplateConfig.GetSampleByComponent_ID(HouseComponentFactory.componentid) != null ? Init.TemplateConfig.GetSampleByComponent_ID(HouseComponentFactory.componentid).Component_Size[0] : 0, Init.TemplateConfig.GetSampleByComponent_ID(HouseComponentFactory.componentid) != null ? Init.TemplateConfig.GetSampleByComponent_ID(HouseComponentFactory.componentid).Component_Size[1] : 0, Init.TemplateConfig.GetSampleByComponent_ID(HouseComponentFactory.componentid) != null ? Init.TemplateConfig.GetSampleByComponent_ID(HouseComponentFactory.componentid).Component_Size[2] : 0))
        {
            if (Init.TemplateConfig.GetSampleByComponent_ID(HouseComponentFactory.componentid) != null)
            {
                Distance2Floor = Init.TemplateConfig.GetSampleByComponent_ID(HouseComponentFactory.componentid).Component_Distance2Floor;
            }
        }

        /// <summary>
        /// The type is parsed from the row's Component_ID text. With no row, "-1" is parsed as a
        /// numeric value. An id that is neither a ComponentEnum name nor a number makes Enum.Parse
        /// throw ArgumentException.
        /// </summary>
        public FurnitureStyle(string id, Vector3 center, Vector3 size) : base(id, center, size, (ComponentEnum)System.Enum.Parse(typeof(ComponentEnum), Init.TemplateConfig.GetSampleByComponent_ID(HouseComponentFactory.componentid) != null ? Init.TemplateConfig.GetSampleByComponent_ID(HouseComponentFactory.componentid).Component_ID : "-1"))
        {

        }

        public override object Clone()
        {
            // The copy is built through the parameterless constructor, which reads the current
            // componentid's template; the fields set below overwrite those defaults.
            var fur = new FurnitureStyle();
            var id = string.Copy(Id);
            fur.Id = id;
            fur.Type = Type;
            fur.Center = this.Center;
            fur.Size = this.Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                fur.AlignId = string.Copy(AlignId);
            }
            fur.Axis = Axis;
            fur.Distance2Floor = Distance2Floor;
            fur.Name = Name;
            fur.ChildSizeUP = ChildSizeUP;
            fur.ChildSizeDown = ChildSizeDown;
            fur.ChildSizeLeft = ChildSizeLeft;
            fur.ChildSizeRight = ChildSizeRight;
            fur.isMirrorRight = isMirrorRight;
            return fur;
        }

    }
}
