using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using System.Linq;
using DotNet4Replacement;
using InstInterface;
using SupportLib.Services;

namespace InstHost
{
  public partial class InstallerWizardForm : XtraForm, IProductInstallInstructionProcessor
  {
    #region IProductInstallInstructionProcessor Members

    /// <summary>
    /// Сообщить, что прогрессе установки изменилось (состояние прогресса в процентах и текст, описывающий меняющуюся операцию)
    /// </summary>
    /// <param name="operationName">Текст надписи прогресса</param>
    /// <param name="progressState">Состояние прогресса [0-100\%]</param>
    /// <param name="writeToLog">Нужно ли записать о сообщение в лог</param>
    public void ReportProgress(string operationName, int progressState, bool writeToLog = true)
    {
      // Progress can be reported from the installer's worker thread, so the call is re-posted to
      // the UI thread. BeginInvoke does not wait, which keeps the installer from blocking on the
      // UI.
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() =>
                                      {
                                        ReportProgress(operationName, progressState, writeToLog);
                                      }));
        return;
      }

      filesOperationsControl.ProgressPercent = progressState;
      filesOperationsControl.OperationText = operationName;

      if (writeToLog)
        Logger.WriteDebug(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(12710) + progressState + Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(12760) + operationName);
    }

    /// <summary>
    /// Обработка события окончания установки какого-то продукта, включая корректировки визарда + сообщения об окончании
    /// </summary>
    public void InstallProcessDone(bool isSuccess)
    {
      // Unlike ReportProgress, this uses a blocking Invoke, so the calling thread waits until the
      // wizard has switched pages.
      if (InvokeRequired)
      {
        Invoke((MethodInvoker)delegate { InstallProcessDone(isSuccess); });
        return;
      }

      if (isSuccess)
      {
        Logger.WriteDebug(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(12896));
        filesOperationsControl.ProgressPercent = 100;
        // The install-in-progress flag is cleared on both outcomes. After this, ConfirmAbort goes
        // to the final page instead of only setting IsAbortedByUser.
        _isWorking = false;

        // Если формат установки - нестандартный, то правим визард по нему
        if (_currentProduct.Format != string.Empty)
        {
          filesOperationsControl.OperationText = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13010);
          // A product with a non-empty Format goes into a different list than a standard one. Both
          // lists are excluded in GetNextProductPage, so the product is not picked again
          // either way.
          _productsUpdated.Add(_currentProduct);
          WizControl.SelectedPage = GetNextProductPage();
        }
        else
        {
          filesOperationsControl.OperationText = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(12968);

          // Отобразили установку данного продукта
          (AppSettings.Instance.Uninstall ? _productsRemoved : _productsInstalled).Add(_currentProduct);

          WizControl.SelectedPage = GetNextPageBasedOnLastInstalledProduct();
        }

        if (Program.TestSystem)
          InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
      }
      else
      {
        _isWorking = false;
        Logger.Write(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13050), Logger.MessageStatus.Warning);

        filesOperationsControl.ProgressPercent = 0;

        if (_currentProduct.Format == string.Empty)
          filesOperationsControl.OperationText = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(4092);
        else
          filesOperationsControl.OperationText = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13126);

        WizControl.SelectedPage = completionWizardPage1;
      }
    }

    public void InstallProcessError(string message)
    {
      Logger.Write(message, Logger.MessageStatus.Error);
      _currentProduct.RollbackActions();
    }

    /// <summary>
    /// Starts the current product's actions on a worker thread; its progress and end come back through ReportProgress and InstallProcessDone
    /// </summary>
    private WizardPage StartInstallProcess()
    {
      _isWorking = true;
      IsAbortedByUser = false;
      InstallPath = ChosenPath;
      _workThread = new Thread(_currentProduct.DoActions);
      _workThread.Start();
      return productsDownloadPage;
    }

    #endregion

    /// <summary>
    /// Страница ярлыков последнего установленного продукта, если они у него есть, иначе страница следующего продукта
    /// </summary>
    /// <returns>Страница после успешно завершившейся установки</returns>
    private BaseWizardPage GetNextPageBasedOnLastInstalledProduct()
    {
      Logger.WriteDebug(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13164));

      if (_currentProduct.ProductShortcuts.Count > 0)
      {
        shortcutsControl.InstalledProduct = _currentProduct;
        shortcutsControl.HostSettings(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13268) + _currentProduct.Title);
        shortcutsControl.RefreshShortcuts();
        return createShortcutsPage;
      }

      return GetNextProductPage();
    }

    /// <summary>
    /// Страница запуска после установки, если у продукта есть что запускать, иначе страница следующего продукта
    /// </summary>
    private BaseWizardPage GetRunAfterPage()
    {
      Logger.WriteDebug(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13310));

      if (_currentProduct.RunAfter != null)
      {
        runAfterControl.InstalledProduct = _currentProduct;
        runAfterControl.RefreshItems();
        return runAfterPage;
      }

      return GetNextProductPage();
    }

    /// <summary>
    /// Метод, выбирающий ту страницу визарда, которая нужна в данный момент для установки
    /// </summary>
    /// <returns></returns>
    private BaseWizardPage GetNextProductPage()
    {
      // The products still to install are the full queue minus three processed lists. Only the
      // first remaining product is taken, so the queue order sets the install order.
      List<IProductInstallInstruction> productsLeft = new List<IProductInstallInstruction>(
        _productsSelected.Except(_productsInstalled).Except(_productsUpdated).Except(_productsRemoved));

      if (productsLeft.Count > 0)
      {
        _currentProduct = productsLeft[0];
        return GetProductPage();
      }

      // When nothing is left, the link labels and the report are built just before the final page is
      // returned (a page set in place of the proposed one is not announced to the changing handler again).
      finalReportControl.CreateLinkLabelsForIgroSite();
      finalReportControl.RefreshResult();
      return completionWizardPage1;
    }

    /// <summary>
    /// Здесь только налаживается контекст для вызова ф-ции закрытия формы
    /// </summary>
    private void WizardCancelClick(object sender, CancelEventArgs e)
    {
      Close();
    }

    private void InstallerWizardForm_FormClosing(object sender, CancelEventArgs e)
    {
      // Closing is blocked on every page except the final one, unless the _loadFailed flag is set.
      // A blocked close asks for confirmation instead of closing.
      if (WizControl.SelectedPage != completionWizardPage1 && !_loadFailed)
      {
        e.Cancel = true;
        ConfirmAbort();
      }
    }

    private void WizardFinishClick(object sender, CancelEventArgs e)
    {
      Close();
    }

    private void OnTestButtonClicked(object sender, EventArgs e)
    {
      StartInstalledProductTest(sender, e);
    }

    private void OnSkipButtonClicked(object sender, EventArgs e)
    {
      WizControl.SelectedPage = GetRunAfterPage();
    }

    private void OnAbortRequested(object sender, CancelEventArgs e)
    {
      ConfirmAbort();
    }

    /// <summary>
    /// Диалог подтверждения, прерывающий установку по нажатию кнопки Отмена (крестик)
    /// </summary>
    private void ConfirmAbort()
    {
      if (DevExpress.XtraEditors.XtraMessageBox.Show(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13420), Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(11996), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        return;

      Logger.WriteDebug(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13528));

      // While an install is running, the form stays on its page and only IsAbortedByUser is set
      // for the installer to see.
      if (_isWorking)
      {
        Logger.Write(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13586));
        IsAbortedByUser = true;
        return;
      }

      // Скроем сообщения для пользователя, так как он хочет закрыть окно
      AbortPending = true;

      WizControl.SelectedPage = completionWizardPage1;
    }

    /// <summary>
    /// Код для очищения ресурсов
    /// </summary>
    /// <param name="disposing">если имеет значение true, ресурсы, управляемые компонентом, освобождаются</param>
    protected override void Dispose(bool disposing)
    {
      Logger.WriteDebug(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13672));
      InstallerService.OnCommand -= new EventHandler<ServiceCommandArgs>(OnServiceCommand);

      if (disposing && (components != null))
      {
        components.Dispose();
      }
      // The run-after start runs after base.Dispose, so it happens once the form itself is released.
      // It runs only if GetRunAfterProcessPath returns non-null.
      base.Dispose(disposing);

      StartRunAfterProcess();
    }

    private void StartRunAfterProcess()
    {
      if (GetRunAfterProcessPath() != null)
        Process.Start(GetRunAfterProcessPath().Replace('\\', System.IO.Path.DirectorySeparatorChar));
    }

    /// <summary>
    /// The program ticked on the run-after page, started once the form is gone
    /// </summary>
    private string GetRunAfterProcessPath()
    {
      return runAfterControl.RunAfterProcessPath();
    }

    private BaseWizardPage GetTestInstalledSoftwarePage()
    {
      Logger.Write(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13706));
      testInstalledSoftwareControl.Enabled = true;
      return testInstalledSoftwarePage;
    }

    private void InstallerWizardForm_Shown(object sender, System.EventArgs e)
    {
      Logger.WriteDebug(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13766));
      WizControl.SelectedPage = GetNextProductPage();
    }

    private void StartInstalledProductTest(object sender, System.EventArgs e)
    {
      testInstalledSoftwareControl.Enabled = false;
      Logger.Write(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13824));

      // The progress animation runs on its own thread. It polls _testingState, which the test thread
      // is expected to move from NotStarted to Started and then to Finished.
      new Thread(ShowTestingProgress).Start();

      _workThread = new Thread(DoTestInstalledProductThread);
      _workThread.Start();
    }

    private void ShowTestingProgress()
    {
      const int timeoutInSec = 300;
      DateTime startTime = default(DateTime);
      int percent = 0;

      while (true)
      {
        switch (_testingState)
        {
          case TestingStateEnum.NotStarted:
            Thread.Sleep(100);
            break;

          case TestingStateEnum.Started:
            // The first pass in Started only records the start time, so the timeout is counted
            // from when testing actually begins.
            if (startTime == default(DateTime))
            {
              startTime = DateTime.Now;
              break;
            }

            TimeSpan elapsed = DateTime.Now - startTime;
            // The bar scales linearly to 90% over the 300-second timeout and stops there. For
            // example, 150 s elapsed gives 90 × 150 / 300 = 45%.
            percent = (int)(90d * Math.Min(elapsed.TotalSeconds, timeoutInSec) / timeoutInSec);
            UpdateCheckProgressBar(percent);
            Thread.Sleep(100);

            // Reaching 90% means the full 300 s have passed. The test thread is aborted, and a
            // matching windowed process is killed if one is found.
            if (percent == 90)
            {
              try
              {
                _workThread.Abort();

                Process checkProcess = Process.GetProcesses().ToList().Find(item => !string.IsNullOrEmpty(item.MainWindowTitle) && item.ProcessName.ToLower() == Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(20070));
                if (checkProcess != null)
                  checkProcess.Kill();
              }
              catch (Exception)
              {
              }

              SetCheckState(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13876), false, "");
              // The state is set to Finished, but the method returns before the Finished branch
              // runs, so the bar stays at 90%.
              _testingState = TestingStateEnum.Finished;

              // The second report comes 2 s later with its last argument non-empty; it includes
              // the 300-second timeout in its text.
              Thread.Sleep(2000);
              SetCheckState(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13876), true, Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13936) + timeoutInSec + Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(13994));
              return;
            }
            break;

          case TestingStateEnum.Finished:
            int startPercent = percent;
            // The bar is filled from the current percent to 100 in 21 steps of 50 ms, about 1 s.
            // For example, starting at 30, each step adds 3.5, truncated to an int, and step 20
            // gives exactly 100.
            for (int step = 0; step <= 20; step++)
            {
              percent = startPercent + (int)(step * (100 - startPercent) / 20d);
              UpdateCheckProgressBar(percent);
              Thread.Sleep(50);
            }
            return;
        }
      }
    }

    #region Перечисления, переменные с локальным видом

    private enum TestingStateEnum
    {
      NotStarted,
      Started,
      Finished
    }

    #endregion

  }
}
