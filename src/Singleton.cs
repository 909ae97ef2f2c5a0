using UnityEngine;

/// <summary>
/// Manager singleton (AssetBundleManager, jCouponQuizManager): the same lookup as MonoSingleton.
/// </summary>
public class Singleton<T> : MonoSingleton<T> where T : MonoBehaviour
{
}
