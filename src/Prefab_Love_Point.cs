using UnityEngine;

public class Prefab_Love_Point : MonoBehaviour
{
    public EventDelegate.Callback mNextCallBack;
    public static Prefab_Love_Point _instance;
    /// <summary>
    /// Returns the shared instance, looking up the live one when none is stored yet.
    /// </summary>
    public static Prefab_Love_Point instance() {

            if (_instance == null) {
                _instance = (Prefab_Love_Point)FindObjectOfType (typeof(Prefab_Love_Point));
            }

            return _instance;
    }
    private void OnEnable()
    {
    }
    private void OnDisable()
    {
    }
    void Start () 
    {
    }
    
    void Update () {

    }
}
