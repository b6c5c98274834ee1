using System.Diagnostics;
using strange.extensions.command.impl;

namespace GalraLio.MyGym.Core.Strange.Commands.Dbg
{
    /// <summary>
    /// Debug command will be executed only in DEBUG mode
    /// </summary>
    public abstract class DebugCommand : Command
    {
        /// <summary>
        /// Conditional removes calls to DebugAction from builds without DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        protected abstract void DebugAction();

        /// <summary>
        /// Sealed so subclasses cannot override Execute and must put their work in DebugAction.
        /// </summary>
        public sealed override void Execute()
        {
            DebugAction();
        }
    }
}
