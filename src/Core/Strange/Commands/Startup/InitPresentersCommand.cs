/*
 * Looks up the PresenterSpawner in the loaded scene and asks it to add its presenters.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class InitPresentersCommand : Command
    {
        public override void Execute()
        {
            Object.FindObjectOfType<BridgeBinder.PresenterSpawner>().AddPresenters();
        }
    }
}
