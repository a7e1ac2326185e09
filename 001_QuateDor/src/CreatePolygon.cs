/// <summary>
/// Acts as a facade that forwards each build request to CreateTopPolygonByPoly2T or
/// CreateSpecificMesh, passing the visible flag through. CreateTop adds a fixed "1" argument, and
/// CreateRoomGround calls CreateRoomGroundOrCeil twice, with the flag true and then false.
/// </summary>
public class CreatePolygon : Singleton<CreatePolygon>
{
	public void CreateTop(bool visible)
	{
		Singleton<CreateTopPolygonByPoly2T>.Instance.CreateOutlLineV3List(visible, "1");
	}

	public void CreateCompomentSide(bool visible)
	{
		Singleton<CreateSpecificMesh>.Instance.CreateCompomentSide(visible);
	}

	public void CreateWall(bool visible)
	{
		Singleton<CreateTopPolygonByPoly2T>.Instance.CreateWall(visible);
	}

	public void CreateRoomGround(bool visible)
	{
		Singleton<CreateTopPolygonByPoly2T>.Instance.CreateRoomGroundOrCeil(visible, ceilOrground: true);
		Singleton<CreateTopPolygonByPoly2T>.Instance.CreateRoomGroundOrCeil(visible, ceilOrground: false);
	}

	public void CreateTopLightUse(bool visible)
	{
		Singleton<CreateTopPolygonByPoly2T>.Instance.CreateTopLightUse(visible);
	}
}
