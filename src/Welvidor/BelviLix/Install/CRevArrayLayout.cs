/*
 * Holds one layout of devices in an array: a pointer to a point array, row, column and wall
 * distances, a pressure-drop value, an adjustment and a set of warning flags. Callers raise flags
 * with setWarningFlag, test them with hasWarningFlag and turn the set into display text with
 * warningText. Dispose releases the point array through deletePoints. Clone builds a new instance
 * from the same field values.
 */
using System;
using System.Runtime.InteropServices;

using Welvidor;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix.Install
{
	public partial class CRevArrayLayout : ICloneable, IDisposable
	{
		public unsafe CGmPointArray* points;

		public int columnDistance;

		public int rowDistance;

		public int wallDistance;

		public CRevArrayLayout.WarningFlags warningFlags;

		public float dpTot_pa;

		public float adjustment;

		public CRevArrayLayout()
		{
		}

		/// <summary>
		/// Passes the point array to Module1.azca with argument 1 and then nulls the field, so a
		/// second call skips the release.
		/// </summary>
		private unsafe void deletePoints()
		{
			if (this.points != null)
			{
				CGmPointArray* cGmPointArrayPointer = this.points;
				void* pointer;
				if (cGmPointArrayPointer != null)
				{
					pointer = global::Module1.azca(cGmPointArrayPointer, 1);
				}
				else
				{
					pointer = null;
				}
				this.points = null;
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The constructor takes the pointer, the distances and the flags; dpTot_pa and adjustment
		/// are copied afterwards because it does not take them.
		/// </summary>
		public virtual unsafe object Clone()
		{
			CRevArrayLayout cRevArrayLayout = null;
			cRevArrayLayout = new CRevArrayLayout(this.points, this.columnDistance, this.rowDistance, this.wallDistance, this.warningFlags);
			cRevArrayLayout.dpTot_pa = this.dpTot_pa;
			cRevArrayLayout.adjustment = this.adjustment;
			object self = cRevArrayLayout;
			return self;
		}

		/// <summary>
		/// Only the disposing path releases the point array, so Dispose(false) does nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.deletePoints();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Bitwise OR only adds flags and never clears one; setting a flag that is already set
		/// changes nothing.
		/// </summary>
		public void setWarningFlag(CRevArrayLayout.WarningFlags warningFlag)
		{
			this.warningFlags = this.warningFlags | warningFlag;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool hasWarningFlag(CRevArrayLayout.WarningFlags warningFlag)
		{
			bool cRevArrayLayoutWarningFlags = this.warningFlags.HasFlag(warningFlag);
			GC.KeepAlive(this);
			return cRevArrayLayoutWarningFlags;
		}

		/// <summary>
		/// Builds one localized line per raised flag, in a fixed order: device distance, wall
		/// distance, pressure drop, sound. Each line after the first is preceded by
		/// Environment.NewLine. For example, flags 2|8 give the wall text, a newline, then the
		/// sound text. With no flags the result is an empty string, never null.
		/// </summary>
		public string warningText()
		{
			bool flag = true;
			string str = null;
			str = string.Empty;
			if (this.warningFlags.HasFlag(CRevArrayLayout.WarningFlags.wfDistanceBetweenDevices) == flag)
			{
				str = CRevString.localStr(64066, "Distance between devices is outside of the given limits");
			}
			string separator;
			if (this.warningFlags.HasFlag(CRevArrayLayout.WarningFlags.wfDistanceToWall) == flag)
			{
				if (str.Length == 0)
				{
					separator = string.Empty;
				}
				else
				{
					separator = Environment.NewLine;
				}
				str = string.Concat(str, string.Concat(separator, CRevString.localStr(64068, "Distance to wall is outside of the given limits")));
			}
			if (this.warningFlags.HasFlag(CRevArrayLayout.WarningFlags.wfPressureDrop) == flag)
			{
				if (str.Length == 0)
				{
					separator = string.Empty;
				}
				else
				{
					separator = Environment.NewLine;
				}
				str = string.Concat(str, string.Concat(separator, CRevString.localStr(64078, "Pressure drop is out of range")));
			}
			if (this.warningFlags.HasFlag(CRevArrayLayout.WarningFlags.wfSound) == flag)
			{
				if (str.Length == 0)
				{
					separator = string.Empty;
				}
				else
				{
					separator = Environment.NewLine;
				}
				str = string.Concat(str, string.Concat(separator, CRevString.localStr(64076, "Sound level is out of range")));
			}
			GC.KeepAlive(this);
			string cRevArrayLayoutWarningText = str;
			return cRevArrayLayoutWarningText;
		}

		[Flags]
		public enum WarningFlags
		{
			wfNone = 0,
			wfDistanceBetweenDevices = 1,
			wfDistanceToWall = 2,
			wfPressureDrop = 4,
			wfSound = 8
		}
	}
}
