/*
 * Lets each trigger type copy progress only from triggers of its own concrete type, filtering a
 * mixed list and passing each match to the typed overload.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Common.Triggers
{
    public abstract class Trigger<T> : Trigger where T : Trigger<T>
    {
        protected abstract void ImportProgressFrom(T trigger);

        public override void ImportProgressFrom(List<Trigger> triggers)
        {
            // A null list imports nothing.
            if (triggers == null) return;
            
            foreach (var completedTrigger in triggers.OfType<T>())
            {
                ImportProgressFrom(completedTrigger);
            }
        }

    }

}
