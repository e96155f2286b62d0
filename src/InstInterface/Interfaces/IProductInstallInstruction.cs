/*
 * Declares the contract between a product's install instruction and the host that runs it. The
 * instruction exposes the product description, requirements, shortcuts, licences and uninstall
 * options, and declares DoActions, RollbackActions and the post-action calls. The processor it is
 * given declares calls for progress, errors and the final result. Instructions are IComparable, so
 * they can be sorted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using InstInterface.Requirements;

namespace InstInterface
{
    /// <summary>
    /// Инструкция установки продукта, как её видят хост и действия установщика
    /// </summary>
    public interface IProductInstallInstruction : IComparable
    {
        ProductDescription ProductDescription { get; }
        string ProductAppDataPath { get; }
        IProductInstallInstructionProcessor InstructionProcessor { get; set; }
        ProductInstructionStatusEnum Status { get; set; }
        List<ProductRequirement> GetRequirements();
        List<ProductShortcut> ProductShortcuts { get; }
        RunAfterProcessDesc GetRunAfterProcess();
        RunAfterProcessDesc RunAfter { get; }
        List<ILicense> Licenses { get; }
        bool NeedCheckLicense { get; }
        string Format { get; }
        string Title { get; }
        bool UninstallIsDeleteFromProgramFiles { get; set; }
        bool UninstallIsDeleteFromAppData { get; set; }
        string InstallProductPath { get; }
        ProductDescription UpdatedProduct { get; set; }
        bool ImportOldSettings { get; set; }
        bool OnlyUpdateOldVersion { get; set; }
        void AddCustomParam(string name, string value);
        string GetCustomParam(string name);
        void DoCustomOperations();
        Image Base64ToImage(string base64String);
        void DoActions();
        void RollbackActions();
        void PostActions();
        void UninstallPostActions();
    }

    /// <summary>
    /// Обработчик инструкции установки: получает ход и итог установки
    /// </summary>
    public interface IProductInstallInstructionProcessor
    {
        /// <summary>
        /// writeToLog defaults to true, so leaving it out is the same as passing true.
        /// </summary>
        void ReportProgress(string operationName, int progressState, bool writeToLog = true);
        void InstallProcessError(string message);
        void InstallProcessDone(bool isSuccess);
        bool IsAbortedByUser { get; }
        string InstallPath { get; set; }
        string ChosenPath { get; set; }
    }

    /// <summary>
    /// Лицензия продукта
    /// </summary>
    public interface ILicense
    {
        string Name { get; set; }
        ProductDescription Product { get; set; }
        byte[] Content { get; set; }
    }

    /// <summary>
    /// Mixes requested operations (Install, Uninstall, Update) with found states such as Installed,
    /// AlreadyInstalled or ProductNotExists; None is the enum's default value, since it is the
    /// first member.
    /// </summary>
    public enum ProductInstructionStatusEnum
    {
        None,
        Install,
        Uninstall,
        Update,
        Installed,
        NotInstalled,
        AlreadyInstalled,
        NotRegistered,
        ProductNotExists,
        Disabled
    }

    public enum ProductTypeEnum
    {
        Full,
        Commercial
    }

    public enum ShortcutDestinationEnum
    {
        Desctop,
        ProgramsMenu
    }
}
