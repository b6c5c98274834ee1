/*
 * Base preparation command whose Execute does nothing. Subclasses such as PrepareGameLogicCommand
 * add their steps.
 */
using strange.extensions.command.impl;

namespace GalraLio.MyGym.Core.Strange.Commands
{
    public class PrepareBaseLogicCommand : Command
    {
        public override void Execute()
        {
        }
    }
}
