/*
 * Per-level component list used by HousePlanLayout. It offers the same id-based add, remove and
 * lookup as Level, and a Clone that copies the id and clones each component.
 */
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

namespace QuateDor.ZHouse.Models
{
    public class LevelPlanLayout:System.ICloneable
    {
        public string Id;

        public List<HouseComponent> HouseComponents;

        public LevelPlanLayout()
            :this(string.Empty)
        {
        }

        public LevelPlanLayout(string id)
        {
            this.Id = id;

            //NOTE:从当前的需求来看，这个数组的规模一般很小
            //即使如此，我们曾把这个数组开辟成N,Space to Use Time
            this.HouseComponents = new List<HouseComponent>(20);
        }

        /// <summary>
        /// Empties the component list but keeps the Id.
        /// </summary>
        public void Clear()
        {
            this.HouseComponents.Clear();
        }

        /// <summary>
        /// Duplicates are detected through HouseComponent.Equals, that is by Id, so a second
        /// component with an existing id is silently ignored.
        /// </summary>
        public void AddComponent(HouseComponent c)
        {
            if (!this.HouseComponents.Contains(c))
            {
                this.HouseComponents.Add(c);
            }
        }

        public void RemoveComponent(HouseComponent c)
        {
            if (this.HouseComponents.Contains(c))
            {
                this.HouseComponents.Remove(c);
            }
        }

        /// <summary>
        /// Linear scan that returns the first component with this id, or null.
        /// </summary>
        public HouseComponent GetComponent(string id)
        {
            for (var i = 0; i < this.HouseComponents.Count; ++i)
            {
                if (this.HouseComponents[i].Id == id)
                {
                    return this.HouseComponents[i];
                }
            }

            return null;
        }

        /// <summary>
        /// string.Copy needs a non-null Id here. The copy starts with its own empty list before the
        /// cloned components are added.
        /// </summary>
        public virtual object Clone()
        {
            LevelPlanLayout level = new LevelPlanLayout();

            level.Id = string.Copy(this.Id);

            foreach (var com in this.HouseComponents)
            {
                level.AddComponent((HouseComponent)com.Clone());
            }

            return level;
        }
    }
}
