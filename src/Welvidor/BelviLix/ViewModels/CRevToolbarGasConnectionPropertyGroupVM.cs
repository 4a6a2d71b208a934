/*
 * Extends the connection property group with gas items: given power, given flow, required pressure
 * and a higher-heating-value flag. The constructor runs after the base constructor and adds an
 * item for each of these that the connection provides. mergeProperties first lets the base class
 * merge the shared items. It then fills any gas item that is still zero or false from another gas
 * group.
 */
using System;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix.ViewModels
{
    internal class CRevToolbarGasConnectionPropertyGroupVM : CRevToolbarConnectionPropertyGroupVM
    {
        public CRevToolbarGasConnectionPropertyGroupVM(CRevProductConnection con)
            : base(con)
        {
            // Items are appended in the order power, flow, pressure, heating-value flag. A
            // connection property that is null gets no item, and mergeProperties skips any null
            // accessor.
            if (con.givenPower != null)
            {
                givenPower = new CRevToolbarSimplePropertyItemVM(con.document, con.givenPower);
                givenPower.groupName = con.groupName;
                m_items.Add(givenPower);
            }

            if (con.givenFlow != null)
            {
                givenFlow = new CRevToolbarSimplePropertyItemVM(con.document, con.givenFlow);
                givenFlow.groupName = con.groupName;
                m_items.Add(givenFlow);
            }

            if (con.requiredPressure != null)
            {
                requiredPressure = new CRevToolbarSimplePropertyItemVM(con.document, con.requiredPressure);
                requiredPressure.groupName = con.groupName;
                m_items.Add(requiredPressure);
            }

            if (con.useHigherHeatingValue != null)
            {
                useHigherHeatingValue = new CRevToolbarSimplePropertyItemVM(con.document, con.useHigherHeatingValue);
                useHigherHeatingValue.groupName = con.groupName;
                m_items.Add(useHigherHeatingValue);
            }
            GC.KeepAlive(this);
        }

        public virtual CRevToolbarSimplePropertyItemVM requiredPressure
        {
            get
            {
                var propertyValue = PropertyValue<CRevToolbarSimplePropertyItemVM>("requiredPressure");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("requiredPressure", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM givenPower
        {
            get
            {
                var propertyValue = PropertyValue<CRevToolbarSimplePropertyItemVM>("givenPower");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("givenPower", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM givenFlow
        {
            get
            {
                var propertyValue = PropertyValue<CRevToolbarSimplePropertyItemVM>("givenFlow");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("givenFlow", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM useHigherHeatingValue
        {
            get
            {
                var propertyValue = PropertyValue<CRevToolbarSimplePropertyItemVM>("useHigherHeatingValue");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("useHigherHeatingValue", value);
            }
        }

        /// <summary>
        /// Groups of another connection type are ignored. Because the cast gives the argument the
        /// gas type, overload resolution picks the gas-specific overload below and not this
        /// override, so the call does not recurse.
        /// </summary>
        public override void mergeProperties(CRevToolbarConnectionPropertyGroupVM group2)
        {
            CRevToolbarGasConnectionPropertyGroupVM gasConGroup2 = group2 as CRevToolbarGasConnectionPropertyGroupVM;
            if(gasConGroup2 != null)
                mergeProperties(gasConGroup2);
        }

        public void mergeProperties(CRevToolbarGasConnectionPropertyGroupVM group2)
        {
            // base.mergeProperties calls the base class implementation directly and not the
            // override above, so control does not loop back here.
            base.mergeProperties(group2);

            // A value is taken from group2 only when this group has none yet, meaning zero for
            // numbers and false for the flag. Example: givenPower 0 here and 12.5 in group2 gives
            // 12.5, while 8 here stays 8. A false flag always has copyValues called, even when
            // group2's flag is also false.
            if (requiredPressure != null)
                if (group2.requiredPressure != null)
                    if (requiredPressure.doubleValue.Value == 0)
                        requiredPressure.copyValues(group2.requiredPressure);
            if (givenPower != null)
                if (group2.givenPower != null)
                    if (givenPower.doubleValue.Value == 0)
                        givenPower.copyValues(group2.givenPower);
            if (givenFlow != null)
                if (group2.givenFlow != null)
                    if (givenFlow.doubleValue.Value == 0)
                        givenFlow.copyValues(group2.givenFlow);
            if (useHigherHeatingValue != null)
                if (group2.useHigherHeatingValue != null)
                    if (useHigherHeatingValue.ValueBool == false)
                        useHigherHeatingValue.copyValues(group2.useHigherHeatingValue);
            GC.KeepAlive(this);
        }
    }
}
