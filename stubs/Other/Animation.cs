// Stand-in for Unity's Animation module (Animator, RuntimeAnimatorController); Unity is not rebuilt here.
// Nothing animates: the Animator keeps its controller and parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetBool(string name, bool value) { bools[name] = value; }
    }
}
