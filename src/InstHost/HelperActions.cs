/*
 * Activates the installed product's hardware against the license server and writes the resulting
 * license files beside the application. The public entry point checks the product registration,
 * refuses to start again within two minutes of the last start, reads the sale id from the per-user
 * registry, and loops on the credentials dialog until the server accepts a login. It then runs the
 * hardware-ID generator and does the remaining work in its completion callback: hardware lookup,
 * registration through the private helper when the server does not know the hardware, license
 * download and saving. Both methods share the static save directory and generator path built once
 * in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Splash = InstHost.SplashScreen;
using Utils = SupportLib.Utils;
using InstInterface;
using InstInterface.InstallerActions;
using InstResources;
using SupportLib;
using Microsoft.Win32;
using DotNet4Replacement;
using System.Runtime.CompilerServices;

namespace InstHost
{
    /// <summary>
    /// Manufacturer names under which products are registered.
    /// </summary>
    public static class Products
    {
        /// <summary>
        /// Passed as the first argument to every registration, launch-time and credential lookup in
        /// this file, so all of them use the same manufacturer key.
        /// </summary>
        public const string MultimediaPlatform = "CyneRex";
    }

    /// <summary>
    /// Two static members: the public entry point and the private hardware registration step it
    /// calls.
    /// </summary>
    public class HelperActions
    {
        /// <summary>
        /// Folder that receives saved license files; each save appends a backslash before handing
        /// it to the save action.
        /// </summary>
        public static readonly string ProductDir;
        /// <summary>
        /// Full path of the hardware-ID generator executable passed to the hardware file creation.
        /// </summary>
        public static readonly string HidGenPath;

        static HelperActions()
        {
            // Replace rewrites every occurrence, so a startup path of
            // C:\Apps\MultimediaPlatform\bin becomes C:\Apps\MultimediaPlatform.BH\bin.
            ProductDir = Application.StartupPath.Replace("MultimediaPlatform", "MultimediaPlatform.BH");
            // With the same example startup path this yields
            // C:\Apps\MultimediaPlatform.BH\bin\HIDGen.exe.
            HidGenPath = string.Format("{0}\\HIDGen.exe", Application.StartupPath.Replace("MultimediaPlatform", "MultimediaPlatform.BH"));
        }

        /// <summary>
        /// Returns true only when a license was downloaded for already-known hardware and saved;
        /// every refusal, cancel or error returns false, usually after a message box or log entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ActivateHardwareAndReloadLicenses(string locale, string productName, string version)
        {
            // Any exception not handled further in is reported by the catch at the end and turns
            // into false.
            try
            {
                // The localization setting is assigned before any other call in this method.
                SupportLib.UserAreaFunctions.UserAreaLocalization.Localization = locale;

                ProductDescription product;
                List<ProductDescription> allProducts;

                // Fails if the registration check fails or reports success without a matching
                // product; the product it returns supplies the locale, name and version used
                // later.
                if (!Utils.CheckProductRegistration(Products.MultimediaPlatform, locale, productName, version, out product, out allProducts) || product == null)
                {
                    XtraMessageBox.Show(string.Format("Не удалось распознать идентификатор текущей установки продукта {0} с настройками [NL]: {1}. Текущая версия установки: {2}. Установочные файлы продукта могут быть повреждены. Компонент активации оборудования будет закрыт.", productName, locale, version), "Ошибка");
                    return false;
                }

                var actualTime = DateTime.Now;
                // The stored time of the previous launch for this product, locale and version.
                var lastLicenseHelperStart = Utils.GetLastLicenseHelperStart(Products.MultimediaPlatform, locale, productName, version);                

                // Two minutes, matching the wait quoted in the log message.
                var licenseHelperMaxWorkTime = new TimeSpan(0, 2, 0);
                
                // Перед запуском проверяем, не прошло ли слишком мало времени от предыдущего запуска
                if (actualTime >= lastLicenseHelperStart)
                {
                    // The check only runs when the stored time is not in the future; a later
                    // stored time skips the limit entirely.
                    var workTime = actualTime - lastLicenseHelperStart;
                    // Example: last start 10:00:00 and now 10:01:30 gives 90 s, not more than 120
                    // s, so the launch is refused and the log names 10:02:00. At 10:02:01 the
                    // launch proceeds.
                    if (workTime <= licenseHelperMaxWorkTime)
                    {
                        Logger.WriteW(string.Format("Компонент активации оборудования был запущен менее, чем 2 мин назад, запуск можно произвести после {0}", (lastLicenseHelperStart + licenseHelperMaxWorkTime).ToLongTimeString()));
                        Logger.Write("Компонент активации оборудования будет закрыт.");
                        return false;
                    }
                }

                // Запоминаем время запуска
                Utils.SetLastLicenseHelperStart(Products.MultimediaPlatform, locale, productName, version, actualTime);

                // Stays empty if the key, the value or the cast fails, which the check after the
                // registry read turns into an error message.
                var saleid = "";

                try
                {
                    // For example, locale ru, product P and version 1.0 give Software\ru\P\1.0
                    // under HKEY_CURRENT_USER.
                    var keyPath = string.Format("Software\\{0}\\{1}\\{2}", locale, productName, version);
                    using (var key = (RegistryKey)Registry.CurrentUser.OpenSubKey(keyPath))
                    {
                        if (key != null)
                        {
                            // A missing value gives null. A non-string value throws on the cast
                            // and is caught below.
                            saleid = (string)key.GetValue("SaleId");
                        }
                        else
                        {
                            // This exception is caught by the enclosing catch and only logged, so
                            // the user sees the SaleId message that follows rather than this text.
                            throw new Exception(string.Format("Не удалось распознать идентификатор текущей установки продукта {0} с настройками [NL]: {1}. Текущая версия установки: {2}. Установочные файлы продукта могут быть повреждены. Компонент активации оборудования будет закрыт.", productName, locale, version));
                        }
                    }
                }
                catch(Exception e)
                {
                    Logger.WriteW("Ошибка доступа к реестру. " + e.Message);
                }

                if (string.IsNullOrEmpty(saleid))
                {
                    XtraMessageBox.Show("Невозможно активировать вашу учетную запись, т.к. формат идентификаторов устройств в комплекте не определился. [SaleId]", "Ошибка");
                    return false;
                }

                UserAreaFunctions userArea;

                // The splash stays open only while the shared instance is obtained.
                using (var formWait = new Splash("Получение информации о возможности активации с сервера. Пожалуйста, подождите."))
                {
                    userArea = UserAreaFunctions.Instance;
                }
                
                userArea.NameOfUsing = "Компонент активации оборудования";

                string login = null;
                string password = null;
                ErrCode errCode;

                // Each pass re-reads the credentials from the registry and checks them on the
                // server. Conditions short-circuit, so the server check runs only when a non-empty
                // login and password were read. An OK from the dialog ends the loop only if the
                // next read passes every check.
                while (!UserAuthInfo.GetAuthInfoFromRegistry(Products.MultimediaPlatform,
                                                             product.Locale,
                                                             product.Name,
                                                             ref login,
                                                             ref password)
                       || string.IsNullOrEmpty(login)
                       || string.IsNullOrEmpty(password)
                       || !userArea.IsUserExists(login, password, out errCode))
                {
                    // Cancelling or closing the dialog with any result other than OK abandons the
                    // activation.
                    var res = (new UserAuth.GetAuthCredentials(product.Locale, product.Name)).ShowDialog();
                    if (res != DialogResult.OK)
                    {
                        return false;
                    }
                }

                // Set only by the callback below. It is read when the hardware file creation
                // returns, so it is true only if the callback completed successfully before that.
                var result = false;
                var operations = new UserOperations();

                // Receives the generated hardware file content and holds the rest of the
                // activation; each failure shows a message and returns without setting the result.
                operations.CreateHardwareFileDone = (fileContent) =>
                                                        {
                                                            if (string.IsNullOrEmpty(fileContent))
                                                            {
                                                                XtraMessageBox.Show("Не удалось получить идентификатор оборудования.", "Ошибка");
                                                                return;
                                                            }

                                                            var sale = new SaleDescription
                                                                           {
                                                                               Id = saleid
                                                                           };

                                                            HardwareDescription hardware;

                                                            using (var formWait = new Splash("Получение списка entryId. Пожалуйста, подождите."))
                                                            {
                                                                // The sale built from the registry SaleId is
                                                                // the only sale checked on this path.
                                                                hardware = userArea.GetHardware(login, password, sale, fileContent, out errCode);
                                                            }

                                                            if (errCode != ErrCode.Ok)
                                                            {
                                                                XtraMessageBox.Show(string.Format("Не удалось распознать оборудование. {0}", errCode.ToMessage()), "Ошибка");
                                                                return;
                                                            }

                                                            // An empty hardware id means the server does not
                                                            // know this hardware yet, so registration runs
                                                            // instead of a download.
                                                            if (hardware.Id == "")
                                                            {
                                                                Logger.Write("Оборудование не зарегистрировано на сервере активации лицензий. Выполняется регистрация оборудования.");

                                                                if (!HelperActions.UpdateHardware(userArea, login, password, product, fileContent, out errCode))
                                                                {
                                                                    XtraMessageBox.Show(string.Format("Не удалось зарегистрировать оборудование. {0}", errCode.ToMessage()), "Ошибка");
                                                                }

                                                                // Registration alone leaves the result false, even
                                                                // when it succeeds.
                                                                return;
                                                            }

                                                            License license;

                                                            using (var formWait = new Splash("Получение списка entryId. Пожалуйста, подождите."))
                                                            {
                                                                // Uses the version from the registration check
                                                                // together with the sale and the hardware returned
                                                                // above.
                                                                license = userArea.DownloadLiscenseFiles(login, password, product.Version, sale, hardware, out errCode);
                                                            }

                                                            // A null license with an Ok code gets its own
                                                            // message because there is no error code to show.
                                                            if (errCode != ErrCode.Ok || license == null)
                                                            {
                                                                var message = errCode != ErrCode.Ok
                                                                                  ? errCode.ToMessage()
                                                                                  : "Невозможно активировать вашу учетную запись, т.к. ни один из установленных продуктов не может быть лицензирован. [NL]";
                                                                XtraMessageBox.Show(string.Format("Не удалось получить лицензию. {0}", message), "Ошибка");
                                                                return;
                                                            }

                                                            // Saves only the one downloaded license into the
                                                            // product folder.
                                                            var setAction = new SetLicensesAction { CustomSaveDir = ProductDir + "\\" };

                                                            setAction.Licenses = new List<ILicense> { license };

                                                            if (!setAction.Do())
                                                            {
                                                                XtraMessageBox.Show("Не удалось сохранить лицензионные файлы.", "Ошибка");
                                                                return;
                                                            }

                                                            result = true;
                                                        };
                // The callback above is attached before this call so it can handle the generated
                // content.
                using (var formWait = new Splash("Получение списка entryId. Пожалуйста, подождите."))
                {
                    operations.CreateHardwareFile(HidGenPath);
                }

                return result;
            }
            catch(Exception e)
            {
                // The exception text is appended directly after the prefix with no separator.
                XtraMessageBox.Show("Произошла ошибка" + e.Message, "Ошибка");
                return false;                                   
            }
        }

        // Действительность hardwareFileContent проверяем перед вызовом НЕ в userOperation, т.к. в нем невозможно выдать перечень кодов ошибок,
        // с которыми можно отказаться от продолжения устновки
        // для получения списка доступных пакетов принимается, что пользователь уже зарегистрирован в UserArea  
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateHardware(UserAreaFunctions userArea, 
                                           string login, 
                                           string passwordHash, 
                                           ProductDescription product, 
                                           string hardwareFileContent, 
                                           out ErrCode errCode)
        {
            // The password passed in by the caller is stored in the user object as its hash and
            // sent to the server in that field. Any failing server call returns false with that
            // call's code.
            var user = new User { Login = login, PasswordHash = passwordHash };

            // Получить список приложений, которые можно зарегистрировать
            var sales = userArea.GetSalesForUser(user.Login, user.PasswordHash, product, out errCode);

            if (errCode != ErrCode.Ok)
            {
                return false;
            }

            // Add throws if the server returns the same sale twice, because the sale is the
            // dictionary key.
            var hardwares = new Dictionary<SaleDescription, HardwareDescription>();

            foreach (SaleDescription s in sales)
            {
                // One hardware lookup per sale, all with the same hardware content; the first
                // non-Ok code ends the method.
                var h = userArea.GetHardware(user.Login, user.PasswordHash, s, hardwareFileContent, out errCode);
                if (errCode != ErrCode.Ok)
                {
                    return false;
                }

                hardwares.Add(s, h);
            }

            var hardwareAccessibility = new List<SaleHardwareAccessibility>();

            foreach (var pair in hardwares)
            {
                hardwareAccessibility.Add(new SaleHardwareAccessibility { User = user, Sale = pair.Key, Hardware = pair.Value });
            }

            Logger.Write("Сервер активации лицензий обнаружил ваше оборудование.");

            // Each item must compute its operations before IsAvailable and Cost are read below.
            hardwareAccessibility.ForEach(item => item.DefineOperations());

            var availavbleAccessibility = hardwareAccessibility.FindAll(item => item.IsAvailable);

            // If no sale can serve this hardware, the method reports a specific code instead of
            // the last server code, which was Ok.
            if (availavbleAccessibility.Count == 0)
            {
                Logger.Write("Не найдено ни одного доступного варианта активации оборудования.");
                // Replaces the Ok left by the last lookup.
                errCode = ErrCode.CannotActivateThisHardware;
                return false;
            }

            // Упорядочить найденные элементы по стоимости за возможный набор (для навигации вернуть указатель на элемент с минимальной стоимостью)
            availavbleAccessibility.Sort((item1, item2) => (item1.Cost - item2.Cost));

            // The comparison sorts ascending by Cost: costs 30, 10 and 20 give the item costing 10
            // here.
            var newHardwareAccessibility = availavbleAccessibility.First();
            
            // Сообщить о ходе выполнения операции и конечном результате
            Logger.Write("Лицензия будет выполнена для следующего состава приложений: ");

            if (newHardwareAccessibility.ExecuteOperations())
            {
                // The version is set before the license is requested from the chosen item.
                newHardwareAccessibility.ProductVersion = product.Version;

                InstInterface.Logger.Write("Создание лицензионных файлов на основе расшифрованных ключей.");

                // The cast assumes the item returns a License; another type would throw here.
                var license = (License)newHardwareAccessibility.GetLicensesForThisAccessibility();

                if (license == null)
                {
                    // The item's own code explains why no license was produced.
                    errCode = newHardwareAccessibility.ErrorCode;
                    return false;
                }

                Logger.Write("Сохранение лицензионных файлов.");

                var setAction = new SetLicensesAction();

                setAction.CustomSaveDir = ProductDir + "\\";

                setAction.Licenses = new List<ILicense> { license };

                // On a failed save the method shows its own message, and the code from the lookups
                // is still Ok. The caller then shows a second registration-failure message with
                // that code.
                if (!setAction.Do())
                {
                    XtraMessageBox.Show("Не удалось сохранить лицензионные файлы.", "Ошибка");
                    return false;
                }
                
                return true;
            }
            else
            {
                // When the operations fail, the chosen item's code is passed back to the caller.
                errCode = newHardwareAccessibility.ErrorCode;
            }

            return false;
        }
    }
}
