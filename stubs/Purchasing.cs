/*
 * Stand-in for Unity's in-app purchasing namespace: the game names it and calls nothing in it.
 */
namespace UnityEngine.Purchasing
{
    // FBManager has `using UnityEngine.Purchasing;` and calls nothing in it; this type only makes the namespace exist.
    internal class PurchasingPlaceholder
    {
    }
}
