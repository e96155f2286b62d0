/*
 * Runs a list of child installer actions in order as one action, giving each child this action's
 * Processor and Product and a slice of its progress range. The first child that returns false or
 * throws ends the run with false, and so does a user abort detected before a child starts.
 * actionNumber keeps the index reached, so Undo can walk back from it to the first child.
 */
using System;
using System.Collections.Generic;

namespace InstInterface.InstallerActions
{
    /// <summary>
    /// Объект-действие инсталлятора, состоящий из составных действий
    /// </summary>
    public class CompositeAction : InstallerAction
    {
        
        public override string Name
        {
            // If CustomName is null, a fixed default name is used for logging and error messages.
            get { return CustomName ?? "Выполнение операции установщика"; }
        }

        private string _customName;

        public string CustomName
        {
            get { return _customName; }
            set { _customName = value; }
        }

        #region Состовные части действия

        /// <summary>
        /// Действия, из которых состоит это действие
        /// </summary>
        protected List<InstallerAction> actions = new List<InstallerAction>();

        /// <summary>
        /// Действия, из которых состоит это действие - свойство
        /// </summary>
        public List<InstallerAction> Actions
        {
            get { return actions; }
        }

        /// <summary>
        /// Номер текущего действия из списка Actions
        /// </summary>
        protected int actionNumber;

        #endregion Составные части действия

        #region Выполнение действия

        /// <summary>
        /// Выполнение действия
        /// </summary>
        public override bool Do()
        {
            Logger.Write(string.Format("Начало выполнения {0}", this.Name));
            // The counter is reset so that every call to Do starts from the first child.
            actionNumber = 0;
            while (actionNumber < actions.Count)
            {
                // Abort is only checked between children, not while one is running. This path
                // returns false without calling InstallProcessError.
                if (Processor != null && Processor.IsAbortedByUser)
                {
                    return false;
                }
                actions[actionNumber].Processor = Processor;
                actions[actionNumber].Product = Product;

                // задаем границы прогресса для текущей задачи
                actions[actionNumber].StartPercent = StartPercent + (int)((EndPercent - StartPercent) * actions[actionNumber].StartPercent / 100.0);
                // A child's StartPercent is read as a percentage of this action's range. For
                // example, with a range of 20 to 60, a child StartPercent of 50 becomes 20 +
                // (int)(40 * 50 / 100.0) = 40. The next child's StartPercent, still not remapped,
                // sets this child's end: a value of 75 gives 20 + 30 = 50. The last child always
                // ends at this action's EndPercent.
                actions[actionNumber].EndPercent = actionNumber < actions.Count - 1 ? StartPercent + (int)((EndPercent - StartPercent) * actions[actionNumber + 1].StartPercent / 100.0) : EndPercent;

                try
                {
                    Logger.Write(string.Format("Начало установки компонента 1-го уровня {0}", actions[actionNumber].Name));
                    // A false result is turned into an exception below, so failed and throwing
                    // children share one catch that logs, reports the error and stops the run.
                    bool result = actions[actionNumber].Do();
                    Logger.Write(string.Format("Компонент {0} завершен, результат: {1}", actions[actionNumber].Name, result));
                    if (!result)
                    {
                        throw new Exception(string.Format("Компонент {0} завершен с ошибкой", actions[actionNumber]));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write("Exception in " + Name + ": exception type - " + ex.GetType() + ", " + ex, Logger.MessageStatus.Error);
                    Processor.InstallProcessError("Ошибка при установке " + ex.Message);
                    return false;
                }
                
                // The counter advances only after a child succeeds, so after a failure it still
                // points at the failed child.
                actionNumber++;
            }
            Logger.Write(string.Format("Установка {0} завершена успешно", this.Name));
            return true;
        }
        #endregion Выполнение действия

        /// <summary>
        /// Отмена действия
        /// </summary>
        public override void Undo()
        {
            // The loop counts down from the child reached to index 0, so the failed child is
            // undone first and then each earlier child in reverse order.
            for (int counter = actionNumber; counter >= 0; counter--)
            {
                try
                {
                    Logger.Write(string.Format("Устранение операции установщика {0}", actions[counter].Name));
                    actions[counter].Undo();
                    Logger.Write(string.Format("Операция установщика {0} успешно устранена", actions[counter].Name));
                }
                catch (Exception ex)
                {
                    Logger.Write(string.Format("Ошибка при устранении операции установщика {0}: {1}", this.Name, ex), Logger.MessageStatus.Error);
                    // A failure in one child's Undo is only logged, and the loop goes on to undo
                    // the earlier children.
                    continue;
                }
            }
        }
    }
}
