/*
 * Keeps the level files in the persistent data folder in step with a server list of file names and
 * MD5 hashes. On the first run it copies the bundled version list and level files out of streaming
 * assets, and when every copy has called back it goes on to the server check. The server check
 * compares a published hash of the version list with the local copy and downloads the list if the
 * hashes differ or the local list is absent. It then downloads again each level file whose MD5 is
 * missing or different. The paths live in static fields that InitVars fills, so CheckHotFix must
 * run before the event-driven GetFileList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System;

/// <summary>
/// One entry of the version list: a file name relative to the levels folder and the MD5 string it
/// is compared against, as AbUtils.GetFileHash formats it.
/// </summary>
[Serializable]
public class ABItem
{
    public string file;
    public string md5;
}

/// <summary>
/// Shape of the version list JSON as JsonUtility reads it; only items is used here.
/// </summary>
[Serializable]
public class ABFileListJson
{
    public string version;
    public List<ABItem> items;
}

public class AbHotFix : MonoBehaviour
{
    /// <summary>
    /// Set once GetFileList has started a check, so later calls on this component return at once,
    /// even while the first check is still downloading.
    /// </summary>
    private bool abChecked = false;
    /// <summary>
    /// Base URL; server files sit under a folder named after the application version below it.
    /// </summary>
    private static string versionFileServerUrl = "http://hotfix.example/fruit/";
    private static string versionFilePersistentDataPath = string.Empty;
    private static string versionFileStreamingAssetsPath = string.Empty;
    private static string versionFileServer = string.Empty;
    private static string versionFileHashServer = string.Empty;

    private void Awake()
    {
        EventManager.StartListening(EVENT_TYPE.OnCheckAbHotfix, OnCheckAbHotfix);
    }

    // Use this for initialization
    void Start()
    {

    }

    public void CheckHotFix()
    {
        InitVars();

        // CheckFirstRun returns true when it has started the first copy. Its completion callback
        // then calls GetFileList itself, so the call is not made here.
        if (!CheckFirstRun())
        {
            GetFileList();
        }
    }

    private void InitVars()
    {
        versionFileStreamingAssetsPath = AbUtils.GetStreamingAssetsPath() + '/' + AbUtils.GetVersionFileName();
        versionFilePersistentDataPath = Application.persistentDataPath + '/' + AbUtils.GetVersionFileName();
        versionFileServer = versionFileServerUrl + AbUtils.BuildServerVersionFileName();
        versionFileHashServer = versionFileServerUrl + AbUtils.BuildServerVersionHashFileName();
    }

    private bool CheckFirstRun()
    {
        // GetInt returns 0 for a missing key, so a fresh install takes this branch.
        if (PlayerPrefs.GetInt("abcopyed") != 1)
        {
            Debug.Log("Start first copy! " + Time.realtimeSinceStartup);
            string levelPath = AbUtils.GetStreamingAssetsLevelPath();
            string destPath = Application.persistentDataPath + "/levels/";
            if (!Directory.Exists(destPath))
            {
                Directory.CreateDirectory(destPath);
            }
            StartCoroutine(
                AbUtils.Copy(
                    versionFileStreamingAssetsPath,
                    versionFilePersistentDataPath,
                    () =>
                    {
                        string txtVersion = File.ReadAllText(versionFilePersistentDataPath);
                        ABFileListJson version = JsonUtility.FromJson<ABFileListJson>(txtVersion);
                        // Counts down once for each finished copy. AbUtils.Copy calls back even
                        // when the load fails, so the count still reaches zero. With an empty item
                        // list no copy starts, and the flag is never set here.
                        int count = version.items.Count;

                        for (int i = 0; i < version.items.Count; ++i)
                        {
                            StartCoroutine(AbUtils.Copy(levelPath + version.items[i].file, destPath + version.items[i].file,
                                () =>
                                {
                                    count -= 1;
                                    if (count == 0)
                                    {
                                        Debug.Log(count.ToString() + " Files Copy finished! " + Time.realtimeSinceStartup);
                                        PlayerPrefs.SetInt("abcopyed", 1);
                                        GetFileList();
                                    }
                                }));
                        }
                    }));
            return true;
        }

        return false;
    }

    IEnumerator CheckFileListHash()
    {
        // If the hash file cannot be fetched, the check stops here and no level file is verified.
        using (WWW www = new WWW(versionFileHashServer))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                yield break;
            }

            // The comparison is a plain string check, so the server text must match GetFileHash
            // output exactly, with no trailing newline.
            string text = System.Text.Encoding.Default.GetString(www.bytes);
            string hash = AbUtils.GetFileHash(versionFilePersistentDataPath);
            Debug.Log("file hash:" + hash + " server hash:" + text);
            if (text != hash)
            {
                StartCoroutine(
                    AbUtils.Copy(
                        versionFileServer,
                        versionFilePersistentDataPath,
                        () =>
                        {
                            VerifyFileList();
                        }));
            }
            else
            {
                VerifyFileList();
            }
        }
    }

    private void GetFileList()
    {
        if (abChecked)
        {
            return;
        }

        // Check get version.txt from server
        if (File.Exists(versionFilePersistentDataPath))
        {
            StartCoroutine(CheckFileListHash());
        }
        else
        {
            StartCoroutine(
                AbUtils.Copy(
                    versionFileServer,
                    versionFilePersistentDataPath,
                    () =>
                    {
                        VerifyFileList();
                    }));
        }

        abChecked = true;
    }

    private void OnCheckAbHotfix(object pram)
    {
        GetFileList();
    }

    private void VerifyFileList()
    {
        string txtVersion = File.ReadAllText(versionFilePersistentDataPath);
        ABFileListJson version = JsonUtility.FromJson<ABFileListJson>(txtVersion);
        for (int i = 0; i < version.items.Count; ++i)
        {
            string path = Application.persistentDataPath + "/levels/" + version.items[i].file;
            // Skips any entry whose name resolves outside the levels folder, such as one starting
            // with "../".
            if (!Path.GetFullPath(path).StartsWith(Path.GetFullPath(Application.persistentDataPath + "/levels/"), StringComparison.Ordinal))
            {
                continue;
            }
            string serverhash = version.items[i].md5;
            if (File.Exists(path))
            {
                string localhash = AbUtils.GetFileHash(path);
                if (localhash != serverhash)
                {
                    Debug.Log("File " + version.items[i].file + " md5 " + localhash + " miss match server side " + serverhash);
                    // The download URL mirrors the local layout: base URL, the versioned level
                    // folder, then the entry name. The callback only logs the new hash, and
                    // nothing retries.
                    StartCoroutine(AbUtils.Copy(versionFileServerUrl + AbUtils.BuildServerLevelFileFolder() + version.items[i].file, path,
                        () =>
                        {
                            Debug.Log("Verify again :" + AbUtils.GetFileHash(path) + " server side " + serverhash);
                        }));
                }
            }
            else
            {
                Debug.Log("File not exsits! " + version.items[i].file);
                StartCoroutine(AbUtils.Copy(versionFileServerUrl + AbUtils.BuildServerLevelFileFolder() + version.items[i].file, path,
                    () =>
                    {
                        Debug.Log("Verify again :" + AbUtils.GetFileHash(path) + " server side " + serverhash);
                    }));
            }
        }
    }
}
