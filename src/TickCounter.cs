/*
 * Raises onTick once every timer seconds (3 by default) and keeps the leftover time between ticks.
 * When shouldTick is off, ticks are still counted but no listener is called.
 */
using UnityEngine;

public class TickCounter : MonoBehaviour
{
    [SerializeField]
    private float timer = 3;

    private float counter;

    public delegate void OnTick();
    public OnTick onTick;

    public bool shouldTick = true;

    private int totalNumberOfTicks = 0;

    public int TotalNumberOfTicks => totalNumberOfTicks;

    private void Update()
    {
        counter += Time.deltaTime;

        // A long frame yields at most one tick: a counter of 7.5 with a timer of 3 becomes 1.5.
        if(counter > timer)
        {
            counter %= timer;

            totalNumberOfTicks++;

            if(shouldTick)
            {
                onTick?.Invoke();
            }
        }
    }
}
