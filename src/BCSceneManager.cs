using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Keeps the stack of scenes (MainScene at the bottom, the scene on screen on top) under the Base
/// object, moves between them, and routes the back key to the top popup or the current scene.
/// A pushed scene hides the one below (SetActive(false)); popping shows it again, so its OnEnable
/// runs again on return (MainScene re-reads the date and the coupon button, EpisodeScene and the
/// album scenes show the top bar).
/// </summary>
public class BCSceneManager : MonoSingleton<BCSceneManager>
{
    public enum ACTION
    {
        ACTION_PUSH,        // load a scene over the current one, which is hidden
        ACTION_PUSHFORADD,  // load a scene over the current one, which stays live
        ACTION_POP,         // back to the previous scene
        ACTION_POPFORNAME,  // back down to the named scene
        ACTION_INSERT       // back down to "from", then push "to" (back from "to" lands on "from")
    }

    /// <summary>
    /// One entry of the stack, as CurrentScene() returns it.
    /// </summary>
    public class SceneInfo
    {
        public string name;
        public GameObject scene;

        public SceneInfo(string name, GameObject scene)
        {
            this.name = name;
            this.scene = scene;
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// Close methods the popups give their close buttons, in the order they are tried.
    /// </summary>
    static readonly string[] CLOSE_METHODS = { "onClickClose", "onClose", "onCancel" };

    /// <summary>
    /// Time.time of the frame whose back key press has been used (see backKeyUsed).
    /// </summary>
    private static float sBackKeyUsedTime = -1f;

    private List<SceneInfo> mStack = new List<SceneInfo>();

    /// <summary>
    /// Back key. An open popup on the current scene gets it when its backKeyEnable allows it and is
    /// closed through its own close method; with no popup, the scene's BackPressed runs.
    /// Scripts that read the back key themselves are not acted on twice:
    /// - Popup_Gem, Popup_Buy_Look_Confirm and Popup_Illust_MiniCut switch backKeyEnable off, so the
    ///   manager leaves them alone; if Popup_Gem has already closed itself on this press (its Update
    ///   ran first), its EndLayer marks the press as used and the manager does nothing.
    /// - MainScene asks for the end ad in its own Update; its BackPressed reaches EndScene, and the
    ///   first scene is never popped, so the manager adds nothing there. (With an ordinary popup open
    ///   on the title, MainScene still asks for the end ad while the manager closes the popup: that is
    ///   MainScene's own rule, which only spares the gem shop.)
    /// </summary>
    void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
            return;

        if (sBackKeyUsedTime == Time.time)
            return;

        BCScene scene = CurrentScene().scene.GetComponent<BCScene>();
        if (scene == null)
            return;

        BCLayer layer = scene.topLayer();
        if (layer != null)
        {
            if (layer.backKeyEnable)
            {
                backKeyUsed();
                closeLayer(layer);
            }
            return;
        }

        scene.BackPressed();
    }

    /// <summary>
    /// Marks this frame's back key press as used, so the manager does not act on it again.
    /// </summary>
    internal static void backKeyUsed()
    {
        sBackKeyUsedTime = Time.time;
    }

    /// <summary>
    /// Closes a popup the way its close button does (so e.g. Popup_Reward still refreshes the gem
    /// labels and plays its scale-out); all of these end in EndLayer. A popup with none of them is
    /// ended directly.
    /// </summary>
    void closeLayer(BCLayer layer)
    {
        foreach (string methodName in CLOSE_METHODS)
        {
            MethodInfo method = layer.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(layer, null);
                return;
            }
        }

        layer.EndLayer();
    }

    /// <summary>
    /// The scene on top. Before the first push (the intro) it is the Base object itself.
    /// </summary>
    public SceneInfo CurrentScene()
    {
        if (mStack.Count == 0)
            return new SceneInfo(gameObject.name, gameObject);

        return mStack[mStack.Count - 1];
    }

    /// <summary>
    /// PUSH, PUSHFORADD, POP and POPFORNAME. For POP, a scene name with data gives the data to the
    /// scene returned to (when it is that scene).
    /// </summary>
    public void Action(ACTION action, string sceneName, Dictionary<string, object> datas)
    {
        Debug.Log("BCSceneManager " + action + (sceneName != null ? " " + sceneName : ""));

        switch (action)
        {
            case ACTION.ACTION_PUSH:
                push(sceneName, datas, false);
                break;
            case ACTION.ACTION_PUSHFORADD:
                push(sceneName, datas, true);
                break;
            case ACTION.ACTION_POP:
                pop(sceneName, datas);
                break;
            case ACTION.ACTION_POPFORNAME:
                popForName(sceneName, datas);
                break;
            default:
                Debug.LogError("BCSceneManager : " + action + " needs a from and a to scene");
                break;
        }
    }

    /// <summary>
    /// PUSH and INSERT from a named scene: the scenes above fromSceneName are removed first, then
    /// toSceneName is pushed over it.
    /// </summary>
    public void Action(ACTION action, string fromSceneName, string toSceneName, Dictionary<string, object> datas)
    {
        Debug.Log("BCSceneManager " + action + " " + fromSceneName + " -> " + toSceneName);

        if (action != ACTION.ACTION_PUSH && action != ACTION.ACTION_INSERT)
        {
            Debug.LogError("BCSceneManager : " + action + " takes one scene name");
            return;
        }

        if (!popDownTo(fromSceneName))
            Debug.LogError("BCSceneManager : " + fromSceneName + " is not open, " + toSceneName + " is pushed on top");

        push(toSceneName, datas, false);
    }

    void push(string sceneName, Dictionary<string, object> datas, bool keepPrevious)
    {
        GameObject prefab = Resources.Load<GameObject>(sceneName);
        if (prefab == null)
        {
            Debug.LogError("BCSceneManager : no scene " + sceneName);
            return;
        }

        if (mStack.Count > 0 && !keepPrevious)
            mStack[mStack.Count - 1].scene.SetActive(false);

        GameObject scene = UnityEngine.Object.Instantiate(prefab);
        scene.name = sceneName;
        scene.transform.parent = transform;
        scene.transform.localScale = Vector3.one;
        scene.transform.localPosition = Vector3.zero;

        mStack.Add(new SceneInfo(sceneName, scene));

        // Before the scene's Start, which runs on the next frame.
        BCScene bcScene = scene.GetComponent<BCScene>();
        if (bcScene != null)
            bcScene.StartWithData(datas);
    }

    void pop(string sceneName, Dictionary<string, object> datas)
    {
        // The first scene (MainScene) stays; its own Update handles the back key there.
        if (mStack.Count <= 1)
        {
            Debug.Log("BCSceneManager : " + CurrentScene().name + " is the first scene, not popped");
            return;
        }

        removeTop();

        SceneInfo current = CurrentScene();
        current.scene.SetActive(true);

        if (sceneName != null && datas != null)
        {
            if (current.name.Equals(sceneName))
                giveData(current, datas);
            else
                Debug.Log("BCSceneManager : back in " + current.name + ", not " + sceneName + ": data not given");
        }
    }

    void popForName(string sceneName, Dictionary<string, object> datas)
    {
        if (!popDownTo(sceneName))
        {
            Debug.LogError("BCSceneManager : " + sceneName + " is not open");
            return;
        }

        SceneInfo current = CurrentScene();
        current.scene.SetActive(true);

        if (datas != null)
            giveData(current, datas);
    }

    /// <summary>
    /// Removes the scenes above the highest one named sceneName; false (nothing removed) when no
    /// open scene has that name. The scene reached is not shown again here.
    /// </summary>
    bool popDownTo(string sceneName)
    {
        int index = mStack.FindLastIndex(s => s.name.Equals(sceneName));
        if (index < 0)
            return false;

        while (mStack.Count - 1 > index)
            removeTop();

        return true;
    }

    void removeTop()
    {
        SceneInfo top = mStack[mStack.Count - 1];
        mStack.RemoveAt(mStack.Count - 1);

        // Disabled now (its OnDisable runs before the scene below comes back), destroyed at the
        // end of the frame with its popups.
        top.scene.SetActive(false);
        UnityEngine.Object.Destroy(top.scene);
    }

    static void giveData(SceneInfo info, Dictionary<string, object> datas)
    {
        BCScene bcScene = info.scene.GetComponent<BCScene>();
        if (bcScene != null)
            bcScene.StartWithData(datas);
    }
}
