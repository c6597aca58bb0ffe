/*
 * Hooks trigger-enter events on this object's collider; the handler body is empty.
 */
using UnityEngine;

public class NearDeathCollider : MonoBehaviour
{
  private void OnTriggerEnter(Collider other)
  {
  }
}
