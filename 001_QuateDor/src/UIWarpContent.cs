// Stand-in for UIWarpContent: lays out one UIWarpContentItem per data index under Viewport/Content, cloned from goItemPrefab.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds one item per data index with no recycling. Each Init destroys the previous items and
/// clones the prefab once per index.
/// </summary>
public class UIWarpContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int dataIndex);

    public OnInitializeItem onInitializeItem;
    public GameObject goItemPrefab;
    public int maxPerLine = 1;
    public float cellWidth = 100f;
    public float cellHeight = 100f;

    private readonly List<GameObject> items = new List<GameObject>();

    public Transform content
    {
        // Looked up on every access; null when the object has no Viewport/Content path.
        get { return transform.Find("Viewport/Content"); }
    }

    public void Init(int dataCount)
    {
        DelList();
        for (int i = 0; i < dataCount; i++)
        {
            GameObject go = Instantiate(goItemPrefab, content, false);
            go.SetActive(true);
            UIWarpContentItem item = go.GetComponent<UIWarpContentItem>();
            if (item == null)
            {
                // A UIWarpContentItem is added when the prefab lacks one. Each item gets a
                // back-reference to this component and its own index.
                item = go.AddComponent<UIWarpContentItem>();
            }
            item.WarpContent = this;
            item.Index = i;
            items.Add(go);
        }
    }

    public void DelList()
    {
        foreach (GameObject go in items)
        {
            // Unity destroys these at the end of the frame, so old items can still exist while
            // Init adds the new ones.
            Destroy(go);
        }
        items.Clear();
    }

    public Vector3 getLocalPositionByIndex(int index)
    {
        // Example: with maxPerLine 3 and 100×100 cells, index 4 falls in column 1, row 1, giving
        // (100, -100, 0). A maxPerLine of 0 throws on the integer division.
        return new Vector3(cellWidth * (index % maxPerLine), -cellHeight * (index / maxPerLine), 0f);
    }
}
