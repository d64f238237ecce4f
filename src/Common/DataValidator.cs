/*
 * Copies onto target each simple property value of source that differs from target's, and returns
 * the names of the properties it changed. A null target throws ArgumentNullException. Properties
 * are skipped when they are not value types, strings or byte arrays, have no setter, or carry
 * NotMappedAttribute.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Northwind.DAL.Common
{
    /// <summary>
    /// 数据对象比较帮助类
    /// </summary>
    public class DataValidator
    {
        /// <summary>
        /// 把source中与target不同的简单属性值复制到target（EF跟踪的对象），返回修改过的属性名称
        /// </summary>
        public static string[] UpdateDifferent<T>(T target, T source)
        {
            if (target == null) throw new System.ArgumentNullException(nameof(target), "target record not found");
            List<string> changed = new List<string>();
            foreach (var pi in typeof(T).GetProperties())
            {
                var type = pi.PropertyType;
                bool scalar = type.IsValueType || type == typeof(string) || type == typeof(byte[]);
                if (!scalar || !pi.CanWrite || pi.IsDefined(typeof(NotMappedAttribute), true)) continue;

                object oldValue = pi.GetValue(target, null);
                object newValue = pi.GetValue(source, null);
                if (Equals(oldValue, newValue)) continue;
                // Equals compares arrays by reference, so byte arrays with the same contents, such
                // as {1,2} and {1,2}, are caught here and are not copied.
                if (oldValue is byte[] oldBytes && newValue is byte[] newBytes && oldBytes.SequenceEqual(newBytes)) continue;

                pi.SetValue(target, newValue, null);
                changed.Add(pi.Name);
            }
            return changed.ToArray();
        }
    }
}
