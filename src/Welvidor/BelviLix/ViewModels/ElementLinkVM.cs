/*
 * Shared base for modeless element-linking windows, holding error and question state bound to the
 * view and helpers for parameter link ids. GetUsedIds collects the numeric ids already taken by
 * linked pairs. CheckParameterIdConflict asks whether to keep a clashing id or take the next free
 * one. HandleLinkError turns a link error code into a message or a yes/no question, shown through
 * bound flags while the window is in use and through direct message boxes otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features.Electrical;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System.Windows;

namespace Welvidor.BelviLix.ViewModels
{
    abstract class ElementLinkVM : ModelessWindowVM
    {
        #region Public Properties
        public bool ShowErrorMessage
        {
            get { return PropertyValue(() => ShowErrorMessage); }
            set { SetPropertyValue(() => ShowErrorMessage, value); }
        }

        public bool ShowErrorQuestion
        {
            get { return PropertyValue(() => ShowErrorQuestion); }
            set { SetPropertyValue(() => ShowErrorQuestion, value); }
        }

        public string ErrorMessage
        {
            get { return PropertyValue(() => ErrorMessage); }
            set { SetPropertyValue(() => ErrorMessage, value); }
        }

        public MessageBoxResult ErrorQuestionResult
        {
            get { return PropertyValue(() => ErrorQuestionResult); }
            set { SetPropertyValue(() => ErrorQuestionResult, value); }
        }

        /// <summary>
        /// May be null, in which case link errors show nothing and HandleLinkError returns false.
        /// </summary>
        public ILinkErrorTextTranslator ErrorTextTranlator
        {
            get;
            set;
        }

        public bool IsWindowEnabled
        {
            get { return PropertyValue(() => IsWindowEnabled); }
            set { SetPropertyValue(() => IsWindowEnabled, value); }
        }

        #endregion

        #region Construction
        protected ElementLinkVM(ILinkErrorTextTranslator translator)
        {
            ErrorTextTranlator = translator;
            IsWindowEnabled = true;
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// An empty or unparsable edited id is logged and treated as 0, so it is checked against
        /// the set like any other number.
        /// </summary>
        protected void CheckParameterIdConflict(LinkedElementItemVM item, ISet<int> oldParamIds)
        {
            int paramId = 0;

            try
            {
                if (!String.IsNullOrEmpty(item.EditedParameterLinkId))
                {
                    paramId = System.Convert.ToInt32(item.EditedParameterLinkId);
                }
            }
            catch (OverflowException)
            {
                MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Too big value");
            }
            catch (FormatException)
            {
                MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Value is not number.");
            }

            // Check, that we could reuse the original param ID.
            if (oldParamIds.Contains(paramId))
            {
                ErrorMessage = CRevString.localStr(72172, "The number already exist, do you want to use it anyway? If the answer is \"no\", then next free number is used.");
                // Pulsing the flag true then false signals the view to ask the question;
                // ErrorQuestionResult is read right after, so the answer must be written back
                // during that pulse.
                ShowErrorQuestion = true;
                ShowErrorQuestion = false;
                // Only an explicit No replaces the id; Yes or any other result keeps the clashing
                // value.
                if (ErrorQuestionResult == MessageBoxResult.No)
                {
                    // Get a free Id
                    int freeId = ConnectionNodeLink.FetchNextFreeId(oldParamIds);
                    // ConnectionNodeLink.FetchNextFreeId picks the replacement from the same set
                    // of used ids.
                    item.EditedParameterLinkId = freeId.ToString();
                }
            }
        }

        /// <summary>
        /// Gathers the ids of both items in every pair except ignorePair, which is matched with
        /// Equals and may be null to include all pairs. Empty ids are skipped, and unparsable ones
        /// are logged and skipped. Duplicates collapse, so pairs with ids 3 and 5 and with 5 and
        /// none give {3, 5}.
        /// </summary>
        protected HashSet<int> GetUsedIds(List<LinkedElementPairItemVM> linkedItems, LinkedElementPairItemVM ignorePair)
        {
            HashSet<int> usedIds = new HashSet<int>();

            foreach (LinkedElementPairItemVM addedPair in linkedItems)
            {
                if (ignorePair == null || !ignorePair.Equals(addedPair))
                {
                    try
                    {
                        if (!String.IsNullOrEmpty(addedPair.FirstLinkItem.ParameterLinkId))
                        {
                            int paramId = System.Convert.ToInt32(addedPair.FirstLinkItem.ParameterLinkId);
                            usedIds.Add(paramId);
                        }

                    }
                    catch (OverflowException)
                    {
                        MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Too big value");
                    }
                    catch (FormatException)
                    {
                        MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Value is not number.");
                    }

                    try
                    {
                        if (!String.IsNullOrEmpty(addedPair.SecondLinkItem.ParameterLinkId))
                        {
                            int paramId = System.Convert.ToInt32(addedPair.SecondLinkItem.ParameterLinkId);
                            usedIds.Add(paramId);
                        }
                    }
                    catch (OverflowException)
                    {
                        MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Too big value");
                    }
                    catch (FormatException)
                    {
                        MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Value is not number.");
                    }
                }

            }

            return usedIds;
        }

        /// <summary>
        /// Returns false for an error message or a missing translator, the user's answer for a
        /// question, and true for any other code.
        /// </summary>
        protected bool HandleLinkError(LinkErrorCodes errorCode)
        {
            return ShowLinkErrorMessage(errorCode);
        }
        #endregion

        #region Private Methods
        private bool ShowLinkErrorMessage(LinkErrorCodes errorCode)
        {
            if (ErrorTextTranlator == null)
            {
                return false;
            }

            string errorText = ErrorTextTranlator.GetErrorText(errorCode);
            ErrorMessage = errorText;
            // While the window is in use, the text is shown by pulsing bound flags and the answer
            // is read from ErrorQuestionResult; otherwise plain message boxes show the already
            // translated text.
            if (InUse)
            {
                if (errorCode == LinkErrorCodes.ERROR_MESSAGE)
                {
                    ShowErrorMessage = true;
                    ShowErrorMessage = false;
                    return false;
                }
                else if (errorCode == LinkErrorCodes.QUESTION_MESSAGE)
                {
                    ShowErrorQuestion = true;
                    ShowErrorQuestion = false;
                    return ErrorQuestionResult == MessageBoxResult.Yes ? true : false;
                }
            }
            else
            {
                if (errorCode == LinkErrorCodes.ERROR_MESSAGE)
                {
                    CRevUIUtils.errMsg(CommonTxtId.NO_LOCALIZATION, errorText);
                    return false;
                }
                else if (errorCode == LinkErrorCodes.QUESTION_MESSAGE)
                {
                    return CRevUIUtils.yesNoMsg(CommonTxtId.NO_LOCALIZATION, errorText);
                }
            }

            return true;
        }
        #endregion
    }
}
