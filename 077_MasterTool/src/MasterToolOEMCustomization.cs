/*
 * Applies OEM settings, loaded from the default path, to the application's static product,
 * licensing, about-box and library settings. It also fills the code templates used for generated
 * programs. ConfigureCustomization reads everything through Options, which loads the settings on
 * first use and keeps them for later calls. The product code selects a fixed list of license
 * products. An unrecognized code stops configuration with an exception partway through, after the
 * names and vendor settings have already been applied.
 */
using Key;
using Evsatro.Forms;
using Evsatro.Resources;
using Evsatro.Utilities;
using System;
using System.Globalization;

namespace MasterTool
{
    public static class MasterToolOEMCustomization
    {
        /// <summary>
        /// Stays null until Options is first read.
        /// </summary>
        static OEMCustomization _config;

        public static OEMCustomization Options
        {
            get
            {
                // Loaded on the first read and reused afterwards; nothing in this class resets it.
                if (_config == null)
                    _config = OEMCustomization.LoadFromDefaultPath();
                return _config;
            }
        }

        /// <summary>
        /// Order matters here. The product name, logo and IsVeltebex flag are assigned before
        /// AboutForm and the category list read them back from ProductOEMCustomization.
        /// </summary>
        public static void ConfigureCustomization(string productCode)
        {
            // The company and product names are copied into both the software information and the
            // utility configuration, so both hold the same values.
            SoftwareInformation.CompanyName = Options.CompanyName;
            SoftwareInformation.ProductName = Options.ProductName;
            Utility.ConfigurationOptions.CompanyName = Options.CompanyName;
            Utility.ConfigurationOptions.ProductName = Options.ProductName;

            // Applies customization
            ProductOEMCustomization.VendorId = Options.VendorId;
            ProductOEMCustomization.CompanyName = Options.CompanyName;
            ProductOEMCustomization.IsVeltebex = Options.IsVeltebex;
            ProductOEMCustomization.Name = Options.ProductName;

            // Registers the products for this code under Lite. GetProducts throws for an unknown
            // code, so the logo, about-form and template settings below are then left unset.
            ProductInformation.SetProducts("Lite", GetProducts(productCode));
            LicenseKey.SetDefaultProduct(ProductInformation.Lite);

            // When both flags are set, only the IsVeltebex branch runs. With neither flag set,
            // CompanyLogo is not assigned here.
            if (Options.IsVeltebex)
            {
                ProductOEMCustomization.CompanyLogo = Logo.VeltebexLogo;
            }
            else if (Options.IsWelderaElectronics)
            {
                // IsWelderaElectronics is copied only in this branch, so it keeps its existing
                // value when IsVeltebex is set.
                ProductOEMCustomization.IsWelderaElectronics = Options.IsWelderaElectronics;
                ProductOEMCustomization.CompanyLogo = Logo.WelderaLogo;
            }

            AboutForm.ProductNameAbout = ProductOEMCustomization.Name;
            // FormIcon is not assigned in this method, so the about form gets whatever value
            // ProductOEMCustomization already holds.
            AboutForm.ProductLogoIcon = ProductOEMCustomization.FormIcon;
            AboutForm.ProductLogoImage = ProductOEMCustomization.CompanyLogo;

            // Without IsVeltebex, the last two entries are 0 rather than removed, so the array
            // always has nine entries.
            ProductLibraryOEMCustomization.CategoriesToShow = new int[]
            {
                48000,
                41200,
                41100,
                41300,
                -1,
                44000,
                49000,
                ProductOEMCustomization.IsVeltebex ? 49200 : 0,
                ProductOEMCustomization.IsVeltebex ? 49100 : 0
            };


            // Applies product configurations

            ProductInformationInfo.DefaultPrgInterface = Files.DefaultPrgInterface;
            // Each template from Files is filled by position with the names of the programs it
            // refers to; here MainPrg fills placeholder {0}. InvariantCulture keeps the result
            // independent of the user's locale.
            ProductInformationInfo.MainPrgInterface = string.Format(CultureInfo.InvariantCulture, Files.MainPrgInterface, "MainPrg");

            // The CPU redundancy interface reuses the formatted standard interface text unchanged.
            ProductInformationInfo.MainPrgInterfaceCpuRedundancy = ProductInformationInfo.MainPrgInterface;
            ProductInformationInfo.MainPrgInterfaceCpuRedundancySimulation = string.Format(CultureInfo.InvariantCulture, Files.MainPrgInterfaceCpuRedundancySimulation, "MainPrg");

            ProductInformationInfo.MainPrgImplementation = string.Format(CultureInfo.InvariantCulture, Files.MainPrgImplementation, "StartPrg", "UserPrg", "SpecialVariablesPrg");
            ProductInformationInfo.XtormMainPrgImplementation = string.Format(CultureInfo.InvariantCulture, Files.XtormMainPrgImplementation, "StartPrg", "EngineeringPrg", "AlarmPrg", "UserPrg", "SpecialVariablesPrg");
            // string.Empty fills the fourth placeholder, {3}, so that slot of the redundancy
            // template comes out empty.
            ProductInformationInfo.MainPrgImplementationCpuRedundancy = string.Format(CultureInfo.InvariantCulture, Files.MainPrgImplementationCpuRedundancy, "StartPrg", "NonSkippedPrg", "ActivePrg", string.Empty, "SpecialVariablesPrg", "SpecialVariablesRedundantPrg");
            ProductInformationInfo.XtormMainPrgImplementationCpuRedundancy = string.Format(CultureInfo.InvariantCulture, Files.XtormMainPrgImplementationCpuRedundancy, "StartPrg", "NonSkippedPrg", "EngineeringPrg", "AlarmPrg", "UserPrg", "SpecialVariablesPrg", "SpecialVariablesRedundantPrg");

            // This simulation template takes five program names and, unlike the other redundancy
            // implementations, no special variables program.
            ProductInformationInfo.MainPrgImplementationCpuRedundancySimulation = string.Format(CultureInfo.InvariantCulture, Files.MainPrgImplementationCpuRedundancySimulation, "StartPrg", "NonSkippedPrg", "EngineeringPrg", "AlarmPrg", "UserPrg");

            ProductInformationInfo.ProtPrgImplementation = string.Format(CultureInfo.InvariantCulture, Files.ProtPrgImplementation, "UserProtPrg");

            ProductInformationInfo.ProtPrgImplementationCpuRedundancy = string.Format(CultureInfo.InvariantCulture, Files.ProtPrgImplementationCpuRedundancy, "NonSkippedProtPrg", "UserProtPrg");
            ProductInformationInfo.ProtPrgImplementationCpuRedundancySimulation = string.Format(CultureInfo.InvariantCulture, Files.ProtPrgImplementationCpuRedundancySimulation, "NonSkippedProtPrg", "UserProtPrg");

            // Templates without placeholders are copied as they are, with no string.Format pass.
            ProductInformationInfo.SpecialVariablesGvl = Files.SpecialVariablesGvl;

            ProductInformationInfo.SpecialVariablesGvlCpuRedundancy = Files.SpecialVariablesGvlCpuRedundancy;

            // Passed as {0} to both special variables interface templates, with the program name
            // as {1}.
            string HideAttribute = "{attribute 'hide'}";

            ProductInformationInfo.SpecialVariablesPrgInterface = string.Format(CultureInfo.InvariantCulture, Files.SpecialVariablesPrgInterface, HideAttribute, "SpecialVariablesPrg");
            ProductInformationInfo.SpecialVariablesPrgInterfaceCpuRedundancy = string.Format(CultureInfo.InvariantCulture, Files.SpecialVariablesPrgInterfaceCpuRedundancy, HideAttribute, "SpecialVariablesRedundantPrg");

            ProductInformationInfo.SpecialVariablesPrgImplementation = Files.SpecialVariablesPrgImplementation;
            ProductInformationInfo.SpecialVariablesPrgImplementationCpuRedundancy = Files.SpecialVariablesPrgImplementationCpuRedundancy;
        }

        static Key.ProductInformation[] GetProducts(string productCode)
        {
            // Matching is exact and case-sensitive. Each known code yields its own fixed list of
            // products, and any other code, including null, reaches the default branch and throws.
            switch (productCode)
            {
                case "MT9000":
                    return new[]
                    {
                    CreateProductInformation("66.003.740-7", "Mastertool X Lite", "Lite"),
                    CreateProductInformation("66.003.741-5","Mastertool X Advanced Perpetual", "Advanced"),
                    CreateProductInformation("66.003.742-3", "Mastertool X Advanced 1 Year", "Advanced"),
                };
                case "BCS Tools":
                    return new[]
                    {
                    CreateProductInformation("66.003.743-1", "BCS Tools Lite", "Lite"),
                    CreateProductInformation("66.003.744-0", "BCS Tools Advanced Perpetual", "Advanced"),
                    CreateProductInformation("66.003.745-8", "BCS Tools Advanced 1 Year", "Advanced"),
                    CreateProductInformation("66.003.746-6", "BCS Tools United Program", "Advanced"),
                };
                case "MT8500":
                    return new[]
                    {
                    CreateProductInformation("6003-705.9", "MasterTool IEC XE Advanced", "Advanced"),
                    CreateProductInformation("6003-710.5", "MasterTool IEC XE Advanced License", "Advanced"),
                    CreateProductInformation("6003-706.7", "MasterTool IEC XE Lite", "Lite"),
                    CreateProductInformation("6003-708.3", "MasterTool IEC XE Lite License", "Lite"),

                    CreateProductInformation("6008-804.4", "MasterTool Xtorm Advanced", "Advanced"),
                    CreateProductInformation("6008-808.7", "MasterTool Xtorm Advanced License", "Advanced"),
                };
                default:
                    throw new InvalidOperationException("Unknown product: " + productCode);
            }
        }

        static Key.ProductInformation CreateProductInformation(string code, string name, string operationMode)
        {
            // The last argument is a delegate, so OperationModesToString converts the operation
            // mode when ProductInformation invokes it, not when the product is created.
            return new ProductInformation(
                code,
                name,
                operationMode,
                () => OperationModesToString.ToString(operationMode));
        }
    }
}
