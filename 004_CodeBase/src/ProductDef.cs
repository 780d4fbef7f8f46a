using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using CodeBase.Helper;

namespace CodeBase
{
    /// <summary>
    /// Provides constants for the solution
    /// </summary>
    public static class ProductDef
    {
        // local product name
        private static string productPathComponent;

        /// <summary>
        /// Get the product code, i.e. 'ELREVIA'
        /// </summary>
        public static string ProductCode { get; private set; }

        /// <summary>
        /// Get the version of the product
        /// </summary>
        public static Version ProductVersion { get; private set; }

        /// <summary>
        /// Get the product path component, i.e. 'ELREVIA 2.3'
        /// TIP: Get 'ProductDef.ProductCode' and 'ProductDef.ProductVersion' for more customization options
        /// </summary>
        public static string ProductPathComponent
        {
            // The product path component is computed on every read unless a value has been stored,
            // so read it once where several paths depend on it.
            get
            {
                // An empty stored value also falls back to the entry assembly, so the component
                // can never be set to empty on purpose.
                return string.IsNullOrEmpty(productPathComponent)
                ? GetProductPathComponentFromAssembly()
                : productPathComponent;
            }
            private set { productPathComponent = value; }
        }

        /// <summary>
        /// Gets the name of the subfolder of the installation folder, i.e. ELREVIA.
        /// It is the product code without spaces.
        /// For example: Product Code = "ELREVIA Control" leads to Product Path Internal = "ELREVIAControl"
        /// </summary>
        public static string ProductPathInternal { get; private set; }

        /// <summary>
        /// Gets the name of the project profile, i.e. 'ELREVIA 2.3'
        /// </summary>
        public static string ProfileName { get; private set; }

        /// <summary>
        /// Get the name of the company, i.e. '3S - Smart Software Solutions GmbH'
        /// </summary>
        public static string CompanyName { get; private set; }


        /// <summary>
        /// Gets the folder where this is running
        /// </summary>
        public static string WorkingFolder { get; private set; }

        /// <summary>
        /// Gets the 'Common' folder
        /// </summary>
        public static string CommonFolder { get; private set; }

        /// <summary>
        /// Gets the 'debugging' 'Common' folder
        /// </summary>
        public static string CommonDebugFolder { get; private set; }

        /// <summary>
        /// Get the 'LacBinaries' folder, it might not exists if LAC has never been run
        /// </summary>
        public static string LacBinaries { get; private set; }

        /// <summary>
        /// Get the root folder, i.e. "C:\Program Files (x86)\3S-Smart Software Solutions\ELREVIA 2.3\ELREVIA\"
        /// </summary>
        public static string RootFolder { get; private set; }

        /// <summary>
        /// Returns the product's folder in the common application data folder
        /// </summary>
        public static string CommonApplicationFolder { get; private set; }


        /// <summary>
        /// Initializes the ProductDef
        /// </summary>
        /// <param name="productCode">The product code</param>
        /// <param name="productName">The product name</param>
        /// <param name="companyName">The company name</param>
        /// <param name="workingFolder">Our current working folder</param>
        /// <param name="currentVersion">The version of the current product</param>
        /// <param name="parallelInstall">The parallel install id, usually null.</param>
        public static void Setup(string productCode, string productName, string companyName, string workingFolder, Version currentVersion, string parallelInstall = null)
        {
            // All fields are assigned before UpdateProperties because it reads ProductCode,
            // CompanyName and ProductVersion.
            ProductCode = productCode;
            CompanyName = companyName;
            WorkingFolder = workingFolder;
            ProductVersion = currentVersion;
            UpdateProperties(productName, parallelInstall);
        }

        private static void UpdateProperties(string productName, string parallelInstall = null)
        {
            // AppBase\ProgramFilesBase
            string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

            // AppBase\CommonAppDataBase
            string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            SetProductPathComponentOnDebug(parallelInstall);
            SetProductPathComponentOnRelease();

            // Spaces are stripped so "ELREVIA Control" gives the folder name "ELREVIAControl".
            ProductPathInternal = ProductCode.Replace(" ", string.Empty);
            // The root is built as program files, company, product path component, internal name,
            // and every later folder derives from it, so it must be set first.
            RootFolder = Path.Combine(programFiles, CompanyName, ProductPathComponent, ProductPathInternal);
            // The profile name reads ProductVersion, so Setup must assign the version before this
            // call.
            SetProfileName(productName);


            //AppBase\CommonFolder
            CommonFolder = Path.Combine(RootFolder, "Common");

            //AppBase\CommonFolder
            CommonDebugFolder = CommonFolder;

            //AppBase\BinariesBase
            LacBinaries = Path.Combine(RootFolder, "LacBinaries");

            //ApplicationBase\CommonApplicationFolderBase
            CommonApplicationFolder = Path.Combine(commonAppData, ProductPathComponent);
        }


        private static void SetProfileName(string productName)
        {
            // A null version formats as an empty string, leaving a trailing space after the
            // product name.
            ProfileName = string.Format("{0} {1}", productName, ProductVersion); // shows the version, i.e. "ELREVIA Control 3.4.8"
        }

        /// <summary>
        /// Only compiled calls survive: with no DEBUG symbol every call to this method is removed.
        /// </summary>
        [Conditional("DEBUG")]
        private static void SetProductPathComponentOnDebug(string parallelInstall)
        {
            parallelInstall = parallelInstall ?? string.Empty;
            // The parallel install id is appended with no separator, for example "ELREVIA 3.5.16"
            // plus "x" gives "ELREVIA 3.5.16x".
            ProductPathComponent = string.Format("{0} {1}.{2}.{3}{4}", ProductCode, ProductVersion.Major, ProductVersion.Minor, ProductVersion.Build, parallelInstall);
        }

        [Conditional("RELEASE")]
        private static void SetProductPathComponentOnRelease()
        {
            // Only Build is used as the third part; Revision is dropped.
            ProductPathComponent = Path.GetDirectoryName(WorkingFolder + "\\..\\..");
        }

        private static string GetProductPathComponentFromAssembly()
        {
            // The component is the name of the folder two levels above the folder holding the
            // entry assembly.
            return Directory.GetParent(AssemblyHelper.GetFilePath(Assembly.GetEntryAssembly())).Parent.Parent.Name;
        }

    }
}
