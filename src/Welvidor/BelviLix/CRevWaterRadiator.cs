/*
 * Specializes CRevRadiator only by part class. After the radiator constructor sets its classes,
 * this constructor overwrites the part class with the water radiator id. Disposal follows the base
 * pattern, running releaseResources before base disposal.
 */
using Autodesk.Revit.DB;
using CQpd;
using Welvidor.BelviLix.Common;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    public class CRevWaterRadiator : CRevRadiator
    {
        public CRevWaterRadiator()
        {
            bool flag = false;
            try
            {
                // Runs after the CRevRadiator constructor, so this value replaces PID_RADIATOR,
                // while attached product class 303 stays.
                classification.partClassId = partClassId.PID_WATER_RADIATOR;
                GC.KeepAlive(this);
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        private void releaseResources()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    this.releaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
