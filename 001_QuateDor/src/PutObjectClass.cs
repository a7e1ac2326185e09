/*
 * Writes byte arrays to local files and returns the file path, or null if writing throws. The
 * three-argument PutLocalObject first asks FileCache.HavModuleData for an existing copy and writes
 * only when that returns null. PutObject sends a stream's bytes to the storage bucket (URLManager.ossURl,
 * ossBucketName) and returns the object's address, StreamToBytes reads an object back; both give null
 * when the storage does not answer.
 */
using UnityEngine;

public class PutObjectClass
{
    public static string PutObject(System.IO.Stream fileStream, string FilePath)
    {
        string url = URLManager.ossURl.TrimEnd('/') + "/" + URLManager.ossBucketName + "/" + FilePath;
        System.IO.MemoryStream body = new System.IO.MemoryStream();
        fileStream.CopyTo(body);
        return Wait(new WWW(url, body.ToArray(), new System.Collections.Generic.Dictionary<string, string>())).error == null ? url : null;
    }

    public static byte[] StreamToBytes(string bucketName, string objKey)
    {
        WWW www = Wait(new WWW(URLManager.ossURl.TrimEnd('/') + "/" + bucketName + "/" + objKey));
        return www.error == null ? www.bytes : null;
    }

    static WWW Wait(WWW www)
    {
        while (!www.isDone)
        {
            System.Threading.Thread.Sleep(1);
        }
        return www;
    }

    /// <summary>
    /// 判断是否存储过该动态资源在本地，如果有返回本地，如果没有存储本地后返回本地地址
    /// </summary>
    /// <param name="m_imageBytes"></param>
    /// <param name="FilePath"></param>
    /// <param name="m_dataNameAndType"></param>
    /// <returns></returns>
    public static string PutLocalObject(byte[] m_imageBytes,string FilePath, string  m_dataNameAndType)
    {
       //如果存储过该动态资源直接返回本地路径
       if(FileCache.HavModuleData(FilePath,m_dataNameAndType) == null)
       {
            // Example: FilePath "cache" and name "a.png" write and return "cache/a.png". The
            // folder is created first because File.WriteAllBytes does not create missing
            // directories.
            try
            {
                CreateDirectory(FilePath + "/" + m_dataNameAndType);
                System.IO.File.WriteAllBytes(FilePath + "/" + m_dataNameAndType, m_imageBytes);
                return FilePath + "/" + m_dataNameAndType;
            }
            catch
            {
                return null;
            }
       }
       else
            return FileCache.HavModuleData(FilePath, m_dataNameAndType);
    }


    /// <summary>
    /// 将数据存储到指定的本地路径，返回该路径[该方法不涉及file默认名]
    /// </summary>
    /// <param name="m_imageBytes"></param>
    /// <param name="FilePath"></param>
    /// <returns></returns>
    public static string PutLocalObject(byte[] m_imageBytes, string FilePath)
    {
        try
        {
            CreateDirectory(FilePath);
            // An existing file at this path is overwritten.
            System.IO.File.WriteAllBytes(FilePath, m_imageBytes);
            return FilePath;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// 确保文件所在的文件夹存在
    /// </summary>
    /// <param name="filePath"></param>
    static void CreateDirectory(string filePath)
    {
        // filePath is the full file path, so the folder created here is its parent;
        // Directory.CreateDirectory also creates any missing ancestors.
        string dirPath = System.IO.Path.GetDirectoryName(filePath);
        if (!System.IO.Directory.Exists(dirPath))
        {
            System.IO.Directory.CreateDirectory(dirPath);
        }
    }
}
