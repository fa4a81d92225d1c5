/*
 * Records whether a seed is planted, as one of two values.
 */
using UnityEngine;

public enum SeedState
{
    /// <summary>
    /// Planted is 0, so an unset SeedState reads as Planted.
    /// </summary>
    Planted, NotPlanted
}
