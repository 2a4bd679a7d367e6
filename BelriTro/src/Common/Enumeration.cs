/*
 * Base for class-style enumerations. Each subclass exposes its values as public static fields
 * holding an Id and a Name. FindById reflects over those fields, compares Ids with ordinal string
 * equality, and returns null when none match. GetMessage uses a value's Name as a resource key.
 */
using System.Linq;
using System.Reflection;
using BelriTro.Helpers;

namespace BelriTro.Common
{
    /// <summary>
    /// IDと名前を持つ列挙クラスの基底
    /// </summary>
    public abstract class Enumeration
    {
        protected Enumeration(string id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>ID</summary>
        public string Id { get; }

        /// <summary>名前</summary>
        public string Name { get; }
    }

    /// <summary>
    /// 列挙クラスの拡張メソッド
    /// </summary>
    public static class EnumerationExtensions
    {
        /// <summary>
        /// IDから列挙クラスの値を返します（無い場合はnull）
        /// </summary>
        public static T FindById<T>(this string id) where T : Enumeration
            => typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(x => x.GetValue(null))
                .OfType<T>()
                .FirstOrDefault(x => x.Id == id);

        /// <summary>
        /// メンテナンスエラーのメッセージを返します
        /// </summary>
        public static string GetMessage(this MentenanceErrorType type) => ResourceUtils.GetResx(type.Name);
    }
}
