/*
 * The same reflection-based property copy as for ConnectFeatureInfo, but limited to the public
 * get/set properties visible on FeatureData. Properties that only derived types add are not
 * copied.
 */
using RenriRix.Data;
using System.Linq;
using System.Reflection;

namespace DalneNex.Connect.Common.Extensions
{
    public static class FeatureDataExtensions
    {
        private static PropertyInfo[] Properties { get; } = typeof(FeatureData).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(pi => pi.GetGetMethod() != null && pi.GetSetMethod() != null).ToArray();

        public static void ApplyChanges(this FeatureData info, FeatureData other)
        {
            foreach (var propertyInfo in Properties)
            {
                // Values from other overwrite those on info, nulls included, and reference values
                // become shared.
                propertyInfo.SetValue(info, propertyInfo.GetValue(other));
            }
        }
    }
}
