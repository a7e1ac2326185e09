/*
 * Test build settings with the same fields as ReleaseConfig: QA service and share addresses, a
 * different storage region and bucket, and serverType "test".
 */
using UnityEngine;

public class DebugConfig : ConfigBase
{
    public DebugConfig()
    {
        webURL = "https://qa.company.example/app-zhouse-service";
        ossURl = "http://oss-cn-shanghai.aliyuncs.com";
        ossBucketName = "company-qatest";
        accessKeyId = "YOUR_ACCESS_KEY_ID";
        accessKeySecret = "YOUR_ACCESS_KEY_SECRET";
        shareUrl = "https://qa.company.example/zhouse-client/";
        serverType="test";

    }
}
