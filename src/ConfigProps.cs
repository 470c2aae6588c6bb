/*
 * Supplies the service endpoint URLs, taking each from an environment variable and falling back to
 * a built-in default, and restores the saved sign-in details and the first-run flag from the
 * per-user settings store.
 */
using SyreRia.service;
using System;
namespace SyreRia
{
    public class ConfigProps
    {
        /// <summary>
        /// The environment is read again on every access rather than cached, so an unset or removed
        /// variable falls back to the default at that moment.
        /// </summary>
        public static string API_URL => Environment.GetEnvironmentVariable("BELRILIO_API_URL") ?? "https://webmaps.belrilio.example/belrilio";
        public static string UPLOAD_O_MATIC_URL => Environment.GetEnvironmentVariable("BELRILIO_UPLOAD_URL") ?? "https://upload-o-matic.belrilio.example";

        /// <summary>
        /// Reads the saved user settings and builds an Authentication object.
        /// Note that the properties may be null
        /// </summary>
        public static Authentication GetSavedAuth()
        {
            // Each setting is copied only when its stored value is non-null, so a missing entry
            // leaves that Authentication property at its default.
            Authentication auth = new Authentication();
            Properties.Settings settings = Properties.Settings.Default;
            if (settings["authToken"] != null) auth.Token = (string)settings["authToken"];
            if (settings["csrfToken"] != null) auth.CsrfToken = (string)settings["csrfToken"];
            if (settings["authExpiresDate"] != null) auth.Expires = (DateTime)settings["authExpiresDate"];
            if (settings["username"] != null) auth.Username = (string)settings["username"];
            return auth;
        }

        public static bool IsFirstLoad()
        {
            Properties.Settings settings = Properties.Settings.Default;
            // A missing firstLoad entry is treated as a first load.
            if (settings["firstLoad"] != null) return (bool)settings["firstLoad"];
            return true;
        }

    }
}
