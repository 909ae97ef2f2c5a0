using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads an episode's asset bundles (photo, background, share_sns, illust: Strings.FILELIST) and
/// keeps them in a pool; getObject takes the art out of the loaded bundles by name.
/// </summary>
public class AssetBundleManager : Singleton<AssetBundleManager>
{
    public delegate void OnDownLoadProgress(float progress, int index, int totalSize);
    public delegate void OnDownLoadNotification();

    /// <summary>
    /// (fraction 0..1, files done, file count), before each file and after it.
    /// </summary>
    public OnDownLoadProgress downloadProgress;
    public OnDownLoadNotification downloadComplete;
    public OnDownLoadNotification downloadFailed;

    /// <summary>
    /// Loaded bundles: the url's last segment (e.g. "background_0") -> the downloaded bytes.
    /// </summary>
    private Dictionary<string, byte[]> mPool = new Dictionary<string, byte[]>();

    /// <summary>
    /// True while assetBundleRequestArray runs (Base uses it to drop the loader of an episode that
    /// was already downloaded).
    /// </summary>
    public bool isDownloading { get; private set; }

    /// <summary>
    /// Downloads the urls one after another. The first failed file stops the run and calls
    /// downloadFailed; when all are in the pool downloadComplete is called. version is the bundle
    /// version (Integers.ASSETBUNDLE_VERSION) for the engine's bundle cache; plain WWW requests have
    /// no cache, so it is not used.
    /// </summary>
    public IEnumerator assetBundleRequestArray(string[] urls, int version)
    {
        isDownloading = true;
        int totalSize = urls.Length;

        for (int i = 0; i < totalSize; i++)
        {
            if (downloadProgress != null)
                downloadProgress((float)i / totalSize, i, totalSize);

            WWW www = new WWW(urls[i]);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("assetBundle download error : " + urls[i] + " : " + www.error);
                isDownloading = false;
                if (downloadFailed != null)
                    downloadFailed();
                yield break;
            }

            mPool[bundleName(urls[i])] = www.bytes;
            Debug.Log("assetBundle loaded : " + bundleName(urls[i]) + " (" + (i + 1) + " / " + totalSize + ")");

            if (downloadProgress != null)
                downloadProgress((float)(i + 1) / totalSize, i + 1, totalSize);
        }

        isDownloading = false;
        if (downloadComplete != null)
            downloadComplete();
    }

    static string bundleName(string url)
    {
        return url.Substring(url.LastIndexOf('/') + 1);
    }

    public void unloadPool()
    {
        mPool.Clear();
    }

    /// <summary>
    /// The asset of that name from the loaded bundles, or null when no bundle is loaded. The bundles
    /// are placeholder bytes here, so the asset is the blank placeholder of that type and name that
    /// Resources gives for art.
    /// </summary>
    public UnityEngine.Object getObject(string name, Type type)
    {
        if (mPool.Count == 0)
        {
            Debug.LogError("getObject : no asset bundle loaded : " + name);
            return null;
        }

        UnityEngine.Object asset = Resources.Load("AssetBundle/" + name, type);
        if (asset == null)
        {
            Debug.LogError("getObject : not found : " + name);
            return null;
        }

        asset.name = name;
        return asset;
    }
}
