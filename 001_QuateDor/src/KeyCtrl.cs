/*
 * Acts as an on-screen keypad. Each child with a Button appends its own GameObject name to a
 * buffer, and the buffer is copied into CopyFigure.Instance.DisInput. The sibling "Delete" button
 * removes the last character. The MAKESUREFIGURESCALE event clears the buffer without refreshing
 * the text, so the display changes only on the next key.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class KeyCtrl : MonoBehaviour
{
	
    string _keyInputContent=string.Empty;
    List<Transform> _numList =new List<Transform>();

    public List<Transform> NumList
    {
        get
        {
            return _numList;
        }
        set
        {
            _numList = value;

        }
    }
    public void Start()
    {
        EventDispatcher.AddListener("MAKESUREFIGURESCALE", () =>
        {
            _keyInputContent = string.Empty;
        });

        //获取子物体
        foreach (Transform trans in transform)
        {
            NumList.Add(trans);
        }
        for (int i = NumList.Count - 1; i >= 0; i--)
        {
            // The name is captured per iteration, so each closure appends its own button's name,
            // e.g. a child named "7" adds "7".
            string iName = NumList[i].name;
            if (NumList[i].GetComponent<Button>() != null)
            {
                NumList[i].GetComponent<Button>().onClick.AddListener(() =>
                   {
                       _keyInputContent += iName;
                       UpdateContent();
                   });
            }
        }

        transform.parent.Find("Delete").GetComponent<Button>().onClick.AddListener(DeleteBut);
    }


    void DeleteBut()
    {
        // An empty buffer makes delete a no-op rather than calling Remove with index -1.
        if(_keyInputContent.Length<1)
        {
            return;
        }
        _keyInputContent = _keyInputContent.Remove(_keyInputContent.Length-1,1);
        UpdateContent();
    }


    void UpdateContent()
    {
        CopyFigure.Instance.DisInput.text = _keyInputContent;
    }

}
