/*
 * Joins a sequence into one string with a separator, and can first map each element through a
 * converter.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BelriTro.Helpers
{
    /// <summary>
    /// 要素配列
    /// </summary>
    public static class IEnumerableExtentions
    {
        /// <summary>
        /// 指定した文字列で連結した文字列を作成
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="values"></param>
        /// <param name="separator"></param>
        /// <param name="converter"></param>
        /// <returns></returns>
        public static string JoinString<T>(this IEnumerable<T> values, string separator, Func<T, string> converter = null)
        {
            if (converter != null)
            {
                List<string> convertedValues = new List<string>();

                foreach (T x in values)
                {
                    // The converter runs once per element in enumeration order, and a null result
                    // becomes an empty segment in the joined string.
                    convertedValues.Add(converter(x));
                }

                return string.Join(separator, convertedValues);
            }

            // Without a converter, string.Join uses each element's ToString, and null elements
            // become empty segments.
            return string.Join(separator, values);
        }
    }
}
