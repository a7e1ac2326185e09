/*
 * An empty class with only a parameterless constructor and no state.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;


public class OutInWallView
{
    public OutInWallView()
    {

    }

}
