using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DalneNex.Connect.Common.Data;

namespace DalneNex.Connect.Revit;

/// <summary>
/// Joins each feature to the command that runs it: a command class carries its feature info in a
/// static property, and the hub writes the command type into that info.
/// </summary>
public class FeatureHub
{
	public static void Initialize(string featureInfoPropertyName, Type commandType, IEnumerable<Assembly> assemblies)
	{
		foreach (Type type in assemblies.SelectMany(GetLoadableTypes).Where(t => !t.IsAbstract && IsAssignable(commandType, t)))
		{
			PropertyInfo property = type.GetProperty(featureInfoPropertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			if (property?.GetValue(null) is ConnectFeatureInfo info)
			{
				info.CommandType = type;
			}
		}
	}

	/// <summary>
	/// A type whose own types cannot be loaded (such as a view's closure class where the WPF
	/// assemblies are missing) is no command.
	/// </summary>
	private static bool IsAssignable(Type commandType, Type type)
	{
		try
		{
			return commandType.IsAssignableFrom(type);
		}
		catch (TypeLoadException)
		{
			return false;
		}
	}

	private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
	{
		try
		{
			return assembly.GetTypes();
		}
		catch (ReflectionTypeLoadException ex)
		{
			return ex.Types.Where(t => t != null);
		}
	}
}
