/*
 * Keeps a static registry of pooled world-space Text labels keyed by string id. Create takes a new
 * label from TemplateUI and returns any label already under that id to the EasyObjectPool. Update
 * places and rotates a label, Show toggles it, Destroy returns it to the pool, and ModifyId rekeys
 * it. Clear destroys every label not created with isconst.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LabelHelper
{
    static Dictionary<string, Text> labels;
    static List<string> constLabels;
    static LabelHelper()
    {
        labels = new Dictionary<string, Text>();
        constLabels = new List<string>();
    }

    public static Text Create(string id, string label, bool isconst = false)
    {
        Text roomTextPrefab = Singleton<TemplateUI>.Instance.NewRoomLabel();
        roomTextPrefab.transform.localRotation = Quaternion.identity;
        roomTextPrefab.gameObject.name = id;
        roomTextPrefab.text = label;
        if (labels.ContainsKey(id))
        {
            if (labels[id] && labels[id].gameObject)
            {
                MarchingBytes.EasyObjectPool.instance.ReturnObjectToPool(labels[id].gameObject);
            }
            labels[id] = roomTextPrefab;
        }
        else
        {
            labels.Add(id, roomTextPrefab);
        }

        if (isconst)
        {
            // Destroy does not remove ids from this list. An id stays protected from Clear even
            // after its label is replaced by a non-const one.
            constLabels.Add(id);
        }

        return roomTextPrefab;
    }

    public static Vector3[] GetLabelBounds(Text label)
    {
        var pos = label.transform.position;
        pos.y = 0;
        // Rect size times 0.01 converts it to world units. A one-unit margin is then added on each
        // axis. A 200x50 rect gives half extents of 1.5 and 0.75.
        Vector2 size = label.rectTransform.rect.size * 0.01f;

        // Corners go in the order right-up, right-down, left-down, left-up, all with y at 0.
        return new Vector3[]
        {
            pos + (size.x + 1) * 0.5f * label.transform.right+
                 (size.y + 1) * 0.5f * label.transform.up,

            pos + (size.x + 1) * 0.5f * label.transform.right-
                 (size.y + 1) * 0.5f * label.transform.up,

            pos - (size.x + 1) * 0.5f * label.transform.right-
                 (size.y + 1) * 0.5f * label.transform.up,

            pos - (size.x + 1) * 0.5f * label.transform.right+
                 (size.y + 1) * 0.5f * label.transform.up
        };
    }

    public static void Update(string id, Vector3 worldPos, float angle = 0)
    {
        if (labels.ContainsKey(id))
        {
            labels[id].enabled = true;
            // Labels are held at height 0.1, and an angle of 180 is turned into 0 so the text is
            // never upside down.
            worldPos.y = 0.1f;
            labels[id].transform.position = worldPos;
            if (angle == 180)
            {
                angle = 0;
            }
            labels[id].transform.localRotation = Quaternion.Euler(0, 0, angle);
        }
    }

    public static void Show(string id, bool show)
    {
        if (labels.ContainsKey(id) && labels[id])
        {
            labels[id].enabled = show;
        }
    }

    public static void Destroy(string id)
    {
        if (labels.ContainsKey(id))
        {
            if (labels[id] && labels[id].gameObject)
            {
                MarchingBytes.EasyObjectPool.instance.ReturnObjectToPool(labels[id].gameObject);
            }
            labels.Remove(id);
        }
    }

    public static void ModifyId(string oldId, string newId)
    {
        // Renaming to the same id is a no-op. If newId is already registered, Add throws before
        // oldId is removed.
        if (oldId == newId)
        {
            return;
        }

        if (labels.ContainsKey(oldId))
        {
            var label = labels[oldId];
            label.name = newId;
            labels.Add(newId, label);
            labels.Remove(oldId);
        }
    }

    public static void Clear()
    {
        // Keys are collected first because Destroy removes entries from the dictionary being
        // enumerated.
        List<string> keys = new List<string>();
        foreach (var item in labels)
        {
            if (!constLabels.Contains(item.Key))
            {
                keys.Add(item.Key);
            }
        }

        for (int i = 0; i < keys.Count; i++)
        {
            Destroy(keys[i]);
        }
    }
}
