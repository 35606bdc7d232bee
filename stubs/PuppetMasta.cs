// Stand-in for the game's ragdoll library (PuppetMasta): the muscle values and the behaviours that
// mark an enemy's kind.
using UnityEngine;

namespace PuppetMasta
{
    public class PuppetMaster : MonoBehaviour
    {
        public float muscleSpring;
        public float muscleWeight;
        public float muscleDamper;
    }

    public class BehaviourOmniwheel : MonoBehaviour { }
    public class BehaviourPowerLegs : MonoBehaviour { }
    public class BehaviourCrablet : MonoBehaviour { }
}
