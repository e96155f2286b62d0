/*
 * Scans an assembly for implementations of a named instruction interface, creates each one, and
 * keeps the first as the wizard's product instruction. That first instruction gets this form as
 * its processor, may set the user-area locale, and is checked against product registration to set
 * its status. How the status is chosen depends on whether the run is an uninstall. The registered
 * products returned by that check are appended to _otherProducts. Later matching types are still
 * created but otherwise ignored once _productInstruction is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using InstInterface;
using SupportLib;
using static SupportLib.UserAreaFunctions;

namespace InstHost
{
	/// <summary>
	/// Wizard form that looks up the product install instruction and prepares its pages.
	/// </summary>
	public partial class InstallerWizardForm : DevExpress.XtraEditors.XtraForm, IProductInstallInstructionProcessor
	{
		/// <summary>
		/// Only selects an instruction when _productInstruction is null on entry; nameSpace and
		/// ifaceName are joined into the full interface name looked up on each type.
		/// </summary>
		private void GetInstructionsFromAssembly(Assembly assembly, string nameSpace, string ifaceName)
		{
			Type[] types = assembly.GetTypes();
			int typeIndex = 0;
			while (typeIndex < types.Length)
			{
				var type = types[typeIndex];

				// Types in the interface's own namespace are skipped, so only implementations
				// declared elsewhere are taken; the cast below requires the matched type to
				// implement IProductInstallInstruction.
				if (type.GetInterface(nameSpace + "." + ifaceName) != null
				    && type.Namespace != nameSpace)
				{
					IProductInstallInstruction productInstallInstruction
						= (IProductInstallInstruction)Activator.CreateInstance(type);

					if (_productInstruction == null)
					{
						ProductDescription instructionProduct = productInstallInstruction.ProductDescription;
						// The instruction's locale is used only when no localization has been set
						// yet.
						if (string.IsNullOrEmpty(UserAreaLocalization.Localization))
							UserAreaLocalization.Localization = instructionProduct.Locale;
						productInstallInstruction.InstructionProcessor = this;
						Logger.Write(string.Format("", instructionProduct.Name, instructionProduct.Version,
						                           instructionProduct.BuildDate.ToShortDateString()));

						ProductDescription registeredProduct;
						List<ProductDescription> registeredAll;
						bool isProductRegistered
							= SupportLib.Utils.CheckProductRegistration(instructionProduct.Manufacturer,
							                                 instructionProduct.Locale, instructionProduct.Name,
							                                 instructionProduct.Version, out registeredProduct, out registeredAll);

						#region Select suitable

						// In uninstall mode, status is AlreadyInstalled only for a registered
						// entry with an equal version (CompareVersions returns 0) and the same
						// build date; every other case gives None.
						if (AppSettings.Instance.Uninstall)
						{
							if (isProductRegistered)
							{
								Logger.Write(string.Format(UserAreaStrings.GreaterOrEqualVersionHasAlreadyInstalled,
								                           registeredProduct.Name, registeredProduct.Version,
								                           registeredProduct.BuildDate.ToShortDateString()));
								if (CompareVersions(instructionProduct.Version, registeredProduct.Version) == 0
								    && instructionProduct.BuildDate == registeredProduct.BuildDate)
								{
									// The registered install directory is split on the locale
									// text, and the first piece becomes the chosen path.
									string[] installFolders = registeredProduct.InstallDir.Split(new[] { "" + registeredProduct.Locale }, StringSplitOptions.RemoveEmptyEntries);
									productInstallInstruction.InstructionProcessor.ChosenPath = installFolders[0];
									productInstallInstruction.Status = ProductInstructionStatusEnum.AlreadyInstalled;
									Logger.Write("" + instructionProduct.Name);
								}
								else
								{
									productInstallInstruction.Status = ProductInstructionStatusEnum.None;
									Logger.Write("" + instructionProduct.Name);
								}
							}
							else
							{
								productInstallInstruction.Status = ProductInstructionStatusEnum.None;
								Logger.Write("" + instructionProduct.Name);
							}
						}
						else if (isProductRegistered)
						{
							// Outside uninstall, a registered product gives status None.
							Logger.Write(string.Format(UserAreaStrings.GreaterOrEqualVersionHasAlreadyInstalled,
							                           registeredProduct.Name, registeredProduct.Version,
							                           registeredProduct.BuildDate.ToShortDateString()));
							productInstallInstruction.Status = ProductInstructionStatusEnum.None;
							Logger.Write("" + instructionProduct.Name);
						}
						else if (registeredAll.Count > 0)
						{
							// The check returned false but registeredAll is non-empty, so status
							// is NotRegistered; an empty list gives ProductNotExists.
							productInstallInstruction.Status = ProductInstructionStatusEnum.NotRegistered;
							Logger.Write(UserAreaStrings.HavingValidVersionOfProduct + instructionProduct.Name);
						}
						else
						{
							productInstallInstruction.Status = ProductInstructionStatusEnum.ProductNotExists;
							Logger.Write(UserAreaStrings.MainProductNotInstalled + instructionProduct.Name);
						}

						#endregion

						_otherProducts.AddRange(registeredAll);
						_productInstruction = productInstallInstruction;
					}
				}
				++typeIndex;
			}
		}

		#region IProductInstallInstructionProcessor Members

		#endregion
	}
}
