/*
 * Release build settings: production service and share addresses, a storage endpoint and bucket of
 * its own, and serverType "formal".
 */
using UnityEngine;

public class ReleaseConfig : ConfigBase
{
    public ReleaseConfig()
    {
        webURL = "https://zhouse-api.company.example";
        ossURl = "http://oss-cn-hangzhou.aliyuncs.com";
        ossBucketName = "company-3d";
        accessKeyId = "YOUR_ACCESS_KEY_ID";
        accessKeySecret = "YOUR_ACCESS_KEY_SECRET";
        shareUrl = "https://syronor.company.example/";
        serverType = "formal";
    }
}
