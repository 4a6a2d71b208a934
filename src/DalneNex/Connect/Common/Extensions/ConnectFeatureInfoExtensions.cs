/*
 * Copies, by reflection, every public instance property that has both a public getter and a public
 * setter from one ConnectFeatureInfo onto another. The property list is computed once.
 */
using DalneNex.Connect.Common.Data;
using System.Linq;
using System.Reflection;

namespace DalneNex.Connect.Common.Extensions
{
    public static class ConnectFeatureInfoExtensions
    {
        /// <summary>
        /// Includes the inherited public FeatureData properties. Properties without a public
        /// setter, such as ClassName and HasFeatureGroup, are left out.
        /// </summary>
        private static PropertyInfo[] Properties { get; } = typeof(ConnectFeatureInfo).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(pi => pi.GetGetMethod() != null && pi.GetSetMethod() != null).ToArray();

        public static void ApplyChanges(this ConnectFeatureInfo info, ConnectFeatureInfo other)
        {
            foreach (var propertyInfo in Properties)
            {
                // A shallow copy: reference values end up shared by both objects, and nulls
                // overwrite existing values.
                propertyInfo.SetValue(info, propertyInfo.GetValue(other));
            }
        }
    }
}
