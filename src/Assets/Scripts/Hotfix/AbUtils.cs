using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System;

public class AbUtils
{
    private static string PC_STREAMING_ASSETS_PATH = Application.streamingAssetsPath;
    private static string ANDROID_STREAMING_ASSETS_PATH = Application.streamingAssetsPath;
    private static string IOS_STREAMING_ASSETS_PATH = Application.dataPath + "/Raw";

    public static IEnumerator Copy(string sourceFilePath, string destinationFilePath, Action action)
    {
        using (WWW CopyVersionWWW = new WWW(sourceFilePath))
        {
            yield return CopyVersionWWW;
            if (string.IsNullOrEmpty(CopyVersionWWW.error))
            {
                if (File.Exists(destinationFilePath))
                {
                    File.Delete(destinationFilePath);
                }

                FileStream fs = File.Create(destinationFilePath);
                fs.Write(CopyVersionWWW.bytes, 0, CopyVersionWWW.bytes.Length);
                fs.Flush();
                fs.Close();
            }
            action();
        }
    }

    public static IEnumerator LoadWebFileToString(string filePath, Action<string> action)
    {
        using (WWW www = new WWW(filePath))
        {
            yield return www;
            action(www.text);
        }
    }

    public static string GetStreamingAssetsPath()
    {
#if UNITY_EDITOR
        return "";
#elif UNITY_ANDROID
        return ANDROID_STREAMING_ASSETS_PATH;
#elif UNITY_IPHONE
        return IOS_STREAMING_ASSETS_PATH;
#endif
        return PC_STREAMING_ASSETS_PATH;
    }

    public static string GetStreamingAssetsLevelPath()
    {
#if UNITY_EDITOR
        return "";
#elif UNITY_ANDROID
        return ANDROID_STREAMING_ASSETS_PATH+"/android/levels/";
#elif UNITY_IPHONE
        return IOS_STREAMING_ASSETS_PATH+"/ios/levels/";
#endif
        return "";
    }

    public static string GetVersionFileName()
    {
#if UNITY_EDITOR
        return "";
#elif UNITY_ANDROID
        return "android_version.txt";
#elif UNITY_IPHONE
        return "ios_version.txt";
#endif
        return "";
    }

    public static string BuildServerVersionFileName()
    {
#if UNITY_EDITOR
        return "";
#elif UNITY_ANDROID
        return Application.version + "/" + GetVersionFileName();
#elif UNITY_IPHONE
        return Application.version + "/" + GetVersionFileName();
#endif
        return "";
    }

    public static string BuildServerVersionHashFileName()
    {
#if UNITY_EDITOR
        return "";
#elif UNITY_ANDROID
        return Application.version + "/hash_" + GetVersionFileName();
#elif UNITY_IPHONE
        return Application.version + "/hash_" + GetVersionFileName();
#endif
        return "";
    }

    public static string BuildServerLevelFileFolder()
    {
#if UNITY_EDITOR
        return "";
#elif UNITY_ANDROID
        return Application.version + "/android/levels/";
#elif UNITY_IPHONE
        return Application.version + "/ios/levels/";
#endif
        return "";
    }

    public static string GetFileHash(string filePath)
    {
        try
        {
            FileStream get_file = new FileStream(filePath, FileMode.Open);
            int file_size=(int)get_file.Length;
            byte[] get_byte=new byte[file_size];
            get_file.Read(get_byte, 0 , file_size);
            get_file.Close();
            MD5 md5 =  new MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(get_byte);
            string fileMD5 = string.Empty;
            foreach (byte b in result)
            {
                fileMD5 += Convert.ToString(b, 16);
            }
            return fileMD5;
        }
        catch (FileNotFoundException ex)
        {
            Debug.Log(ex.Message);
            return string.Empty;
        }
    }
}
