/*
 * Builds an Excel report for one air handling unit from a template. ExportExcel checks that the
 * template exists, asks GetSheetComponent for a page holding a single sheet named Content, and
 * saves it through the template exporter. That sheet is filled in a fixed order: unit data, then
 * project data, then label strings, each as key-to-text replacements, plus a rendered 3D preview
 * picture. The label dictionary given to the constructor serves twice: as fallback replacements
 * and as the source of the side and position words.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GeneralExcelExport;
using Qdraw;

namespace SelvaLin
{
    public class GAHUExport
    {
        private UIDocument m_uidoc = null;
        private GenericAHUData m_GAHUData = null;
        /// <summary>
        /// Label texts keyed by label name. They are added as fallback replacements and are also
        /// read directly by the side and position lookups.
        /// </summary>
        private Dictionary<string, string> m_excelLabelStrs = null;

        /// <summary>
        /// Only stores the arguments; the document and the unit data are not read until ExportExcel
        /// runs.
        /// </summary>
        public GAHUExport(UIDocument uidoc, GenericAHUData gahuData, Dictionary<string, string> excelLabelStrs)
        {
            m_uidoc = uidoc;
            m_GAHUData = gahuData;
            m_excelLabelStrs = excelLabelStrs;
        }

        /// <summary>
        /// Returns false when the template file is missing or when SaveAs reports anything other
        /// than OPERATION_SUCCEED; no exception is raised for either case.
        /// </summary>
        public bool ExportExcel(string excelTemplate, string filePath)
        {
            // Does template file exist.
            if (!File.Exists(excelTemplate))
                return false;

            // Construct excel sheet.
            SheetComponent excelSheet = GetSheetComponent();

            // Export excel file.
            ExportExcelByTemplate excelExport = new ExportExcelByTemplate(excelTemplate, excelSheet);
            ExportExcelByTemplate.RetError retError = excelExport.SaveAs(filePath, "Report");
            return retError == ExportExcelByTemplate.RetError.OPERATION_SUCCEED ? true : false;
        }

        /// <summary>
        /// Returns a wrapper page whose only sub-sheet, Content, is added after all three fill
        /// steps have run.
        /// </summary>
        private SheetComponent GetSheetComponent()
        {
            SheetComponent pageComponent = new SheetComponent();
            SheetComponent sheetComponent = new SheetComponent();
            sheetComponent.SheetName = "Content";
            UpdateGAHUData(sheetComponent);
            UpdateProjectData(sheetComponent);
            // This step must come last: a label is added only when its key is not yet present, so
            // unit and project values win over labels with the same key.
            UpdateLabelData(sheetComponent);
            pageComponent.SubSheetComponents.Add(sheetComponent);
            return pageComponent;
        }

        /// <summary>
        /// Adds every unit replacement. When a connection's If flag is off, its size, pressure
        /// drop, flow, side and place replacements are empty strings, but its component entries are
        /// still added.
        /// </summary>
        private void UpdateGAHUData(SheetComponent sheetComponent)
        {
            GAHUDrawing gahuDrawing = null;
            C3dGeometry vGeom = null;
            C3dGmodel vModel = null;
            MemoryStream ms = null;

            // Overall size.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.AHUName, m_GAHUData.UnitName);
            // Topics and values pair as written here: Length goes to AHUWidth and Width goes to
            // AHUDepth.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.AHUWidth, m_GAHUData.Length.ToString());
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.AHUDepth, m_GAHUData.Width.ToString());
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.AHUHeight, m_GAHUData.Height.ToString());

            // Connection data.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirConnectionSize, !m_GAHUData.IfOutdoorAir ? "" : GetConnectionSizeString(m_GAHUData.OutdoorAirConnection));
            // Size texts come from GetConnectionSizeString, which can itself return an empty
            // string for a connection with no positive dimensions.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirConnectionSize, !m_GAHUData.IfSupplyAir ? "" : GetConnectionSizeString(m_GAHUData.SupplyAirConnection));
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirConnectionSize, !m_GAHUData.IfExtractAir ? "" : GetConnectionSizeString(m_GAHUData.ExtractAirConnection));
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirConnectionSize, !m_GAHUData.IfExhaustAir ? "" : GetConnectionSizeString(m_GAHUData.ExhaustAirConnection));

            // Pressure drop.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirPressureDrop, !m_GAHUData.IfOutdoorAir ? "" : (m_GAHUData.OutdoorAirConnection.Pressuedrop).ToString());
            // Pressure drop is written as the stored number with no unit conversion, unlike flow.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirPressureDrop, !m_GAHUData.IfSupplyAir ? "" : (m_GAHUData.SupplyAirConnection.Pressuedrop).ToString());
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirPressureDrop, !m_GAHUData.IfExtractAir ? "" : (m_GAHUData.ExtractAirConnection.Pressuedrop).ToString());
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirPressureDrop, !m_GAHUData.IfExhaustAir ? "" : (m_GAHUData.ExhaustAirConnection.Pressuedrop).ToString());

            // Flow rate.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirFlow, !m_GAHUData.IfOutdoorAir ? "" : GAHUUtility.FlowConvertFromInternalUnits(m_GAHUData.OutdoorAirConnection.Flow, m_GAHUData.FlowUnit).ToString());
            // Flow is converted from internal units to the unit's chosen FlowUnit and then
            // formatted with default double formatting.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirFlow, !m_GAHUData.IfSupplyAir ? "" : GAHUUtility.FlowConvertFromInternalUnits(m_GAHUData.SupplyAirConnection.Flow, m_GAHUData.FlowUnit).ToString());
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirFlow, !m_GAHUData.IfExtractAir ? "" : GAHUUtility.FlowConvertFromInternalUnits(m_GAHUData.ExtractAirConnection.Flow, m_GAHUData.FlowUnit).ToString());
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirFlow, !m_GAHUData.IfExhaustAir ? "" : GAHUUtility.FlowConvertFromInternalUnits(m_GAHUData.ExhaustAirConnection.Flow, m_GAHUData.FlowUnit).ToString());

            // Component data of outdoor connection.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirZoneheater, !m_GAHUData.OutdoorAirConnection.IfZoneHeader ? "" : m_GAHUData.OutdoorAirConnection.ZoneHeader);
            // Component entries depend only on each component's own flag, not on whether the
            // connection is enabled. The silencer line has no flag, so its text is copied as
            // stored.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirFiltersection, !m_GAHUData.OutdoorAirConnection.IfFilterSection ? "" : m_GAHUData.OutdoorAirConnection.FilterSection);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirSilenser, m_GAHUData.OutdoorAirConnection.Silencer);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirDamper, !m_GAHUData.OutdoorAirConnection.IfDamper ? "" : m_GAHUData.OutdoorAirConnection.Damper);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirOther, !m_GAHUData.OutdoorAirConnection.IfOther ? "" : m_GAHUData.OutdoorAirConnection.Other);

            // Component data of supply connection.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirZoneheater, !m_GAHUData.SupplyAirConnection.IfZoneHeader ? "" : m_GAHUData.SupplyAirConnection.ZoneHeader);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirFiltersection, !m_GAHUData.SupplyAirConnection.IfFilterSection ? "" : m_GAHUData.SupplyAirConnection.FilterSection);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirSilenser, m_GAHUData.SupplyAirConnection.Silencer);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirDamper, !m_GAHUData.SupplyAirConnection.IfDamper ? "" : m_GAHUData.SupplyAirConnection.Damper);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirOther, !m_GAHUData.SupplyAirConnection.IfOther ? "" : m_GAHUData.SupplyAirConnection.Other);

            // Component data of extract connection.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirZoneheater, !m_GAHUData.ExtractAirConnection.IfZoneHeader ? "" : m_GAHUData.ExtractAirConnection.ZoneHeader);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirFiltersection, !m_GAHUData.ExtractAirConnection.IfFilterSection ? "" : m_GAHUData.ExtractAirConnection.FilterSection);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirSilenser, m_GAHUData.ExtractAirConnection.Silencer);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirDamper, !m_GAHUData.ExtractAirConnection.IfDamper ? "" : m_GAHUData.ExtractAirConnection.Damper);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirOther, !m_GAHUData.ExtractAirConnection.IfOther ? "" : m_GAHUData.ExtractAirConnection.Other);

            // Component data of exhaust connection.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirZoneheater, !m_GAHUData.ExhaustAirConnection.IfZoneHeader ? "" : m_GAHUData.ExhaustAirConnection.ZoneHeader);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirFiltersection, !m_GAHUData.ExhaustAirConnection.IfFilterSection ? "" : m_GAHUData.ExhaustAirConnection.FilterSection);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirSilenser, m_GAHUData.ExhaustAirConnection.Silencer);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirDamper, !m_GAHUData.ExhaustAirConnection.IfDamper ? "" : m_GAHUData.ExhaustAirConnection.Damper);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirOther, !m_GAHUData.ExhaustAirConnection.IfOther ? "" : m_GAHUData.ExhaustAirConnection.Other);

            // Component data of common.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonHeatexchanger, !m_GAHUData.AHUCommonData.IfHeatExchanger ? "" : m_GAHUData.AHUCommonData.HeatExchanger);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonHeater, !m_GAHUData.AHUCommonData.IfHeater ? "" : m_GAHUData.AHUCommonData.Heater);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonCooling, !m_GAHUData.AHUCommonData.IfCooling ? "" : m_GAHUData.AHUCommonData.Cooling);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonInspection, !m_GAHUData.AHUCommonData.IfInspection ? "" : m_GAHUData.AHUCommonData.Inspection);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonControlsystem, !m_GAHUData.AHUCommonData.IfControlSystem ? "" : m_GAHUData.AHUCommonData.ControlSystem);
            // Other in the common data has no flag; a null value is written as an empty string.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.CommonOther, m_GAHUData.AHUCommonData.Other == null ? "" : m_GAHUData.AHUCommonData.Other);

            // Side and place for connections.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirSide, !m_GAHUData.IfOutdoorAir ? "" : GetAHUSideString(m_GAHUData.OutdoorAirConnection));
            // Side and place texts come from the label dictionary, so their wording follows
            // whatever labels the constructor received.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirSide, !m_GAHUData.IfSupplyAir ? "" : GetAHUSideString(m_GAHUData.SupplyAirConnection));
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirSide, !m_GAHUData.IfExtractAir ? "" : GetAHUSideString(m_GAHUData.ExtractAirConnection));
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirSide, !m_GAHUData.IfExhaustAir ? "" : GetAHUSideString(m_GAHUData.ExhaustAirConnection));
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.OutdoorAirPlace, !m_GAHUData.IfOutdoorAir ? "" : GetAHUSidePostionString(m_GAHUData.OutdoorAirConnection));
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.SupplyAirPlace, !m_GAHUData.IfSupplyAir ? "" : GetAHUSidePostionString(m_GAHUData.SupplyAirConnection));
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExtractAirPlace, !m_GAHUData.IfExtractAir ? "" : GetAHUSidePostionString(m_GAHUData.ExtractAirConnection));
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ExhaustAirPlace, !m_GAHUData.IfExhaustAir ? "" : GetAHUSidePostionString(m_GAHUData.ExhaustAirConnection));

            // Create 3d Model.
            try
            {
                // GAHUDrawing builds the unit model into vModel, which is attached to the geometry
                // and drawn as a 512 by 512 PNG from a fixed angle on a white background. Any
                // exception in this sequence is swallowed, so the report is still produced, just
                // without the preview picture.
                gahuDrawing = new GAHUDrawing(m_GAHUData);
                vGeom = new C3dGeometry();
                vModel = new C3dGmodel();
                gahuDrawing.CreateAHUGmModel(vModel);
                vGeom.useOriginalPictureOrigin();
                vGeom.calculatePictureModel();
                vGeom.enableTextVisibilityInRenderedMode(true);
                vGeom.setPictureModel(vModel);
                vGeom.setViewAngle(225.0f, 15.0f);
                vGeom.setRenderBkgColor(255, 255, 255);
                ms = new MemoryStream();
                vGeom.drawPng(ref ms, 512, 512);
                // The picture is read back from the stream the PNG was written into and stored
                // under the preview topic.
                sheetComponent.ReplacePicList.Add(GAHUExportTopic.GAHUPreview, Image.FromStream(ms));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the project name, client, address and number from the Revit ProjectInformation.
        /// The author is the application's Username and the date is the current local time in
        /// default ToString format.
        /// </summary>
        private void UpdateProjectData(SheetComponent sheetComponent)
        {
            Document doc = m_uidoc.Document;
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ProjectName, doc.ProjectInformation.Name);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ClientName, doc.ProjectInformation.ClientName);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ProjectAddress, doc.ProjectInformation.Address);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.ProjectNumber, doc.ProjectInformation.Number);
            // Application.Application is the underlying Revit application behind the UI
            // application.
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.Author, m_uidoc.Application.Application.Username);
            sheetComponent.ReplaceStrList.Add(GAHUExportTopic.Date, DateTime.Now.ToString());
        }

        private void UpdateLabelData(SheetComponent sheetComponent)
        {
            // A null label dictionary adds nothing here.
            if (m_excelLabelStrs != null)
            {
                foreach (KeyValuePair<string, string> pair in m_excelLabelStrs)
                {
                    // Existing keys are skipped rather than overwritten. The label dictionary
                    // itself cannot hold duplicate keys.
                    if (!sheetComponent.ReplaceStrList.ContainsKey(pair.Key))
                    {
                        sheetComponent.ReplaceStrList.Add(pair.Key, pair.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the six side values to their label texts. A side matching none of them gives an
        /// empty string. A matching side whose label key is absent gives null, because TryGetValue
        /// sets its out value to null on a miss.
        /// </summary>
        private string GetAHUSideString(GenericAHUConnectionData connection)
        {
            string ahuSideString = "";
            if (connection.AHUSide == AHUSideEnum.LeftSide)
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideLeft, out ahuSideString);
            if (connection.AHUSide == AHUSideEnum.RightSide)
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideRight, out ahuSideString);
            if (connection.AHUSide == AHUSideEnum.FrontSide)
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideFront, out ahuSideString);
            if (connection.AHUSide == AHUSideEnum.BackSide)
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideBack, out ahuSideString);
            if (connection.AHUSide == AHUSideEnum.Top)
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideTop, out ahuSideString);
            if (connection.AHUSide == AHUSideEnum.Bottom)
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideBottom, out ahuSideString);
            return ahuSideString;
        }

        /// <summary>
        /// Gives a coarse vertical place using the top and bottom label texts; a negative row or
        /// column returns an empty string.
        /// </summary>
        private string GetAHUSidePostionString(GenericAHUConnectionData connection)
        {
            string positionString = "";
            if (connection.AHUSideRow >= 0 && connection.AHUSideColumn >= 0)
            {
                m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideTop, out positionString);
                AHUSideEnum side = connection.AHUSide;
                // Front, back, top and bottom sides treat rows 0 and 1 as top and row 2 upward as
                // bottom. Left and right sides treat rows 0 to 2 as top. Example: row 2 on the
                // front gives the bottom label, while row 2 on the left gives the top label.
                if (side != AHUSideEnum.LeftSide && side != AHUSideEnum.RightSide)
                {
                    if (connection.AHUSideRow > 1)
                        m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideBottom, out positionString);
                }
                else
                {
                    // Left and right sides allow one more top row than the other sides.
                    if (connection.AHUSideRow > 2)
                        m_excelLabelStrs.TryGetValue(GAHUExportLabel.LabelAHUSideBottom, out positionString);
                }
            }
            return positionString;
        }

        /// <summary>
        /// Builds the size text for a connection, using default double formatting for each number.
        /// </summary>
        private string GetConnectionSizeString(GenericAHUConnectionData connection)
        {
            string connectionSizeString = "";
            // A rectangular connection with positive width and height gives width x height; for
            // example, 400 and 300 give 400x300, and 400.5 and 300 give 400.5x300.
            if (connection.IsRectangular)
            {
                double rectWidth = connection.Width;
                if (rectWidth > 0)
                {
                    double rectHeight = connection.Height;
                    if (rectHeight > 0)
                    {
                        connectionSizeString = rectWidth + "x" + rectHeight;
                        return connectionSizeString;
                    }
                }
            }
            // Round connections, and rectangular ones lacking a positive width or height, fall
            // back to a positive diameter, for example 250. If there is none, the result stays
            // empty.
            double diameter = connection.Diameter;
            if (diameter > 0)
            {
                connectionSizeString = diameter.ToString();
            }
            return connectionSizeString;
        }

    }

}
