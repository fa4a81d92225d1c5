using UnityEngine;

public class CynotorMonoBehaviour : MonoBehaviour
{
    protected TickCounter tickCounter;
    protected ResourcesCenter resourcesCenter;
    /// <summary>
    /// Runs in Awake so every subclass is subscribed to ticks before any Start; a scene without a
    /// TickCounter simply never ticks.
    /// </summary>
    protected void Awake()
    {
        tickCounter = FindObjectOfType<TickCounter>();
        if (tickCounter != null)
        {
            tickCounter.onTick += OnTick;
        }

        resourcesCenter = FindObjectOfType<ResourcesCenter>();
    }

    /// <summary>
    /// A destroyed object leaves the tick, so a removed creature no longer breathes.
    /// </summary>
    protected void OnDestroy()
    {
        if (tickCounter != null)
        {
            tickCounter.onTick -= OnTick;
        }
    }

    protected virtual void OnTick()
    {
        
    }
}
