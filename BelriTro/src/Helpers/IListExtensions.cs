using System.Collections;

namespace BelriTro.Helpers
{
    /// <summary>
    /// リスト要素
    /// </summary>
    public static class IListExtensions
    {
        /// <summary>
        /// 要素が空かどうか
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(this IList collection)
        {
            // Null and zero-count collections are treated the same.
            return collection == null || collection.Count == 0;
        }
    }
}
