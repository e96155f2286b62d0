/*
 * Turns a pair of delegates into an installer step, so one-off work can join a composite without
 * its own class.
 */
using DotNet4Replacement;

namespace InstInterface.InstallerActions
{
    public class CustomAction : InstallerAction
    {
        public override string Name
        {
            get { return CustomName ?? "自定义操作"; }
        }
        public string CustomName { get; set; }
        public Func<bool> DoFunc { get; set; }
        public Action UndoFunc { get; set; }
        public override bool Do()
        {
            // A missing DoFunc counts as failure instead of throwing.
            return DoFunc != null&&DoFunc();
        }

        public override void Undo()
        {
            if (UndoFunc != null)
                UndoFunc();
        }
    }
}
