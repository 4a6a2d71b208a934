/*
 * Presents one electrical connection node as a list item. Refresh copies display text, power and
 * symbol from the attached node and sets the status message. The Message setter derives the OK,
 * warning and error flags from either Result or the node's own status type. When Result is empty,
 * the node's status and pending action drive the view and the Apply checkbox; otherwise the
 * localized result text replaces them, and Apply is hidden and cleared. Changes to Apply are
 * reported through ApplyChangedAction.
 */
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Electrical;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Utils;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.Views;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.ViewModels
{
    class ElecConnNodeVM : SimpleItemVM<ElecConnNode>
    {
        #region Externally Changeable Properties
        /// <summary>
        /// Called with the new value each time Apply is set; null means no callback.
        /// </summary>
        public Action<bool> ApplyChangedAction { get; set; }
        /// <summary>
        /// The Message setter and Refresh both read this, so it must not be null; the constructor
        /// sets it to CRevResultMessage.empty before the first Refresh.
        /// </summary>
        public CRevResultMessage Result { get; set; }
        #endregion

        #region Data Bound Properties
        public string NodeName
        {
            get
            {
                return PropertyValue<string>();
            }
            set
            {
                SetPropertyValue<string>(value);
            }
        }

        public string NodeDescription
        {
            get
            {
                return PropertyValue<string>();
            }
            set
            {
                SetPropertyValue<string>(value);
            }
        }

        public string HostName
        {
            get
            {
                return PropertyValue<string>();
            }
            set
            {
                SetPropertyValue<string>(value);
            }
        }

        public string HostDescription
        {
            get
            {
                return PropertyValue<string>();
            }
            set
            {
                SetPropertyValue<string>(value);
            }
        }

        public string ObjectId
        {
            get
            {
                return PropertyValue<string>();
            }
            set
            {
                SetPropertyValue<string>(value);
            }
        }

        public string Power
        {
            get
            {
                return PropertyValue<string>();
            }
            set
            {
                SetPropertyValue<string>(value);
            }
        }

        public System.Drawing.Image NodeSymbol
        {
            get
            {
                return PropertyValue<System.Drawing.Image>();
            }
            set
            {
                SetPropertyValue<System.Drawing.Image>(value);
            }
        }

        /// <summary>
        /// The setter stores the text, then clears all three flags and sets at most one. For
        /// example, an empty Result with an Error status type gives MessageError true, while a
        /// non-empty Result that is neither warning nor error gives MessageOK true. With an empty
        /// Result, no flag marks the OK case.
        /// </summary>
        public string Message
        {
            get
            {
                return PropertyValue<string>();
            }
            set
            {
                SetPropertyValue<string>(value);

                MessageOK = false;
                MessageWarning = false;
                MessageError = false;
                if (Result.isEmpty)
                {
                    if (Attachment.StatusResultType == CRevResultMessage.ResultType.Warning)
                    {
                        MessageWarning = true;
                    }
                    else if (Attachment.StatusResultType == CRevResultMessage.ResultType.Error)
                    {
                        MessageError = true;
                    }
                }
                else
                {
                    MessageOK = false;
                    MessageWarning = false;
                    MessageError = false;
                    if (Result.isWarning)
                    {
                        MessageWarning = true;
                    }
                    else if (Result.isError)
                    {
                        MessageError = true;
                    }
                    else
                    {
                        MessageOK = true;
                    }

                }
            }
        }

        public string Action
        {
            get
            {
                return PropertyValue<string>();
            }
            set
            {
                SetPropertyValue<string>(value);
            }
        }

        /// <summary>
        /// The callback runs on every assignment after the value is stored, whether or not it
        /// changed; during construction it is still null, so nothing is reported.
        /// </summary>
        public bool Apply
        {
            get
            {
                return PropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);

                if (ApplyChangedAction != null)
                    ApplyChangedAction(value);
            }
        }

        public bool IsApplyVisible
        {
            get
            {
                return PropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        public bool MessageOK
        {
            get
            {
                return PropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        public bool MessageWarning
        {
            get
            {
                return PropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        public bool MessageError
        {
            get
            {
                return PropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Result must be assigned before Refresh, because Refresh sets Message, whose setter reads
        /// Result. With an empty Result, a node that has an action shows Apply, checked unless its
        /// status is remove.
        /// </summary>
        public ElecConnNodeVM(ElecConnNode nodeObject) : base(nodeObject)
        {
            IsApplyVisible = false;
            Apply = false;
            Result = CRevResultMessage.empty;

            Refresh();

            if (Result.isEmpty)
            {
                if (!string.IsNullOrEmpty(Attachment.Action))
                {
                    IsApplyVisible = true;
                    if (!Attachment.IsStatusRemove)
                        Apply = true;
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Does nothing without an attachment. A deleted node keeps the previously shown fields,
        /// but its message, action and Apply state are still updated from the node or from Result.
        /// </summary>
        public void Refresh()
        {
            if (Attachment == null)
                return;

            if (!Attachment.IsNodeDeleted)
            {
                Attachment.Refresh();

                Text1 = Attachment.ProjectName;
                Text2 = Attachment.LevelName;
                Text3 = Attachment.LinkedElemCategory;
                Text4 = Attachment.SystemType;
                NodeName = Attachment.Name;
                NodeDescription = Attachment.Description;
                HostName = Attachment.LinkedElemTypeName;
                HostDescription = Attachment.LinkedElemDescription;
                ObjectId = Attachment.ObjectId;
                // N0 formats with group separators and no decimals in the current culture, for
                // example 12345 as 12,345 under an English culture.
                Power = Attachment.Power_W.ToString("N0");
                NodeSymbol = Attachment.SymbolImage;
            }

            if (Result.isEmpty)
            {
                Message = Attachment.Status;
                Action = Attachment.Action;

                if (!string.IsNullOrEmpty(Attachment.Action))
                {
                    IsApplyVisible = true;
                    if (!Attachment.IsStatusRemove)
                        Apply = true;
                }
                else
                {
                    IsApplyVisible = false;
                    Apply = false;
                }
            }
            else
            {
                // Result text is looked up by its code, with Result.message as the fallback, and
                // Apply is hidden and cleared so no action is offered.
                Message = CRevString.localStr(Result.code, Result.message);
                IsApplyVisible = false;
                Apply = false;
            }
        }


        #endregion
    }
}
