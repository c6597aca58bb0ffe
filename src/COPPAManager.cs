/*
 * Whether the game runs with child-protection behaviour (no platform sign-in).
 */
using UnityEngine;

public class COPPAManager : SingletonMonoBehaviour<COPPAManager>
{
    [SerializeField] private bool isCoppaBehaviour;

    public bool IsCoppaBehaviour
    {
        get { return isCoppaBehaviour; }
    }
}
