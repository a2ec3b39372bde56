/*
 * Holds compile-time string constants for product identity, version strings, the prefixes used
 * when building library, interface and co-class GUIDs, and a registry key path.
 */
namespace BelneLia
{
    class ABEVersionInfo
    {
        public const string CompanyName     = @"Contoso Labs, Ltd.";
        public const string LegalTrademark  = @"BelneLia is a registered trademark of Contoso Labs, Ltd.";
        public const string LegalCopyright  = @"Copyright © Contoso Labs, Ltd." + @"Copyright 2002-2020";
        public const string DisplayVersionName = @"V12";
        /// <summary>
        /// Const concatenation is resolved at compile time, so changing DisplayVersionName also
        /// changes ProductName.
        /// </summary>
        public const string ProductName = @"Contoso Basic Engineering " + DisplayVersionName;
        public const string FileVersion = @"380.0.0.320";
        public const string guidLibraryPrefix = @"38000000";
        public const string guidInterfacePrefix = @"380001";
        public const string guidCoClassPrefix = @"380003";
        public const string versionSuiteMajorMinor = @"380";
        public const string versionSuiteMajorDotMinor = @"38.0";
        /// <summary>
        /// The trailing backslash lets a subkey name be appended directly.
        /// </summary>
        public const string registryKeyPath = "Software\\BelneLia\\Aspen Basic Engineering\\";
    }
}
