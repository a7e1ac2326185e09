/// <summary>
/// A serializable set of service, storage-bucket, credential and share settings that each build
/// configuration fills in.
/// </summary>
[System.Serializable]
public class ConfigBase
{
    public string webURL;      //接口Url
    public string ossURl;      //oss存储Url
    public string ossBucketName;
    public string accessKeyId;
    public string accessKeySecret;
    public string shareUrl;
    public string serverType;
}
