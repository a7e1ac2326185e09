/*
 * Holds per-room area records and sums them into one total record. CalculateTotal looks up each
 * room's four entries by their Chinese names (floor area, floor perimeter, wall area, and door and
 * window area). It adds them up, formats them and stores the result in total.
 */
using System.Collections.Generic;

namespace QuateDor.ZHouse.Models
{
    public class AreaList
    {
        public List<RoomArea> rooms; // 所有房间的面积
        public RoomArea total;          // 总计面积

        public AreaList()
        {
            rooms = new List<RoomArea>();
        }

        /// <summary>
        /// Every room must carry all four named entries, otherwise Find returns null and reading
        /// value throws. With two rooms of floor area 10 and 12, the floor area total becomes 22.
        /// </summary>
        public void CalculateTotal(string id)
        {
            // This local shadows the field; the field is assigned only after every sum is done.
            RoomArea total = new RoomArea();
            total.id = id;
            total.name = "总计";

            total.areas.Add(new Area("地面面积", 0, "㎡"));
            total.areas.Add(new Area("地面周长", 0, "m"));

            // Wall and door/window sums are kept outside the list and appended after the loop.
            // total.areas therefore ends in the order floor area, perimeter, wall area,
            // door/window area.
            Area wallArea = new Area("墙面面积", 0, "㎡");
            Area windowArea = new Area("门窗面积", 0, "㎡");

            for (int i = 0; i < rooms.Count; i++)
            {
                RoomArea r = rooms[i];
                Area totalArea = total.areas.Find((a) =>
                {
                    return a.name == "地面面积";
                });

                float tempValue = totalArea.value;
                tempValue += r.areas.Find((a) =>
                {
                    return a.name == "地面面积";
                }).value;
                totalArea.SetValue(tempValue);


                totalArea = total.areas.Find((a) =>
                {
                    return a.name == "地面周长";
                });

                tempValue = totalArea.value;
                tempValue += r.areas.Find((a) =>
                {
                    return a.name == "地面周长";
                }).value;
                totalArea.SetValue(tempValue);


                totalArea = total.areas.Find((a) =>
                {
                    return a.name == "墙面面积";
                });

                tempValue = wallArea.value;
                tempValue += r.areas.Find((a) =>
                {
                    return a.name == "墙面面积";
                }).value;
                wallArea.SetValue(tempValue);


                totalArea = total.areas.Find((a) =>
                {
                    return a.name == "门窗面积";
                });

                tempValue = windowArea.value;
                tempValue += r.areas.Find((a) =>
                {
                    return a.name == "门窗面积";
                }).value;
                windowArea.SetValue(tempValue);
            }

            total.areas.Add(wallArea);
            total.areas.Add(windowArea);
            this.total = total;

            // Format is applied to each total entry once all four are present.
            for (int i = 0; i < this.total.areas.Count; i++)
            {
                total.areas[i].Format();
            }
        }
    }
}
