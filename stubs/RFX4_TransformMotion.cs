// Stand-in for the game's effect component RFX4_TransformMotion, which a level uses only to carry
// object references in EffectsOnCollision.
using UnityEngine;

public class RFX4_TransformMotion : MonoBehaviour
{
    public GameObject[] EffectsOnCollision;
}
