/*
 * Checks whether the drive holding the temporary folder has more free space than a required number
 * of megabytes, and records the result in the inherited requirement flags. Define takes the drive
 * letter from the temp path, reads free space through DriveInfo, and sets availability, warning
 * text and BreakProccess from the comparison.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace InstInterface.Requirements
{
    /// <summary>
    /// Проверка на наличие свободного места для установки продукта
    /// </summary>
    public class AmountOfFreeMemoryRequirement : ProductRequirement
    {
        public override string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "AmountOfFreeMemoryRequirement"; }
        }

        /// <summary>
        /// Required size in megabytes, compared in Define with free space converted to whole
        /// megabytes.
        /// </summary>
        private int needFreeMemory;
        /// <summary>
        /// Требуемый объем памяти в мегабайтах
        /// </summary>
        public int NeedFreeMemory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return needFreeMemory; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { needFreeMemory = value; }
        }

        /// <summary>
        /// Логика определения программных требований
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Define()
        {
            // A failure is only logged, so the flags keep whatever values they had before the
            // call.
            try
            {
                // Проверяем свободную память
                string tempDrive = (Path.GetTempPath()).Split(new string[] { @":\" }, StringSplitOptions.RemoveEmptyEntries )[0];
                long freeSpace = 0;
                var drive = new DriveInfo(tempDrive);
                // Integer division truncates, e.g. 5,369,209,120 bytes gives 5120 MB.
                freeSpace = drive.AvailableFreeSpace / 1048576;
        
                // Equality also fails: needing 5120 MB with exactly 5120 MB free blocks
                // installation.
                if (NeedFreeMemory >= freeSpace)
                {
                    isAvailable = false;
                    isWarning = true;
                    WarningText = string.Format("На диске {0} недостаточно свободного места.", tempDrive.ToUpper());
                    BreakProccess = true;
                }
                else
                {
                    isAvailable = true;
                    isWarning = false;
                    BreakProccess = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Произошла ошибка при проверки на нехватку памяти " + this.Name + ". ошибка:" + ex, Logger.MessageStatus.Warning);
            }
        }
    }
}
