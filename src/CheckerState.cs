/*
 * Declares a two-valued verdict: approve or disapprove.
 */
using UnityEngine;

public enum CheckerState
{
    /// <summary>
    /// approve is 0, so a default CheckerState reads as approve.
    /// </summary>
    approve, disapprove
}
