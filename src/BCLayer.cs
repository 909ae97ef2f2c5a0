using UnityEngine;

/// <summary>
/// A popup shown over a scene. BCScene.AddLayer registers it on the scene and starts it; EndLayer
/// takes it off again. Every popup's EndLayer override calls base.EndLayer() and then destroys its
/// own object.
/// </summary>
public class BCLayer : MonoBehaviour
{
    /// <summary>
    /// Whether BCSceneManager may close this popup with the back key. On by default: the popups that
    /// must not be closed that way (or read the back key themselves) switch it off in their setting
    /// method or StartLayer, and Popup_Review switches it on again when it is ready.
    /// </summary>
    public bool backKeyEnable = true;

    /// <summary>
    /// The scene this layer was added to (set by BCScene.AddLayer).
    /// </summary>
    private BCScene mScene;

    public virtual void StartLayer()
    {
    }

    /// <summary>
    /// For popups that take a text; the default ignores it.
    /// </summary>
    public virtual void StartLayer(string text)
    {
        StartLayer();
    }

    public virtual void EndLayer()
    {
        // A popup that closes itself on the back key (Popup_Gem) has used that key press.
        if (Input.GetKeyDown(KeyCode.Escape))
            BCSceneManager.backKeyUsed();

        // The scene may already be gone (a popup closing after its scene was popped).
        if (mScene != null)
            mScene.removeLayer(this);

        mScene = null;
    }

    internal void setScene(BCScene scene)
    {
        mScene = scene;
    }
}
