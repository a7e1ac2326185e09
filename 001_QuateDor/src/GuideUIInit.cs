/*
 * The list of the novice-tutorial page: Init lays out a row per tutorial of the server's list, in
 * display order, with its name, file size and thumbnail; a row's click opens the tutorial's video.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GuideUIInit : MonoBehaviour
{
    public void Init(List<GuideInfoClass> list)
    {
        Transform content = transform.Find("Viewport/Content");
        GameObject template = content.Find("Item").gameObject;
        template.SetActive(false);
        foreach (GuideInfoClass guide in list.OrderBy(g => g.displayOrder))
        {
            GameObject row = Instantiate(template, content);
            row.name = guide.id;
            row.transform.Find("Name").GetComponent<Text>().text = guide.name;
            row.transform.Find("Size").GetComponent<Text>().text = guide.fileSize;
            row.GetComponent<Button>().onClick.AddListener(() => Application.OpenURL(guide.path));
            row.SetActive(true);
            if (!string.IsNullOrEmpty(guide.thumbnail))
            {
                StartCoroutine(LoadThumbnail(guide.thumbnail, row.transform.Find("Thumbnail").GetComponent<RawImage>()));
            }
        }
    }

    private IEnumerator LoadThumbnail(string url, RawImage image)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && image != null)
        {
            image.texture = www.texture;
        }
    }
}
