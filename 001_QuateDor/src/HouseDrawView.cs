/*
 * Singleton that creates the new-wall and room views in Init and forwards each Update to both, new
 * walls first, then rooms.
 */
using DG.Tweening;
using System.Collections.Generic;
using QuateDor.ZHouse.Models;
using IxdaDor;

using UnityEngine;

public class HouseDrawView : Singleton<HouseDrawView>
{
    public NewWallView NewWallView;
    public BuildRoomView BuildRoomView;

    List<IUpdate> _list = new List<IUpdate>();
    protected override void Init()
    {
        NewWallView = new NewWallView();
        _list.Add(NewWallView);

        BuildRoomView = new BuildRoomView();
        _list.Add(BuildRoomView);
    }

    public void Update()
    {
        foreach (var item in _list)
        {
            item.Update();
        }
    }
}
