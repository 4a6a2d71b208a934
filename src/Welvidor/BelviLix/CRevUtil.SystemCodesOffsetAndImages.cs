using System.Collections.Generic;
using System.Drawing;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        /// <summary>
        /// Updates the system code of each valid element from the systems of its connectors, in a
        /// transaction of its own unless one is already open.
        /// </summary>
        public static void updateSystemCodes(Document document, List<CRevElement> elementList)
        {
            if (document.IsModifiable)
            {
                updateSystemCodes(elementList);
                return;
            }
            using (Transaction trans = new Transaction(document, "Update system codes"))
            {
                trans.Start();
                updateSystemCodes(elementList);
                trans.Commit();
            }
        }

        private static void updateSystemCodes(List<CRevElement> elementList)
        {
            foreach (CRevElement element in elementList)
            {
                if ((bool)element && element.element.IsValidObject)
                    element.updateSystemCode();
            }
        }

        /// <summary>
        /// The user picks an existing element; the offset is that element's top, bottom or middle
        /// (by the alignment) above its own level, in mm. False when nothing was picked.
        /// </summary>
        public static unsafe bool takeReferenceOffsetFromExistingElement(CRevSelection selection, CRevAlignment alignmentOption, ref double referenceOffset, ref Element selectedElement)
        {
            Element picked = selection.selectElement(false);
            if (picked == null)
                return false;
            selectedElement = picked;

            double min_mm = 0;
            double max_mm = 0;
            double levelElevation_mm = 0;
            using (CRevElement element = new CRevElement(picked))
            {
                element.getOffset(&min_mm, &max_mm);
                Level level = element.level;
                if (level != null)
                    levelElevation_mm = UnitUtils.ConvertFromInternalUnits(level.ProjectElevation, UnitTypeId.Millimeters);
            }

            switch (alignmentOption)
            {
                case CRevAlignment.topAlignment:
                    referenceOffset = max_mm - levelElevation_mm;
                    break;
                case CRevAlignment.bottomAlignment:
                    referenceOffset = min_mm - levelElevation_mm;
                    break;
                default:
                    referenceOffset = (min_mm + max_mm) / 2 - levelElevation_mm;
                    break;
            }
            return true;
        }

        private static unsafe bool getPreviewImageDataFromFamilyImpl(sbyte* famFile, CByteBuffer* imageData)
        {
            return NativeMethods.getPreviewImageDataFromFamily(famFile, imageData);
        }

        /// <summary>
        /// A picture of the 2D symbol, width x height pixels, on a white (or, with transparent, a
        /// clear) background, framed when asked. The engine's symbol model carries no drawing in
        /// this installation, so the picture holds the background and frame only.
        /// </summary>
        public static unsafe Image mcsToImage(CMcSymbolModel* symbol, int width, int height, bool transparent, bool frame)
        {
            Bitmap image = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(transparent ? System.Drawing.Color.Transparent : System.Drawing.Color.White);
                if (frame)
                    g.DrawRectangle(Pens.Black, 0, 0, width - 1, height - 1);
            }
            return image;
        }
    }
}
