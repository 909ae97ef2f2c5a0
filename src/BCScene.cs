using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A scene pushed by BCSceneManager. It receives the pusher's data through StartWithData, keeps the
/// popups (layers) open over it, and leaves through BackPressed / EndScene.
/// </summary>
public class BCScene : MonoBehaviour
{
    /// <summary>
    /// Open popups, the last one on top.
    /// </summary>
    private List<BCLayer> mLayers = new List<BCLayer>();

    /// <summary>
    /// Called by BCSceneManager right after the scene is made (before its Start), or when a pop
    /// returns to it with data. datas may be null.
    /// </summary>
    public virtual void StartWithData(Dictionary<string, object> datas)
    {
    }

    /// <summary>
    /// The back key (or a back button) on this scene: leaves it through EndScene.
    /// </summary>
    public virtual void BackPressed()
    {
        EndScene();
    }

    /// <summary>
    /// Returns to the previous scene. BCSceneManager never pops the first scene (MainScene), so on
    /// the title this does nothing; MainScene handles the back key itself (end ad).
    /// </summary>
    public virtual void EndScene()
    {
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP, null, null);
    }

    public void AddLayer(BCLayer layer)
    {
        registerLayer(layer);
        layer.StartLayer();
    }

    public void AddLayer(BCLayer layer, string text)
    {
        registerLayer(layer);
        layer.StartLayer(text);
    }

    void registerLayer(BCLayer layer)
    {
        layer.setScene(this);
        mLayers.Add(layer);
    }

    internal void removeLayer(BCLayer layer)
    {
        mLayers.Remove(layer);
    }

    /// <summary>
    /// The popup on top, or null when none is open.
    /// </summary>
    internal BCLayer topLayer()
    {
        // Drops popups destroyed without EndLayer.
        mLayers.RemoveAll(l => l == null);
        return mLayers.Count > 0 ? mLayers[mLayers.Count - 1] : null;
    }
}
