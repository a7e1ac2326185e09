/*
 * A coroutine reads the component template binary from streaming assets through WWW and
 * deserializes it into the given Config. It skips the deserializing when Config.Sample already
 * holds entries.
 */
using table;
using System.Collections;
using System.IO;
using tabtoy;
using UnityEngine;
using QuateDor.ZHouse.Data.HouseJson;
using QuateDor.ZHouse.HouseLine;

public class TemplateLoader : MonoBehaviour
{
    public TemplateLoader()
    {
    }
    /// <summary>
    /// 安卓专属读配置代码
    /// </summary>
    public IEnumerator AndoridGetComponentTemplateBin(Config config)
    {
        string filepath = Application.streamingAssetsPath + "/ComponentTemplate.house";//streamingAssets文件夹内路径，部署时在安卓环境streamingAssets路径读
        WWW www = new WWW(filepath);
        yield return www;
        //AppStart和Init都会加载模板，只读入一次
        if (config.Sample.Count > 0)
        {
            yield break;
        }
        MemoryStream stream = new MemoryStream(www.bytes);
        stream.Position = 0;
        DataReader reader = new DataReader(stream);
        // When the header check fails, it only logs, and config is left unchanged.
        if (!reader.ReadHeader())
        {
            Debug.Log("combine file crack!");
        }
        else
        {
            Config.Deserialize(config, reader);
        }
    }
}
