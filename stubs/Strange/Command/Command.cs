// Stands in for StrangeIoC's strange.extensions.command.impl.Command: the base class of the game's
// commands (Execute, and Retain/Release/Fail to hold or stop the sequence it runs in).
namespace strange.extensions.command.impl
{
    public class Command
    {
        /// <summary>True between Retain() and Release() (or Fail()): the sequence waits for this command.</summary>
        public bool retain { get; private set; }

        /// <summary>Set by Fail(): the commands after this one in its sequence do not run.</summary>
        internal bool failed { get; private set; }

        internal CommandRun run { get; set; }

        public virtual void Execute()
        {
        }

        /// <summary>Keeps the sequence waiting after Execute returns, until Release() or Fail().</summary>
        public void Retain()
        {
            retain = true;
        }

        /// <summary>Ends a retained command; the next command of the sequence starts now.</summary>
        public void Release()
        {
            if (!retain)
            {
                return;
            }
            retain = false;
            run?.OnReleased(this);
        }

        /// <summary>Stops the sequence: no later command of it runs, retained or not.</summary>
        public void Fail()
        {
            if (failed)
            {
                return;
            }
            failed = true;
            retain = false;
            run?.OnFailed(this);
        }
    }
}
