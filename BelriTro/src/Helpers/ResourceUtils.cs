/*
 * Looks up strings in AppResource and can fill numbered placeholders in them.
 */
using System.Resources;

namespace BelriTro.Helpers
{
    /// <summary>
    /// リソースに関するユーティリティ
    /// </summary>
    public static class ResourceUtils
    {
        /// <summary>
        /// リソースファイルから対象文字列取得
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetResx(string name) => AppResource.ResourceManager.GetString(name);

        /// <summary>
        /// リソースファイルから対象文字列取得
        /// </summary>
        /// <param name="name"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string GetResx(string name, params string[] args)
        {
            var formatMessage = AppResource.ResourceManager.GetString(name);
            for (var i = 0; i < args.Length; i++)
            {
                // This is plain text replacement, not string.Format, so other braces survive: "{0}
                // of {1}" with "3" and "5" gives "3 of 5". A null argument deletes its
                // placeholder, and the named resource must exist when arguments are given.
                formatMessage = formatMessage.Replace("{" + i + "}", args[i]?.ToString());
            }

            return formatMessage;
        }
    }
}
