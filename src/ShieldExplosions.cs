/*
 * Holds three shield explosion particle systems, which SkinComponent reads after instantiating the
 * prefab.
 */
using UnityEngine;

public class ShieldExplosions : MonoBehaviour
{
    public ParticleSystem shieldExplosion;
    public ParticleSystem shieldMediumExplosion;
    public ParticleSystem shieldSmallExplosion;
}
