/*
 * Lists the fluid segment elements of a Revit document and lets the user edit, for the selected
 * fluid, a minimum and a maximum temperature, each with a value, kept in that element's
 * CRevElementSettings. Selecting a fluid saves the outgoing fluid's rows, replaces m_settings and
 * rebuilds the rows from it. An edit to either row calls drawPicture with the four strings.
 * CRevSymbolCategory is a separate record that pairs a group type and name with a group id range.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    internal partial class CRevSpecificHeatVM : WindowVM
    {
        /// <summary>
        /// Zajistuje funkci okna s nastavenim odpovidajiciho merneho tepla pro vybrai media
        /// </summary>
        public CRevSpecificHeatVM(Document document)
        {
            m_document = document;
            initSettings();
        }

        /// <summary>
        /// Values live in the base class store under a string key, so the name in the getter and
        /// the setter must match the property name.
        /// </summary>
        public virtual ObservableCollection<Element> fluidTypes
        {
            get
            {
                ObservableCollection<Element> info = PropertyValue<ObservableCollection<Element>>("fluidTypes");
                return info;
            }
            set { SetPropertyValue("fluidTypes", value); }
        }

        /// <summary>
        /// Holds exactly two rows once initTemperatures has run: index 0 is the minimum and index 1
        /// the maximum, with Text1 the temperature and Text2 its value.
        /// </summary>
        public virtual ObservableCollection<CRevSimpleItemSpecificHeatVM> temperatures
        {
            get
            {
                ObservableCollection<CRevSimpleItemSpecificHeatVM> info =
                    PropertyValue<ObservableCollection<CRevSimpleItemSpecificHeatVM>>("temperatures");
                return info;
            }
            set { SetPropertyValue("temperatures", value); }
        }


        public Element selectedFluidType
        {
            get { return PropertyValue<Element>("selectedFluidType"); }
            set
            {
                // The order matters: the rows are saved into the outgoing fluid's m_settings
                // before the new element is stored and onSelectedFluidTypeChange replaces
                // m_settings and the rows.
                beforeSelectFluidTypeChange();

                SetPropertyValue("selectedFluidType", value);
                onSelectedFluidTypeChange();
            }
        }

        public BitmapSource bitmapSource
        {
            get { return PropertyValue<BitmapSource>("bitmapSource"); }
            set { SetPropertyValue("bitmapSource", value); }
        }


        /// <summary>
        /// Writes the current rows to the selected fluid's settings and does nothing while
        /// m_settings is null.
        /// </summary>
        public void finalSave()
        {
            beforeSelectFluidTypeChange();
        }

        /// <summary>
        /// Both rows are subscribed, so an edit in either redraws with both temperatures first,
        /// then both values.
        /// </summary>
        public void onContentCollectionChanged(object sender, PropertyChangedEventArgs args)
        {
            drawPicture(
                temperatures[0].Text1,
                temperatures[1].Text1,
                temperatures[0].Text2,
                temperatures[1].Text2);
        }

        /// <summary>
        /// Null until a fluid is selected, and afterwards the settings of selectedFluidType.
        /// </summary>
        protected CRevElementSettings m_settings;
        private Document m_document;

        /// <summary>
        /// When the document has fluids, the selection inside initFluidTypes already builds the
        /// rows, and initTemperatures rebuilds them from the same settings.
        /// </summary>
        private void initSettings()
        {
            initFluidTypes();
            initTemperatures();
        }

        private void initFluidTypes()
        {
            ObservableCollection<Element> list = null;
            Element it;
            List<Element> elements = null;
            it = null;

            list = new ObservableCollection<Element>();
            elements = ElementIter.Elements(m_document, BuiltInCategory.OST_FluidSegments);
            foreach (Element i in elements)
            {
                it = i;
                list.Add(it);
            }

            SetPropertyValue("fluidTypes", list);
            // Nothing is selected when the document has no fluid segment elements. Assigning through the
            // property saves, loads and draws, so m_settings is set only after this line.
            if (fluidTypes.Count > 0)
                selectedFluidType = fluidTypes[0];
        }


        private void initTemperatures()
        {
            ObservableCollection<CRevSimpleItemSpecificHeatVM> list = null;
            string minTemperature, minTemperatureValue, maxTemperature, maxTemperatureValue;
            minTemperature = null;
            minTemperatureValue = null;
            maxTemperature = null;
            maxTemperatureValue = null;
            list = new ObservableCollection<CRevSimpleItemSpecificHeatVM>();
            // m_settings is non-null here only when a fluid has been selected; otherwise the
            // default rows are used.
            if (m_settings != null)
            {
                minTemperature = m_settings.value("MinTemp");
                minTemperatureValue = m_settings.value("MinTempValue");
                maxTemperature = m_settings.value("MaxTemp");
                maxTemperatureValue = m_settings.value("MaxTempValue");
            }
            // All four keys must be non-empty. For example, a stored MinTemp "10" with an empty
            // MaxTempValue discards the other three, and both rows become ("0", "3").
            if (string.IsNullOrEmpty(minTemperature) || string.IsNullOrEmpty(minTemperatureValue) ||
                string.IsNullOrEmpty(maxTemperature) || string.IsNullOrEmpty(maxTemperatureValue))
            {
                for (int i = 0; i < 2; i++)
                {
                    CRevSimpleItemSpecificHeatVM valuesTemp = new CRevSimpleItemSpecificHeatVM("0", "3");
                    list.Add(valuesTemp);
                }
            }
            else
            {
                CRevSimpleItemSpecificHeatVM valuesTemp1 = new CRevSimpleItemSpecificHeatVM(minTemperature,
                    minTemperatureValue);
                CRevSimpleItemSpecificHeatVM valuesTemp2 = new CRevSimpleItemSpecificHeatVM(maxTemperature,
                    maxTemperatureValue);
                list.Add(valuesTemp1);
                list.Add(valuesTemp2);
            }

            // The chart is drawn from the rows just built, so on the fallback path it gets the
            // default values.
            drawPicture(list[0].Text1, list[1].Text1, list[0].Text2, list[1].Text2);

            SetPropertyValue("temperatures", list);
            // Each rebuild creates new row objects, so the handler must be attached again for
            // edits to redraw.
            temperatures[0].PropertyChanged += onContentCollectionChanged;
            temperatures[1].PropertyChanged += onContentCollectionChanged;
        }

        /// <summary>
        /// The null check keeps the first selection, made before any rows exist, from reading
        /// temperatures.
        /// </summary>
        private void beforeSelectFluidTypeChange()
        {
            if (m_settings != null)
            {
                // Commas become dots before saving, so "4,18" is stored as "4.18". Loading does
                // not convert them back.
                m_settings.setValue("MinTemp", temperatures[0].Text1.Replace(",", "."));
                m_settings.setValue("MinTempValue", temperatures[0].Text2.Replace(",", "."));
                m_settings.setValue("MaxTemp", temperatures[1].Text1.Replace(",", "."));
                m_settings.setValue("MaxTempValue", temperatures[1].Text2.Replace(",", "."));
                m_settings.save("SpecificHeat");
            }
        }

        private void onSelectedFluidTypeChange()
        {
            // initTemperatures then reads the new element's stored values or falls back to the
            // defaults.
            m_settings = new CRevElementSettings(selectedFluidType);
            initTemperatures();
        }
    }

    /// <summary>
    /// Describes one symbol category by its group type, its name and the range of group ids it
    /// covers.
    /// </summary>
    internal class CRevSymbolCategory
    {
        public enum GroupType
        {
            productSymbolGroup,
            swbDetailSymbolGroup,
            swbSymbolGroup,
            schematicSymbolGroup,
            detailGroup2D
        }

        public CRevSymbolCategory(GroupType a_groupType, string a_name, int a_groupIdMin, int a_groupIdMax)
        {
            groupType = a_groupType;
            name = a_name;
            groupIdMin = a_groupIdMin;
            groupIdMax = a_groupIdMax;
        }

        public GroupType groupType { get; set; }

        public string name { get; set; }

        // minimalni hodnota group id pro danou kategorii
        public int groupIdMin { get; set; }

        // maximalni hodnota group id pro danou kategorii
        public int groupIdMax { get; set; }
    }
}
