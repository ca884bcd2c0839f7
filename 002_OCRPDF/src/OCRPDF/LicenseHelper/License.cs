namespace LicenseHelper
{
    using System;
    using System.IO;
    public static class License
    {
        public const string Key = "LICENSE_KEY_PLACEHOLDER";
        public const string Key2 = "LICENSE_KEY_PLACEHOLDER";
        /// <summary>
        /// Both streams are decoded when the class is first used; Main reads only LStream2.
        /// </summary>
        public static Stream LStream = new MemoryStream(Convert.FromBase64String(Key));
        public static Stream LStream2 = new MemoryStream(Convert.FromBase64String(Key2));
        static License() { } // no beforefieldinit: a bad key throws inside Main's try, not before it
    }
}
