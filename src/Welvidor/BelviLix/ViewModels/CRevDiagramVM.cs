/*
 * View model for a dialog where the user edits a curve as an ordered list of (X, Y) point rows
 * plus min/max limits for both axes, and sees it redrawn as an image. init copies labels, limits
 * and points from m_dialogData into the bound properties and hooks each point's change event.
 * Point edits flow through onDiagramPointValueChanged into validateDiagramPoints, which sets
 * per-point error flags, and then into drawPicture. isValid only reads the limit fields and those
 * stored flags, so validation has to run before it is queried. The two restorable string
 * properties save the point columns as ';'-joined text and rebuild the rows from that text.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Data;
using Welvidor.BelviLix;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public partial class CRevDiagramVM : WindowVM
    {
        /// <summary>
        /// Backing list of point rows; init appends to it and updateDiagramPointNumber grows or
        /// shrinks it from the end, so it must exist before either runs.
        /// </summary>
        private ObservableCollection<CRevDiagramPointItemVM> m_diagramPoints;
        private CRevDiagramDialogData m_dialogData;
        /// <summary>
        /// While true, both change handlers return at once without revalidating or redrawing.
        /// </summary>
        private bool m_selfChange;

        /// <summary>
        /// Checked by the limit checks and by point validation; when false, any value below zero is
        /// an error.
        /// </summary>
        public bool allowNegativePointValues { get; set; }
        /// <summary>
        /// Passed to every point row created here, so both formats must be set before init or the
        /// restorable setters run.
        /// </summary>
        public string stringRepresentationFormatX { get; set; }
        public string stringRepresentationFormatY { get; set; }


        public RelayCommand addPointCmd { get; set; }
        public RelayCommand deletePointCmd { get; set; }

        public virtual System.Windows.Media.Imaging.BitmapSource pressureDropCurveImage
        {
            get
            {
                return PropertyValue<System.Windows.Media.Imaging.BitmapSource>("pressureDropCurveImage");
            }
            set
            {
                SetPropertyValue<System.Windows.Media.Imaging.BitmapSource>("pressureDropCurveImage", value);
            }
        }

        public virtual ListCollectionView diagramPoints
        {
            get
            {
                return PropertyValue<ListCollectionView>("diagramPoints");
            }
            set
            {
                SetPropertyValue<ListCollectionView>("diagramPoints", value);
            }
        }

        /// <summary>
        /// The getter writes each X text followed by ';', so three points give "1;2;5;" with a
        /// trailing separator.
        /// </summary>
        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public string restorabledDiagramXValues
        {
            get
            {
                string strValues = string.Empty;
                foreach (CRevDiagramPointItemVM valuePoint in m_diagramPoints)
                {
                    strValues += valuePoint.valueText1 + ";";
                }

                return strValues;
            }
            set
            {
                // Splitting the trailing-separator form gives one empty entry more than there are
                // values: "1;2;5;" yields four entries and three points.
                string[] values = value.Split(';');
                int valueIndex = 0;

                // Text without a trailing ';' loses its last value: "1;2" gives one point holding
                // "1". An empty string gives zero points.
                int newNumberOfPoints = values.Length - 1;

                // Resizes the list before filling it; rows added here are empty until a value is
                // assigned.
                updateDiagramPointNumber(newNumberOfPoints);


                foreach (CRevDiagramPointItemVM valuePoint in m_diagramPoints)
                {
                    if (valueIndex >= values.Length)
                    {
                        break;
                    }
                    valuePoint.valueText1 = values[valueIndex++];
                }
                drawPicture();
            }


        }

        /// <summary>
        /// Same format and resize rules as the X column. When X and Y are restored one after the
        /// other, the count from the later one decides the final number of rows.
        /// </summary>
        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public string restorabledDiagramYValues
        {
            get
            {
                string strValues = string.Empty;
                foreach (CRevDiagramPointItemVM valuePoint in m_diagramPoints)
                {
                    strValues += valuePoint.valueText2 + ";";
                }

                return strValues;
            }
            set
            {
                string[] values = value.Split(';');
                int valueIndex = 0;

                int newNumberOfPoints = values.Length - 1;
                updateDiagramPointNumber(newNumberOfPoints);

                foreach (CRevDiagramPointItemVM valuePoint in m_diagramPoints)
                {
                    if (valueIndex >= values.Length)
                    {
                        break;
                    }
                    valuePoint.valueText2 = values[valueIndex++];
                }
                drawPicture();
            }

        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual InputFieldVM<double> minX
        {
            get
            {
                return PropertyValue<InputFieldVM<double>>("minX");
            }
            set
            {
                SetPropertyValue<InputFieldVM<double>>("minX", value);
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual InputFieldVM<double> maxX
        {
            get
            {
                return PropertyValue<InputFieldVM<double>>("maxX");
            }
            set
            {
                SetPropertyValue<InputFieldVM<double>>("maxX", value);
            }
        }
        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual InputFieldVM<double> minY
        {
            get
            {
                return PropertyValue<InputFieldVM<double>>("minY");
            }
            set
            {
                SetPropertyValue<InputFieldVM<double>>("minY", value);
            }
        }
        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual InputFieldVM<double> maxY
        {
            get
            {
                return PropertyValue<InputFieldVM<double>>("maxY");
            }
            set
            {
                SetPropertyValue<InputFieldVM<double>>("maxY", value);
            }
        }
        public virtual string diagramImageGroupBoxText
        {
            get
            {
                return PropertyValue<string>("diagramImageGroupBoxText");
            }
            set
            {
                SetPropertyValue<string>("diagramImageGroupBoxText", value);
            }
        }
        public virtual string diagramImageLabelX
        {
            get
            {
                return PropertyValue<string>("diagramImageLabelX");
            }
            set
            {
                SetPropertyValue<string>("diagramImageLabelX", value);
            }
        }
        public virtual string diagramImageLabelY
        {
            get
            {
                return PropertyValue<string>("diagramImageLabelY");
            }
            set
            {
                SetPropertyValue<string>("diagramImageLabelY", value);
            }
        }
        public virtual string diagramUnitX
        {
            get
            {
                return PropertyValue<string>("diagramUnitX");
            }
            set
            {
                SetPropertyValue<string>("diagramUnitX", value);
            }
        }
        public virtual string diagramUnitY
        {
            get
            {
                return PropertyValue<string>("diagramUnitY");
            }
            set
            {
                SetPropertyValue<string>("diagramUnitY", value);
            }
        }


        public virtual string diagramLimitMinX
        {
            get
            {
                return PropertyValue<string>("diagramLimitMinX");
            }
            set
            {
                SetPropertyValue<string>("diagramLimitMinX", value);
            }
        }
        public virtual string diagramLimitMinY
        {
            get
            {
                return PropertyValue<string>("diagramLimitMinY");
            }
            set
            {
                SetPropertyValue<string>("diagramLimitMinY", value);
            }
        }
        public virtual string diagramLimitMaxX
        {
            get
            {
                return PropertyValue<string>("diagramLimitMaxX");
            }
            set
            {
                SetPropertyValue<string>("diagramLimitMaxX", value);
            }
        }
        public virtual string diagramLimitMaxY
        {
            get
            {
                return PropertyValue<string>("diagramLimitMaxY");
            }
            set
            {
                SetPropertyValue<string>("diagramLimitMaxY", value);
            }
        }
        public virtual string diagramPointColumnX
        {
            get
            {
                return PropertyValue<string>("diagramPointColumnX");
            }
            set
            {
                SetPropertyValue<string>("diagramPointColumnX", value);
            }
        }
        public virtual string diagramPointColumnY
        {
            get
            {
                return PropertyValue<string>("diagramPointColumnY");
            }
            set
            {
                SetPropertyValue<string>("diagramPointColumnY", value);
            }
        }
        public virtual bool isEnabled
        {
            get
            {
                return PropertyValue<bool>("isEnabled");
            }
            set
            {
                SetPropertyValue<bool>("isEnabled", value);
                validateAllControls();
            }
        }

        /// <summary>
        /// Reads the IsValueValid flags of the four limit fields and the point error flags as they
        /// stand; nothing here revalidates, so call validateAllControls first to get a current
        /// answer.
        /// </summary>
        public bool isValid
        {
            get
            {
                if (!minX.IsValueValid)
                {
                    return false;
                }

                if (!maxX.IsValueValid)
                {
                    return false;
                }

                if (!minY.IsValueValid)
                {
                    return false;
                }

                if (!maxY.IsValueValid)
                {
                    return false;
                }
                if (!isDiagramPointValid())
                {
                    return false;
                }


                return true;
            }
        }

        /// <summary>
        /// Resets and rechecks the point errors, then enables or disables the four limit inputs to
        /// match isEnabled and forces them to validate. The isEnabled setter calls this, so
        /// toggling the dialog refreshes every error display.
        /// </summary>
        public void validateAllControls()
        {
            validateDiagramPoints();

            if (!isEnabled)
            {
                minX.IsEnabled = false;
                minY.IsEnabled = false;
                maxX.IsEnabled = false;
                maxY.IsEnabled = false;
            }
            else
            {
                minX.IsEnabled = true;
                minY.IsEnabled = true;
                maxX.IsEnabled = true;
                maxY.IsEnabled = true;
            }

            minX.ForceValidation();
            minY.ForceValidation();
            maxX.ForceValidation();
            maxY.ForceValidation();
        }


        /// <summary>
        /// Requires m_dialogData and m_diagramPoints to be set and the format strings to be
        /// assigned. Points are appended, so calling this twice doubles the rows.
        /// </summary>
        protected void init()
        {
            diagramImageGroupBoxText = m_dialogData.imageData.diagramImageGroupBoxText;
            diagramImageLabelX = m_dialogData.imageData.diagramImageLabelXText;
            diagramImageLabelY = m_dialogData.imageData.diagramImageLabelYText;

            // The limits get their values here; the unit texts below become the labels of these
            // input fields.
            minX.Value = m_dialogData.limitData.minX;
            maxX.Value = m_dialogData.limitData.maxX;
            minY.Value = m_dialogData.limitData.minY;
            maxY.Value = m_dialogData.limitData.maxY;

            minX.LabelString = m_dialogData.limitData.diagramUnitXText;
            maxX.LabelString = m_dialogData.limitData.diagramUnitXText;
            minY.LabelString = m_dialogData.limitData.diagramUnitYText;
            maxY.LabelString = m_dialogData.limitData.diagramUnitYText;

            diagramLimitMinX = m_dialogData.limitData.diagramLimitMinXText;
            diagramLimitMaxX = m_dialogData.limitData.diagramLimitMaxXText;

            diagramLimitMinY = m_dialogData.limitData.diagramLimitMinYText;
            diagramLimitMaxY = m_dialogData.limitData.diagramLimitMaxYText;

            CRevDiagramPointItemVM pointVM;
            foreach (CRevDiagramPoint point in m_dialogData.pointsData.points)
            {
                pointVM = new CRevDiagramPointItemVM(point.value1, point.value2, stringRepresentationFormatX, stringRepresentationFormatY);
                // Without this subscription, editing a loaded point would not trigger validation
                // or a redraw.
                pointVM.valueChanged += onDiagramPointValueChanged;
                m_diagramPoints.Add(pointVM);
            }

            diagramPointColumnX = m_dialogData.pointsData.diagramPointColumnXText;
            diagramPointColumnY = m_dialogData.pointsData.diagramPointColumnYText;

            drawPicture();
        }

        /// <summary>
        /// While the dialog is disabled, every value passes with an empty error. Otherwise the
        /// argument is checked only for sign, and the range rule uses the current minX and maxX
        /// fields. With minX 10 and maxX 10, any value fails, because min must be strictly smaller
        /// than max.
        /// </summary>
        protected bool checkXLimit(double val, ref string err)
        {
            if (!isEnabled)
            {
                err = string.Empty;
                return true;
            }

            if (!allowNegativePointValues && val < 0)
            {
                err = CRevString.localStr(EString.kNegativeValuesNotAllowed, "Negative value not allowed.");
                return false;
            }

            // An empty text in either bound fails before the numeric comparison, so Value is only
            // compared when both fields hold text.
            if (string.IsNullOrEmpty(minX.ValueString) ||
            string.IsNullOrEmpty(maxX.ValueString))
            {
                err = CRevString.localStr(EString.kEmptyValuesNotAllowed, "Empty value is now allowed.");
                return false;
            }

            if (minX.Value >= maxX.Value)
            {
                err = CRevString.localStr(EString.kMinValueLargeerThanMaxValue, "Min value cannot be larger than max value.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same rules as checkXLimit, applied to val and to the minY and maxY fields.
        /// </summary>
        protected bool checkYLimit(double val, ref string err)
        {
            if (!isEnabled)
            {
                err = string.Empty;
                return true;
            }   

            if (!allowNegativePointValues && val < 0)
            {
                err = CRevString.localStr(EString.kNegativeValuesNotAllowed, "Negative value not allowed.");
                return false;
            }

            if (string.IsNullOrEmpty(minY.ValueString) ||
            string.IsNullOrEmpty(maxY.ValueString))
            {
                err = CRevString.localStr(EString.kEmptyValuesNotAllowed, "Empty value is now allowed.");
                return false;
            }

            if (minY.Value >= maxY.Value)
            {
                err = CRevString.localStr(EString.kMinValueLargeerThanMaxValue, "Min value cannot be larger than max value.");
                return false;
            }


            return true;
        }

        /// <summary>
        /// A change to a limit can make the other bound on the same axis valid or invalid, so all
        /// four fields are revalidated before the redraw. The points are not revalidated here.
        /// </summary>
        protected void onValueChanged(object sender, EventArgs e)
        {
            if (m_selfChange == true)
            {
                return;
            }
            minX.ForceValidation();
            maxX.ForceValidation();
            minY.ForceValidation();
            maxY.ForceValidation();
            drawPicture();

        }

        /// <summary>
        /// Revalidates every row, not only the changed one, because the ascending-X rule links each
        /// row to the row before it.
        /// </summary>
        protected void onDiagramPointValueChanged(object sender, EventArgs e)
        {
            if (m_selfChange == true)
            {
                return;
            }
            validateDiagramPoints();
            drawPicture();
        }

        /// <summary>
        /// Sets hasError1/hasError2 and the matching messages on each row; isDiagramPointValid and
        /// isValid later read these flags.
        /// </summary>
        protected void validateDiagramPoints()
        {
            CRevDiagramPointItemVM pointBefore = null;
            // Errors are cleared on every row first, so a disabled dialog ends up showing no
            // errors at all.
            foreach (CRevDiagramPointItemVM point in diagramPoints)
            {
                point.hasError1 = false;
                point.hasError2 = false;
                point.errorMsg1 = string.Empty;
                point.errorMsg2 = string.Empty;
            }
            if (!isEnabled)
            {
                return;
            }

            pointBefore = null;

            double doubleValue1;
            double doubleValue2;

            foreach (CRevDiagramPointItemVM point in diagramPoints)
            {


                // For each column, the checks run in order: empty, then unparsable, then negative.
                // Each later check is skipped once an error is set, so a row shows only its first
                // failure per column.
                if (string.IsNullOrEmpty(point.valueText1))
                {
                    point.hasError1 = true;
                    point.errorMsg1 = CRevString.localStr(EString.kEmptyValuesNotAllowed, "Empty value is now allowed.");
                }

                if (string.IsNullOrEmpty(point.valueText2))
                {
                    point.hasError2 = true;
                    point.errorMsg2 = CRevString.localStr(EString.kEmptyValuesNotAllowed, "Empty value is now allowed.");
                }

                doubleValue1 = 0;
                if (!point.hasError1 && !StaticUtils.StringToDouble(point.valueText1, ref doubleValue1))
                {
                    point.hasError1 = true;
                    point.errorMsg1 = CRevString.localStr(EString.kInvalidFormat, "Invalid format");
                }

                if (!allowNegativePointValues && !point.hasError1 && doubleValue1 < 0)
                {
                    point.hasError1 = true;
                    point.errorMsg1 = CRevString.localStr(EString.kNegativeValuesNotAllowed, "Negative value not allowed.");
                }

                doubleValue2 = 0;
                if (!point.hasError2 && !StaticUtils.StringToDouble(point.valueText2, ref doubleValue2))
                {
                    point.hasError2 = true;
                    point.errorMsg2 = CRevString.localStr(EString.kInvalidFormat, "Invalid format");
                }

                if (!allowNegativePointValues && !point.hasError2 && doubleValue2 < 0)
                {
                    point.hasError2 = true;
                    point.errorMsg2 = CRevString.localStr(EString.kNegativeValuesNotAllowed, "Negative value not allowed.");
                }



                // X values must strictly increase from row to row. For X values 1, 3, 2, the third
                // row is flagged, and a repeated value such as 3, 3 is flagged too. Y values have
                // no ordering rule.
                if (!point.hasError1 && pointBefore != null)
                {
                    if (StaticUtils.StringToDouble(pointBefore.valueText1) >= StaticUtils.StringToDouble(point.valueText1))
                    {
                        point.hasError1 = true;
                        point.errorMsg1 = CRevString.localStr(EString.kValueBiggerPreviousPointValue, "Value should be bigger than previous value.");

                    }

                }



                // The next row is compared with this row even if this row has an error.
                pointBefore = point;

            }
        }

        /// <summary>
        /// Returns false as soon as any row has an error flag in either column. An empty list
        /// counts as valid.
        /// </summary>
        protected bool isDiagramPointValid()
        {
            foreach (CRevDiagramPointItemVM point in diagramPoints)
            {
                if (point.hasError1 == true || point.hasError2 == true)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Takes the target row count. Growing adds empty rows at the end; shrinking removes rows
        /// from the end. Going from 5 rows to 3 removes index 4 and then index 3.
        /// </summary>
        private void updateDiagramPointNumber(int newNumber)
        {
            int i;
            int currentNumber = m_diagramPoints.Count;
            int diffNubmer = newNumber - currentNumber;

            CRevDiagramPointItemVM newPointVM = null;

            if (diffNubmer > 0)
            {
                // addPoints
                for (i = 0; i < diffNubmer; i++)
                {
                    newPointVM = createNewEmptyPoint();
                    m_diagramPoints.Add(newPointVM);
                }
            }
            else if (diffNubmer < 0)
            {
                // delete Points

                for (i = currentNumber; i > newNumber; i--)
                {
                    m_diagramPoints.RemoveAt(i - 1);
                }
            }
        }

        /// <summary>
        /// Builds an empty row with the same formats and change handler as the rows loaded by init,
        /// so new rows take part in validation and redraws.
        /// </summary>
        private CRevDiagramPointItemVM createNewEmptyPoint()
        {
            CRevDiagramPointItemVM pointVM;

            pointVM = new CRevDiagramPointItemVM();
            pointVM.stringRepresentationFormatX = stringRepresentationFormatX;
            pointVM.stringRepresentationFormatY = stringRepresentationFormatY;
            pointVM.valueChanged += onDiagramPointValueChanged;

            return pointVM;

        }
    }
}
