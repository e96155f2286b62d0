/*
 * Blocks the calling thread for 30 seconds, then reports success; its Undo does nothing.
 */
using System.Threading;

namespace InstInterface.InstallerActions
{
    public class DebugDelayAction : InstallerAction
    {
        public override string Name
        {
            get { return "延迟30秒"; }
        }
        public override bool Do()
        {
            Thread.Sleep(30000);
            return true;
        }

        public override void Undo()
        {
        }
    }
}
