/*
 * Draws a dimension line between child transforms named P1 and P2 using this object's
 * LineRenderer, with a short tick mark across each end. Start needs that LineRenderer and both
 * children to exist. It creates two empty tick endpoints under P1 and under P2, puts a
 * LineRenderer on each of P1 and P2, and places the endpoints around them. Because the endpoints
 * are parented to P1 and P2, they follow those points. Update copies current positions into all
 * three renderers every frame.
 */
using UnityEngine;

public class LineProperty : MonoBehaviour
{
	private Transform p1;

	private Transform p2;

	private GameObject line1p1;

	private GameObject line1p2;

	private GameObject line2p1;

	private GameObject line2p2;

	private LineRenderer liner;

	private LineRenderer liner1;

	private LineRenderer liner2;

	private const float tiplinelen = 0.03f;

	private void Awake()
	{
	}

	/// <summary>
	/// Reuses or adds a LineRenderer on tran with the size material and a 0.025 width. It then
	/// places p1 and p2 symmetrically around tran at distance times 0.03 each. With distance 4,
	/// each end sits 0.12 away, giving a tick 0.24 long.
	/// </summary>
	private LineRenderer AddLineRenderer(Transform tran, string objname, Transform p1, Transform p2, float distance)
	{
		LineRenderer lineRenderer = null;
		if (!tran.gameObject.GetComponent<LineRenderer>())
		{
			lineRenderer = tran.gameObject.AddComponent<LineRenderer>();
		}
		else
		{
			lineRenderer = tran.gameObject.GetComponent<LineRenderer>();
		}
		lineRenderer.material = Singleton<ResourcesHelper>.Instance.CompoentSizeMat();
		lineRenderer.positionCount = 2;
		lineRenderer.startWidth = 0.025f;
		lineRenderer.endWidth = 0.025f;
		switch (objname)
		{
		case "High":
		case "Distance2Floor":
		case "Distance2Top":
		case "StepHeight":
			// For these names, the tick lies along the object's own right axis. For every other
			// name it lies along world up.
			p1.position = tran.position + tran.right.normalized * distance * 0.03f;
			p2.position = tran.position - tran.right.normalized * distance * 0.03f;
			break;
		default:
			p1.position = tran.position + Vector3.up * distance * 0.03f;
			p2.position = tran.position - Vector3.up * distance * 0.03f;
			break;
		}
		return lineRenderer;
	}

	private void UpdateLine()
	{
		// Unity's bool conversion is false for destroyed objects as well as null ones. The ticks
		// are skipped when Start did not create them.
		if ((bool)line1p1 && (bool)line1p2 && (bool)liner1)
		{
			liner1.SetPosition(0, line1p1.transform.position);
			liner1.SetPosition(1, line1p2.transform.position);
		}
		if ((bool)line2p1 && (bool)line2p2 && (bool)liner2)
		{
			liner2.SetPosition(0, line2p1.transform.position);
			liner2.SetPosition(1, line2p2.transform.position);
		}
	}

	private void Start()
	{
		liner = GetComponent<LineRenderer>();
		liner.material = Singleton<ResourcesHelper>.Instance.CompoentSizeMat();
		liner.positionCount = 2;
		liner.startWidth = 0.025f;
		liner.endWidth = 0.025f;
		p1 = base.transform.Find("P1");
		p2 = base.transform.Find("P2");
		// When P1 already has two or more children, no tick is built for it. liner1 then stays
		// null and UpdateLine skips it.
		if (p1.childCount < 2)
		{
			line1p1 = new GameObject("line1p1");
			line1p1.transform.SetParent(p1, worldPositionStays: true);
			line1p2 = new GameObject("line1p2");
			line1p2.transform.SetParent(p1, worldPositionStays: true);
			liner1 = AddLineRenderer(p1, base.transform.name, line1p1.transform, line1p2.transform, 4f);
			liner1.SetPosition(0, line1p1.transform.position);
			liner1.SetPosition(1, line1p2.transform.position);
		}
		if (p2.childCount < 2)
		{
			line2p1 = new GameObject("line2p1");
			line2p1.transform.SetParent(p2, worldPositionStays: true);
			line2p2 = new GameObject("line2p2");
			line2p2.transform.SetParent(p2, worldPositionStays: true);
			liner2 = AddLineRenderer(p2, base.transform.name, line2p1.transform, line2p2.transform, 4f);
			liner2.SetPosition(0, line2p1.transform.position);
			liner2.SetPosition(1, line2p2.transform.position);
		}
	}

	/// <summary>
	/// Builds a rotation from Euler angles, taking some components from this object and the rest
	/// from p, with the choice depending on this object's name.
	/// </summary>
	private Quaternion GetDirection(Transform p)
	{
		Vector3 right = Vector3.up;
		Quaternion result = default(Quaternion);
		switch (base.transform.name)
		{
		case "High":
			Debug.Log(base.transform.right);
			right = base.transform.right;
			result.eulerAngles = new Vector3(base.transform.rotation.eulerAngles.y, p.rotation.eulerAngles.y, p.rotation.eulerAngles.z);
			break;
		case "Distance2Floor":
			right = base.transform.right;
			result.eulerAngles = new Vector3(p.rotation.eulerAngles.x, p.rotation.eulerAngles.y, base.transform.rotation.eulerAngles.z);
			break;
		default:
			result.eulerAngles = new Vector3(p.rotation.eulerAngles.x, base.transform.rotation.eulerAngles.y, p.rotation.eulerAngles.z);
			break;
		}
		return result;
	}

	private void Update()
	{
		// Keeps the main line on P1 and P2 even as they move.
		liner.SetPosition(0, p1.position);
		liner.SetPosition(1, p2.position);
		UpdateLine();
	}
}
