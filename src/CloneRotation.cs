/*
 * Copies the target object's world rotation onto this object every frame.
 */
using UnityEngine;

public class CloneRotation : MonoBehaviour
{
    [SerializeField]
    private GameObject targetSpin;

    // Update is called once per frame
    private void Update()
    {
        transform.eulerAngles = targetSpin.transform.eulerAngles;
    }
}
