/*
 * Decides whether the embedded browser may open a URL or request; the navigation and popup
 * handlers both ask it. IsKosherUrl tries three rules in order: a scheme-and-host match against a
 * fixed list of origins, an engine customization flag that lifts every limit, and a local file on
 * a fixed drive when the caller holds a key flag. IsKosherRequest adds one case for inline HTML
 * data URLs and otherwise defers to IsKosherUrl.
 */
using CefSharp;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.WebBrowserIntegration
{
    // The navigated URL must fulfil one of the following preconditions:
    // - it points to https://www.elrevia.com, one of the store addresses or http://localhost
    // - it has been set by the oem customization   -> <Security UnrestrictedWebBrowsing="1" />
    // - points to a fixed drive of the local file system and is called from a trusted component
    internal static class Helper
    {
        internal static bool IsKosherUrl(string stUrl)
        {
            // Null and empty strings are refused before any parsing happens.
            if (string.IsNullOrEmpty(stUrl))
            {
                return false;
            }

            const string storeElrevia = @"https://store.elrevia.com";
            const string storeElreviaUs = @"https://us.store.elrevia.com";
            const string storeArchiveElrevia = @"https://store-archive.elrevia.com";
            Uri webUri;
            if (Uri.TryCreate(stUrl, UriKind.Absolute, out webUri)
                && (HasOrigin(webUri, @"https://www.elrevia.com") || HasOrigin(webUri, @"http://localhost")
                || HasOrigin(webUri, storeElrevia)
                || HasOrigin(webUri, storeElreviaUs) || HasOrigin(webUri, storeArchiveElrevia)))
            {
                return true;
            }

            // When the engine customization sets this flag to true, every nonempty URL is allowed,
            // whatever its origin or scheme.
            var oem = APEnvironment.Engine.OEMCustomization;
            if (oem != null && oem.HasValue("Security", "UnrestrictedWebBrowsing")
                && oem.GetBoolValue("Security", "UnrestrictedWebBrowsing"))
            {
                return true;
            }

            System.Uri uri = null;
            try
            {
                // Throws for relative or malformed strings, which lands in the catch block and
                // yields false.
                uri = new Uri(stUrl);
                if (uri.IsFile)
                {
                    if (CodeAccessSecurity.AssertCallerHasKeyFlag("LocalFileBrowsing"))
                    {
                        // DriveInfo works from the drive root of the local path; a UNC path makes
                        // it throw, which also ends in false.
                        var driveInfo = new System.IO.DriveInfo(uri.LocalPath);
                        return driveInfo.DriveType == System.IO.DriveType.Fixed;
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return false;
        }

        private static bool HasOrigin(Uri uri, string origin)
        {
            var allowed = new Uri(origin);
            return string.Equals(uri.Scheme, allowed.Scheme, StringComparison.OrdinalIgnoreCase)
                && string.Equals(uri.Host, allowed.Host, StringComparison.OrdinalIgnoreCase)
                && string.IsNullOrEmpty(uri.UserInfo);
        }

        internal static bool IsKosherRequest(IRequest request)
        {
            // Inline HTML given as a data URL has no listed origin, so it passes only through the
            // key-flag check below.
            if (request != null && request.Url != null)
            {
                // This does happen when switching to Chinese on Chinese OS, so we allow it again.
                if (request.Url.StartsWith(@"data:text/html,")
                    && CodeAccessSecurity.AssertCallerHasKeyFlag("LocalFileBrowsing"))
                {
                    return true;
                }
                return IsKosherUrl(request.Url);
            }
            return false;
        }
    }
}
