/*
 * Draws a top-down thumbnail of the current house as a PNG. The private Execute gathers inner and
 * outer wall polygons for each room and the four bound corners of each door or window, shifts and
 * scales them into pixel space, and colours every pixel by point-in-polygon tests. The public
 * entry points put those colours into a Texture2D, encode it and destroy it again. The polygon
 * lists are static fields that each Execute call reassigns.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;

/// <summary>
/// 刷新平面户型缩略图
/// </summary>
public class HouseSnapshoot
{
    static List<Vector3[]> roomV;
    static List<Vector3[]> roomOutV;
    static List<Vector3[]> componentV;
    static List<Vector3[]> inComponentV;
    static Vector3[] vPoints;
    /// <summary>
    /// The pixel pass runs through Loom.RunAsync, while texture creation, PNG encoding and Destroy
    /// are queued back onto the main thread. The callback receives the PNG bytes and is skipped
    /// when null.
    /// </summary>
    public static void ExecuteAsync(int width, int height, Action<byte[]> callback)
    {
        Color[] Pixels;
        Loom.RunAsync(() =>
        {
            Pixels = Execute(width,height);
            Loom.QueueOnMainThread(() =>
            {
                Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
                texture.SetPixels(Pixels);
                if (callback != null)
                    callback(texture.EncodeToPNG());
                GameObject.Destroy(texture);
            });
        });
    }
    /// <summary>
    /// Synchronous variant that returns the PNG bytes instead of passing them to a callback.
    /// </summary>
    public static byte[] GetSnapshoot(int width, int height)
    {
        Texture2D text = new Texture2D(width, height, TextureFormat.ARGB32, false);
        text.SetPixels(Execute(width, height));
        byte[] bytes = text.EncodeToPNG();
        GameObject.Destroy(text);
        return bytes;
    }
    public static void Execute(int width, int height, Action<byte[]> callback)
    {
        Texture2D text = new Texture2D(width, height, TextureFormat.ARGB32, false);
        text.SetPixels(Execute(width, height));
        if (callback != null)
            callback(text.EncodeToPNG());
        GameObject.Destroy(text);
    }
    /// <summary>
    /// 封面图路径
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetLocalThumnitPath(string path)
    {
        // Null or empty input comes back unchanged, and so does any other path.
        if (string.IsNullOrEmpty(path))
            return path;

        //封面图路径
        return path;
    }
    /// <summary>
    /// 判断封面图是否存在
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool IsExistThumbnail(string path)
    {
        // Null or empty paths count as missing without touching the file system.
        if (string.IsNullOrEmpty(path))
            return false;

        //封面图路径
        return File.Exists(path);
    }
    /// <summary>
    /// 偏移坐标
    /// </summary>
    /// <param name="v"></param>
    /// <param name="offset"></param>
    private static void OffsetVector3(Vector3[] v, Vector3 offset, float scale, float centerOffsetX)
    {
        // Changes the passed arrays in place by subtracting, scaling and shifting each point. For
        // example, (3,0,2) with offset (1,0,1), scale 100 and centerOffsetX 50 becomes
        // (250,0,100). The shift is applied only when it is positive.
        for (int i = 0; i < v.Length; i++)
        {
            v[i] -= offset;
            v[i] *= scale;

            if (centerOffsetX > 0)
            {
                v[i].x += centerOffsetX;
            }
        }
    }
    /// <summary>
    /// 生成HouseSnapshoot
    /// width:平面户型缩略图宽
    /// height:平面户型缩略图高
    /// </summary>
    private static Color[] Execute(int width, int height)
    {
        // With no house, every pixel keeps the default colour of all zero components, which is
        // transparent.
        if (HouseHelper.House == null)
        {
            return new Color[width * height];
        }
        roomV = new List<Vector3[]>();
        roomOutV = new List<Vector3[]>();
        foreach (var room in HouseHelper.House.GetCurrentRooms())
        {
            roomV.Add(room.InCurveWallPolygon);
            roomOutV.Add(room.OutCurveWallPolygon);
        }
        componentV = new List<Vector3[]>();
        foreach (var component in HouseHelper.House.GetCurrentComponents())
        {
            // Doors are matched by any type name containing "Door", and windows by the explicit
            // list of window types.
            if (component.Type.ToString().Contains("Door") ||
                component.Type == ComponentEnum.WindowBase ||
                component.Type == ComponentEnum.BayWindow ||
                component.Type == ComponentEnum.SlidingWindow ||
                component.Type == ComponentEnum.RotatingWindow ||
                component.Type == ComponentEnum.WindowShades ||
                component.Type == ComponentEnum.FloorWindow)
            {
                BoundComponent bc = component as BoundComponent;
                if (bc != null)
                {
                    // Only the first four points of bc.bounds are copied, giving each door or
                    // window a quadrilateral.
                    Vector3[] v = new Vector3[4];
                    for (int i = 0; i < v.Length; i++)
                    {
                        v[i] = bc.bounds[i];
                    }
                    componentV.Add(v);
                }

            }
        }
        Vector3 min;
        Vector3 max;
        HouseHelper.CalculateHouseRoomBounds(out min, out max);
        // Pads the room bounds by one unit on each side so walls do not touch the image edge.
        min = min - Vector3.one * 1f;
        max = max + Vector3.one * 1f;
        // Despite their names, these hold the padded width and depth of the house.
        float minX = max.x - min.x;
        float minZ = max.z - min.z;
        // Scale is whole pixels per unit, counted down from 1000 until both extents fit. For a 12
        // by 8 extent in 256 by 256 it stops at 21, because 12*21=252.
        float scale = 1000.0f;
        while (minX * scale > width || minZ * scale > height)
        {
            scale--;
        }
        // The padded min corner becomes pixel (0,0), and y is dropped.
        Vector3 housecenter = new Vector3(min.x, 0, min.z);
        Vector3 centor = HouseHelper.CalculateHouseRoomCenter() - housecenter;
        centor = centor * scale;
        // Horizontal shift that puts the room centre at the image's middle column. For example,
        // width 256 with a scaled centre x of 100 gives 28. Vertical placement is not centred.
        float centerOffsetX = width * 0.5f - centor.x;
        for (int i = 0; i < roomV.Count; i++)
        {
            OffsetVector3(roomV[i], housecenter, scale, centerOffsetX);
        }
        for (int i = 0; i < roomOutV.Count; i++)
        {
            OffsetVector3(roomOutV[i], housecenter, scale, centerOffsetX);
        }

        inComponentV = new List<Vector3[]>();
        for (int i = 0; i < componentV.Count; i++)
        {
            OffsetVector3(componentV[i], housecenter, scale, centerOffsetX);
            Vector2[] v2 = componentV[i].ToVector2();
            PolygonFeature pf = new PolygonFeature(v2);
            // The offset polygon is later painted clear over the filled bounds, so what remains is
            // the band between the two outlines.
            PolygonFeature newPdf = pf.OffsetPolygon(-1f);
            Vector2[] v4 = newPdf.points;
            inComponentV.Add(v4.ToVector3(0f));
        }

        Color[] color = new Color[width * height];
        Color colorComp = Config3D.SnapshotColor;
        // Later passes overwrite earlier ones. Outer wall outlines fill, room interiors clear back
        // to leave only the wall band, and door or window bounds fill with their inset cleared.
        // The cost grows with width times height times the number of polygons.
        for (int heightX = 0; heightX < width; heightX++)
        {
            for (int heightY = 0; heightY < height; heightY++)
            {
                Color coord = Color.clear;

                foreach (var v3 in roomOutV)
                {

                    if (!v3.PointInPolygon(new Vector3(heightX, 0, heightY), false))
                        continue;
                    coord = colorComp;
                    break;
                }

                foreach (var v3 in roomV)
                {
                    if (!v3.PointInPolygon(new Vector3(heightX, 0, heightY), false))
                        continue;
                    coord = Color.clear;
                    break;
                }

                foreach (var v in componentV)
                {
                    if (!v.PointInPolygon(new Vector3(heightX, 0, heightY), false))
                        continue;
                    coord = colorComp;
                    break;
                }

                foreach (var v in inComponentV)
                {
                    if (!v.PointInPolygon(new Vector3(heightX, 0, heightY), false))
                        continue;
                    coord = Color.clear;
                    break;
                }

                // Row-major index with heightY as the row, which matches the order
                // Texture2D.SetPixels expects.
                color[heightX + width * heightY] = coord;
            }
        }
        return color;
    }

    static void SetPixels(int width, int height,Color[] color)
    {
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        texture.SetPixels(color);
    }
}
