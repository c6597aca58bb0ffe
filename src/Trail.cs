/*
 * Marks a skin's trail object, which SkinComponent finds and moves between layers.
 */
using UnityEngine;

public class Trail : MonoBehaviour
{
}
