using System;
using System.Linq;
using GalraLio.MyGym.CustomAssets;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms
{
    /// <summary>
    /// Switches scene objects of a room between modes (locked, unlocked, expand levels). In a room
    /// that is not active the shown objects' materials are swapped by the named group of the
    /// materials replacement policy, and switched back when the room is active again.
    /// </summary>
    public abstract class UnlockToggleBase : MonoBehaviour
    {
        /// <summary>
        /// The objects a mode shows and those it hides.
        /// </summary>
        [Serializable]
        public class Mode
        {
            public GameObject[] show = new GameObject[0];
            public GameObject[] hide = new GameObject[0];
        }

        protected void SetMode(Mode mode, bool active, string inactiveMaterialReplacementPolicyName,
            MaterialsReplacementPolicy materialsReplacementPolicy = null)
        {
            if (mode == null)
            {
                return;
            }

            foreach (var hidden in mode.hide.Where(o => o != null))
            {
                hidden.SetActive(false);
            }

            foreach (var shown in mode.show.Where(o => o != null))
            {
                shown.SetActive(true);
                if (materialsReplacementPolicy != null)
                {
                    ReplaceMaterials(shown, active, inactiveMaterialReplacementPolicyName, materialsReplacementPolicy);
                }
            }
        }

        private static void ReplaceMaterials(GameObject target, bool active, string policyName, MaterialsReplacementPolicy policy)
        {
            var group = policy.array?.FirstOrDefault(data => data.name == policyName);
            if (group?.substitutions == null)
            {
                return;
            }

            foreach (var renderer in target.GetComponentsInChildren<Renderer>(true))
            {
                foreach (var substitution in group.Value.substitutions)
                {
                    var from = active ? substitution.substitute : substitution.original;
                    var to = active ? substitution.original : substitution.substitute;
                    if (from != null && to != null && renderer.sharedMaterial == from)
                    {
                        renderer.sharedMaterial = to;
                        break;
                    }
                }
            }
        }
    }
}
