/*
 * Base PlayMaker action that, on each state entry, fills its own [Inject] members from the
 * injector of the scene's GameModeRoot context.
 */
using System;
using HutongGames.PlayMaker;
using GalraLio.MyGym.Core.Strange;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GalraLio.MyGym.Core.Strange.PlayMaker
{
    public class InjectableFsmStateAction : FsmStateAction
    {
        public override void OnEnter()
        {
            // The as-cast yields null when the root's context is not a GameModeContext, and the
            // check below turns that into an exception.
            GameModeContext ctx = Object.FindObjectOfType<GameModeRoot>().context as GameModeContext;

            if (ctx == null)
                throw new Exception("Can not find Game Context for performing bindings");

            ctx.Binder.injector.Inject(this, false);
        }
    }
}
