/*
 * Text label component of type Label with separate icon and text positions. Both positions start
 * at (-100, 0, -100), and Clone copies the id, both positions and the content.
 */
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class Label : HouseComponent
    {
        public Vector3 iconPosition;
        public Vector3 labelPosition;
        public string content;

        /// <summary>
        /// Excluded from JSON, so it holds its default value after loading and is not copied by
        /// Clone.
        /// </summary>
        [JsonIgnore] public Vector3 movePosition;

        public Label()
            : this(string.Empty, string.Empty)
        {
        }

        public Label(string id, string content)
            : base(id, ComponentEnum.Label)
        {
            this.content = content;
            this.iconPosition = this.labelPosition = new Vector3(-100f, 0, -100f);
        }

        public override object Clone()
        {
            // Type is not assigned here because the parameterless constructor already sets
            // ComponentEnum.Label.
            return new Label
            {
                Id = string.Copy(this.Id),
                iconPosition = this.iconPosition,
                labelPosition = this.labelPosition,
                content = string.Copy(this.content)
            };
        }
    }
}
