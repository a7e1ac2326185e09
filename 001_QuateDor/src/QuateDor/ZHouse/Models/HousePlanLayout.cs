/*
 * Holds a house plan as an ordered list of LevelPlanLayout levels plus a cursor index for the
 * current level. The component add, remove and lookup methods all act on Levels[index]. AddLevel
 * moves the cursor to the level just added, and the LevelIndex setter refuses out-of-range values.
 * Clone builds a deep copy by cloning each level.
 */
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Utils;

namespace QuateDor.ZHouse.Models
{
    public class HousePlanLayout
    {
        public float Version;
        public List<LevelPlanLayout> Levels;
        private string id;
        /// <summary>
        /// Cursor into Levels. It starts at 0, so the current-level methods throw
        /// ArgumentOutOfRangeException until at least one level has been added.
        /// </summary>
        private int index;

        public HousePlanLayout()
        {
            this.id = string.Empty;
            this.Levels = new List<LevelPlanLayout>();
        }

        public string Id
        {
            get => this.id;
            set => this.id = value;
        }

        public void Clear()
        {
            // Each level's component list is emptied before the levels are dropped, so a
            // LevelPlanLayout still referenced elsewhere also loses its components.
            foreach (var level in this.Levels)
            {
                level.Clear();
            }

            this.Levels.Clear();
        }

        /// <summary>
        /// Excluded from JSON. Values outside 0..Levels.Count-1 are only logged and the previous
        /// index is kept; for example, with 2 levels, setting 2 leaves the index unchanged.
        /// </summary>
        [JsonIgnore]
        public int LevelIndex
        {
            get => this.index;
            set
            {
                if (value < 0 || value >= this.Levels.Count)
                {
                    LogUtils.Log("error level index");
                    return;
                }

                this.index = value;
            }
        }

        public void AddLevel(LevelPlanLayout level)
        {
            // LevelPlanLayout does not implement IEquatable, so the duplicate test is by
            // reference; re-adding the same object only logs.
            if (this.Levels.Contains(level))
            {
                LogUtils.Log(level + " has exist!!!");
                return;
            }

            this.Levels.Add(level);
            // The new level becomes current: after a third AddLevel the index is 2.
            this.index = this.Levels.Count - 1;
        }

        public void AddComponentToCurrentLevel(HouseComponent component)
        {
            this.Levels[this.index].AddComponent(component);
        }

        public void RemoveComponentToCurrentLevel(HouseComponent component)
        {
            this.Levels[this.index].RemoveComponent(component);
        }

        public LevelPlanLayout FindCurrentLevel()
        {
            return this.Levels[this.index];
        }

        public HouseComponent FindCurrentLevelComponent(string id)
        {
            return this.Levels[this.index].GetComponent(id);
        }

        public LevelPlanLayout GetCurrentLevel()
        {
            return this.Levels[this.index];
        }

        public List<HouseComponent> GetCurrentComponents()
        {
            return this.Levels[this.index].HouseComponents;
        }

        public HousePlanLayout Clone()
        {
            var hpl = new HousePlanLayout();
            //NOTE:深拷贝
            hpl.id = string.Copy(this.id);
            hpl.Version = this.Version;
            foreach (var lpl in this.Levels)
            {
                hpl.Levels.Add((LevelPlanLayout) lpl.Clone());
            }

            return hpl;
        }
    }
}
