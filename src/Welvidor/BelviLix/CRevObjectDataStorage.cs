/*
 * Persists object settings as name/value strings in a CRevElementSettings set and reads them back
 * with type checking. Derived classes get a settings set from initForWrite or initForRead, which
 * differ only in the flag they pass to initCommon, then call the writeValue and readValue
 * overloads for each setting. Every value is stored as text: booleans as "1" or "0", integers in
 * the current culture, and floating-point values in the invariant culture. Every reader takes its
 * target by ref and returns false without touching it when the setting is missing or cannot be
 * parsed, so the value the caller preset acts as the default.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Базовый класс для сохранения/загрузки настроек объекта
	/// </summary>
	public abstract partial class CRevObjectDataStorage
	{
		//////////////////////////////////////////////////////////
		// Basic methods
		//////////////////////////////////////////////////////////

		/// <summary>
		/// Общая часть инициализации
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="storageName"></param>
		/// <param name="objName"></param>
		/// <returns></returns>
		protected static CRevElementSettings initForWrite(Document doc, string storageName, string objName)
		{
			return initCommon(doc, storageName, objName, true);

		}



		protected static CRevElementSettings initForRead(Document doc, string storageName, string objName)
		{
			return initCommon(doc, storageName, objName, false);
		}



		/// <summary>
		/// Имя хранилища по умолчанию
		/// </summary>
		/// <returns></returns>
		protected static string getDefaultStorageName()
		{
			return ("MC Object Storage");
		}



		//////////////////////////////////////////////////////////
		// Writing settings to setting set

		protected static void writeValue(CRevElementSettings settings,
										string name,
										[MarshalAs(UnmanagedType.U1)] bool value)
		{
			// Booleans are stored as integers so the bool reader can reuse the Int32 reader; true
			// becomes "1".
			int val = value ? (1) : (0);
			settings.setValue(name, val.ToString());
		}



		static protected void writeValue(CRevElementSettings settings,
										string name,
										Int16 value)
		{
			settings.setValue(name, value.ToString());
		}



		static protected void writeValue(CRevElementSettings settings,
										string name,
										Int32 value)
		{
			settings.setValue(name, value.ToString());
		}



		static protected void writeValue(CRevElementSettings settings,
																	string name, float value)
		{
			// The invariant culture fixes the decimal point, so 1.5 is stored as "1.5" in any
			// locale and matches the invariant parse in the float reader.
			settings.setValue(name, value.ToString(CultureInfo.InvariantCulture));
		}



		static protected void writeValue(CRevElementSettings settings,
																	string name, double value)
		{
			settings.setValue(name, value.ToString(CultureInfo.InvariantCulture));
		}



		static protected unsafe void writeValue(CRevElementSettings settings,
										string name,
										CWsz* value)
		{

			// The native wide string is copied into a managed string and stored through the string
			// overload.
			writeValue(settings, name, new string(NativeStrings.toWideChars(value)));
		}



		static protected void writeValue(CRevElementSettings settings,
										string name,
										string value)
		{
			settings.setValue(name, value);
		}

		///////////////////////////////////////////////////////////////////
		// Reading settings from setting set

		[return: MarshalAs(UnmanagedType.U1)]
		static protected bool readValue(CRevElementSettings settings,
										string name,
										ref bool value)
		{
			int iVal = 0;
			// Any nonzero stored integer reads as true, so "2" or "-1" give true and "0" gives
			// false; text such as "true" fails to parse and leaves value unchanged.
			if (readValue(settings, name, ref iVal))
			{
				value = (0 != iVal);
				return (true);
			}
			return (false);
		}



		[return: MarshalAs(UnmanagedType.U1)]
		static protected bool readValue(CRevElementSettings settings,
										string name,
										ref Int16 value)
		{
			if (!settings.hasSetting(name)) return (false);

			string v = settings.value(name);
			// For numbers an empty stored value counts as missing, unlike the string reader below.
			if (string.IsNullOrEmpty(v)) return (false);

			Int16 val = 0;
			// Int16.TryParse rejects text outside -32768..32767, so "40000" returns false instead
			// of wrapping.
			if (!Int16.TryParse(v, out val)) return (false);

			value = val;
			return (true);
		}



		[return: MarshalAs(UnmanagedType.U1)]
		static protected bool readValue(CRevElementSettings settings,
										string name,
										ref Int32 value)
		{
			if (!settings.hasSetting(name)) return (false);

			string v = settings.value(name);
			if (string.IsNullOrEmpty(v)) return (false);

			Int32 val = 0;
			if (!Int32.TryParse(v, out val)) return (false);

			value = val;
			return (true);
		}



		[return: MarshalAs(UnmanagedType.U1)]
		static protected bool readValue(CRevElementSettings settings,
																	string name, ref float value)
		{
			if (!settings.hasSetting(name)) return (false);

			string v = settings.value(name);
			if (string.IsNullOrEmpty(v)) return (false);

			float val = float.NaN;
			if (!float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out val)) return (false);
			// NaN is rejected even though it parses, so a NaN written as "NaN" reads back as a
			// failure; infinities are accepted.
			if (double.IsNaN(val)) return (false);

			value = val;
			return (true);
		}



		[return: MarshalAs(UnmanagedType.U1)]
		static protected bool readValue(CRevElementSettings settings,
																	string name, ref double value)
		{
			if (!settings.hasSetting(name)) return (false);

			string v = settings.value(name);
			if (string.IsNullOrEmpty(v)) return (false);

			double val = double.NaN;
			if (!double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out val)) return (false);
			if (double.IsNaN(val)) return (false);

			value = val;
			return (true);
		}



		[return: MarshalAs(UnmanagedType.U1)]
		static protected bool readValue(CRevElementSettings settings,
										string name,
										ref string value)
		{
			// Unlike the numeric readers, an existing but empty value is returned as it is and
			// counts as success.
			if (!settings.hasSetting(name)) return (false);

			value = settings.value(name);
			return (true);
		}

	};
}
