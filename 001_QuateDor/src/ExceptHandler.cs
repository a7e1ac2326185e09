/*
 * Installs, on the first Init call only, a handler for unhandled exceptions. The handler writes
 * each exception as one timestamped line tagged with the id, both to the Unity error log and
 * appended to a file.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Logs unhandled exceptions and appends them to persistentDataPath/exception.log.
/// </summary>
public static class ExceptHandler
{
    private static string appId;

    public static void Init(string id)
    {
        // A second Init keeps the first id and adds no second handler.
        if (appId != null)
        {
            return;
        }
        appId = id;
        AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
        {
            string text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + appId + "] " + e.ExceptionObject + "\n";
            Debug.LogError(text);
            try
            {
                // If the file write fails, the console entry is the only record.
                File.AppendAllText(Application.persistentDataPath + "/exception.log", text);
            }
            catch (Exception)
            {
            }
        };
    }
}
