/*
 * Forwards named custom events, with no parameters, to Unity Analytics; Awake sets m_instance.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class UnityAnalyticsManager : MonoBehaviour
{
    public static UnityAnalyticsManager m_instance;

    void Awake()
    {
        m_instance = this;
    }

    public void CustomEvent(string name)
    {
        Analytics.CustomEvent(name);
    }
}
