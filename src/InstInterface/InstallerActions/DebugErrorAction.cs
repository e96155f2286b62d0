namespace InstInterface.InstallerActions
{
    /// <summary>
    /// Действие выдает ошибку
    /// </summary>
    public class DebugErrorAction : InstallerAction
    {
        public override string Name
        {
            get { return "DebugErrorAction"; }
        }

        /// <summary>
        /// Выполнение действия
        /// </summary>
        /// <returns></returns>
        public override bool Do()
        {
            // Reports the error to the processor before failing, so the installer's error handling
            // is exercised.
            Processor.InstallProcessError("DebugErrorAction");
            // Always fails, whatever the state.
            return false;
        }

        /// <summary>
        /// Отменить
        /// </summary>
        public override void Undo()
        {
        }
    }
}
