/*
 * Holds object references assigned in the Inspector and drops the whole array in OnDestroy, so the
 * component no longer refers to them.
 */
using UnityEngine;

/// <summary>
/// 使用此脚本将需要的组件拖拽进本挂点，组件在prefab内时，使prefab回收时一并回收，避免内存泄漏
/// </summary>
public class WidgetsCollector : MonoBehaviour
{
    public UnityEngine.Object[] collects;

    void OnDestroy()
    {
        collects = null;
    }
}
