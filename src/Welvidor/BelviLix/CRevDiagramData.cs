/*
 * Plain data holders that carry everything a diagram dialog needs in one object: an image size
 * with its caption texts, the axis limits with their unit and limit label texts, and a list of
 * value pairs with column header texts. CRevDiagramDialogData groups one instance of each of these
 * three parts, so a caller builds the parts first and then passes them in together. No member
 * checks anything: every property setter stores its value as given. Every text property stays null
 * until a caller assigns it, because the constructors set only the numbers or the list.
 */
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Size and caption texts for the diagram image. The constructor fills only the two integers,
    /// so the group box text and both axis label texts stay null until set.
    /// </summary>
    public class CRevDiagramDialogImageData
    {
        private int m_width;

        private int m_height;

        private string m_diagramImageGroupBoxText;

        private string m_diagramImageLabelXText;

        private string m_diagramImageLabelYText;

        /// <summary>
        /// Goes through the property setters, which store the values unchecked, so a zero or
        /// negative size is kept as it is.
        /// </summary>
        public CRevDiagramDialogImageData(int imageWidth, int imageHeight)
        {
            width = imageWidth;
            height = imageHeight;
        }

        public int width
        {
            get
            {
                return m_width;
            }
            set
            {
                m_width = value;
            }
        }

        public int height
        {
            get
            {
                return m_height;
            }
            set
            {
                m_height = value;
            }
        }

        public string diagramImageGroupBoxText
        {
            get
            {
                return m_diagramImageGroupBoxText;
            }
            set
            {
                m_diagramImageGroupBoxText = value;
            }
        }

        public string diagramImageLabelXText
        {
            get
            {
                return m_diagramImageLabelXText;
            }
            set
            {
                m_diagramImageLabelXText = value;
            }
        }

        public string diagramImageLabelYText
        {
            get
            {
                return m_diagramImageLabelYText;
            }
            set
            {
                m_diagramImageLabelYText = value;
            }
        }
    }
    /// <summary>
    /// Axis ranges for both axes plus the display texts for their units and limit labels. Only the
    /// four numbers are set at construction.
    /// </summary>
    public class CRevDiagramDialogLimitData
    {
        private double m_minX;

        private double m_minY;

        private double m_maxX;

        private double m_maxY;

        private string m_diagramUnitXText;

        private string m_diagramUnitYText;

        private string m_diagramLimitMinXText;

        private string m_diagramLimitMinYText;

        private string m_diagramLimitMaxXText;

        private string m_diagramLimitMaxYText;

        /// <summary>
        /// The arguments come in the order min X, max X, min Y, max Y, which differs from the field
        /// order min X, min Y, max X, max Y. Passing arguments by position in the wrong order
        /// silently swaps the ranges. Nothing checks that a minimum lies below its maximum: new(10,
        /// 0, 0, 5) keeps minX 10 and maxX 0.
        /// </summary>
        public CRevDiagramDialogLimitData(double minXAxis, double maxXAxis, double minYAxis, double maxYAxis)
        {
            minX = minXAxis;
            maxX = maxXAxis;
            minY = minYAxis;
            maxY = maxYAxis;
        }

        public double minX
        {
            get
            {
                return m_minX;
            }
            set
            {
                m_minX = value;
            }
        }

        public double minY
        {
            get
            {
                return m_minY;
            }
            set
            {
                m_minY = value;
            }
        }

        public double maxX
        {
            get
            {
                return m_maxX;
            }
            set
            {
                m_maxX = value;
            }
        }

        public double maxY
        {
            get
            {
                return m_maxY;
            }
            set
            {
                m_maxY = value;
            }
        }

        public string diagramUnitXText
        {
            get
            {
                return m_diagramUnitXText;
            }
            set
            {
                m_diagramUnitXText = value;
            }
        }

        public string diagramUnitYText
        {
            get
            {
                return m_diagramUnitYText;
            }
            set
            {
                m_diagramUnitYText = value;
            }
        }

        public string diagramLimitMinXText
        {
            get
            {
                return m_diagramLimitMinXText;
            }
            set
            {
                m_diagramLimitMinXText = value;
            }
        }

        public string diagramLimitMinYText
        {
            get
            {
                return m_diagramLimitMinYText;
            }
            set
            {
                m_diagramLimitMinYText = value;
            }
        }

        public string diagramLimitMaxXText
        {
            get
            {
                return m_diagramLimitMaxXText;
            }
            set
            {
                m_diagramLimitMaxXText = value;
            }
        }

        public string diagramLimitMaxYText
        {
            get
            {
                return m_diagramLimitMaxYText;
            }
            set
            {
                m_diagramLimitMaxYText = value;
            }
        }
    }
    /// <summary>
    /// One pair of doubles. The type itself ties neither value to an axis.
    /// </summary>
    public class CRevDiagramPoint
    {
        private double m_value1;

        private double m_value2;

        /// <summary>
        /// Both values are stored exactly as given, including NaN or infinities.
        /// </summary>
        public CRevDiagramPoint(double val1, double val2)
        {
            value1 = val1;
            value2 = val2;
        }

        public double value1
        {
            get
            {
                return m_value1;
            }
            set
            {
                m_value1 = value;
            }
        }

        public double value2
        {
            get
            {
                return m_value2;
            }
            set
            {
                m_value2 = value;
            }
        }
    }
    /// <summary>
    /// A list of value pairs together with the header texts for its two columns.
    /// </summary>
    public class CRevDiagramDialogPointsData
    {
        private List<CRevDiagramPoint> m_points;

        private string m_diagramPointColumnXText;

        private string m_diagramPointColumnYText;

        /// <summary>
        /// Keeps the caller's list reference rather than a copy, so later additions or removals on
        /// that list show through points. A null list is stored as null.
        /// </summary>
        public CRevDiagramDialogPointsData(List<CRevDiagramPoint> diagramPoints)
        {
            points = diagramPoints;
        }

        /// <summary>
        /// Replacing the list swaps only the reference; the two column texts are left unchanged.
        /// </summary>
        public List<CRevDiagramPoint> points
        {
            get
            {
                return m_points;
            }
            set
            {
                m_points = value;
            }
        }

        public string diagramPointColumnXText
        {
            get
            {
                return m_diagramPointColumnXText;
            }
            set
            {
                m_diagramPointColumnXText = value;
            }
        }

        public string diagramPointColumnYText
        {
            get
            {
                return m_diagramPointColumnYText;
            }
            set
            {
                m_diagramPointColumnYText = value;
            }
        }
    }
    /// <summary>
    /// Bundles the image, limit and point parts.
    /// </summary>
    public class CRevDiagramDialogData
    {
        private CRevDiagramDialogImageData m_imageData;

        private CRevDiagramDialogLimitData m_limitData;

        private CRevDiagramDialogPointsData m_pointsData;

        /// <summary>
        /// Holds references to the three objects passed in, so later changes to them show up here.
        /// Null parts are accepted without complaint.
        /// </summary>
        public CRevDiagramDialogData(CRevDiagramDialogImageData imgData, CRevDiagramDialogLimitData limits, CRevDiagramDialogPointsData points)
        {
            imageData = imgData;
            limitData = limits;
            pointsData = points;
        }

        public CRevDiagramDialogImageData imageData
        {
            get
            {
                return m_imageData;
            }
            set
            {
                m_imageData = value;
            }
        }

        public CRevDiagramDialogLimitData limitData
        {
            get
            {
                return m_limitData;
            }
            set
            {
                m_limitData = value;
            }
        }

        public CRevDiagramDialogPointsData pointsData
        {
            get
            {
                return m_pointsData;
            }
            set
            {
                m_pointsData = value;
            }
        }
    }
}
