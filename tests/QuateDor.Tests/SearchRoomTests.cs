/*
 * Checks that SearchRoom.Search turns a list of wall segments into closed rooms, and returns null
 * when the walls enclose no area. The Wall and Corners helpers build the input and reduce each
 * found room to its set of corners, so comparisons ignore where a room's outline starts and which
 * way it runs.
 */
using System.Collections.Generic;
using System.Linq;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.HouseLine;
using Xunit;

public class SearchRoomTests
{
    static QuateDor.ZHouse.Data.HouseLine Wall(int x0, int y0, int x1, int y1)
    {
        return new QuateDor.ZHouse.Data.HouseLine(new HousePoint(x0, y0), new HousePoint(x1, y1));
    }

    /// <summary>
    /// Uses only each line's start point, because on a closed outline every corner starts exactly
    /// one line.
    /// </summary>
    static HashSet<HousePoint> Corners(HouseRoom room)
    {
        return new HashSet<HousePoint>(room.Lines.Select(l => l.P0));
    }

    [Fact]
    public void TwoRoomsSharingAWallAreBothFound()
    {
        // 4 m x 3 m split by the wall at x = 2000 into two 2 m x 3 m rooms.
        var walls = new List<QuateDor.ZHouse.Data.HouseLine>
        {
            Wall(0, 0, 2000, 0), Wall(2000, 0, 4000, 0), Wall(4000, 0, 4000, 3000),
            Wall(4000, 3000, 2000, 3000), Wall(2000, 3000, 0, 3000), Wall(0, 3000, 0, 0),
            Wall(2000, 0, 2000, 3000),
        };
        var rooms = SearchRoom.Search(walls);
        // Exactly two rooms, so the outer 4000 x 3000 boundary is not reported as a third one.
        Assert.Equal(2, rooms.Count);
        var expected = new[]
        {
            new HashSet<HousePoint> { new HousePoint(0, 0), new HousePoint(2000, 0), new HousePoint(2000, 3000), new HousePoint(0, 3000) },
            new HashSet<HousePoint> { new HousePoint(2000, 0), new HousePoint(4000, 0), new HousePoint(4000, 3000), new HousePoint(2000, 3000) },
        };
        foreach (var want in expected)
            Assert.Contains(rooms, r => Corners(r).SetEquals(want));
        // Each room must be closed, with its last line ending at the start of its first line.
        Assert.All(rooms, r => Assert.Equal(r.Lines[0].P0, r.Lines.Last().P1));
    }

    [Fact]
    public void TwoWallsEncloseNothing()
    {
        Assert.Null(SearchRoom.Search(new List<QuateDor.ZHouse.Data.HouseLine> { Wall(0, 0, 1000, 0), Wall(1000, 0, 1000, 1000) }));
    }
}
