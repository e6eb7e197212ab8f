/*
 * Holds string keys for comparison settings, and each constant's value is the same as its own
 * name, so the constant and the literal text are interchangeable. Six keys carry the Obsolete
 * attribute with a removal notice and the rest carry none. Nothing here checks or converts values:
 * the class only names keys.
 */
using System;


namespace sytavel.Pdfc.Config
{
    public class PDFCProperty
    {
        /// <summary>
        /// Code that uses these six keys gets an obsolete warning, but their values are still
        /// ordinary strings that work as keys.
        /// </summary>
        [Obsolete("This property is since 5.0 obsolete and will be removed in a future version.")]
        public const String CREATE_DIFFIMAGES = "CREATE_DIFFIMAGES";
        [Obsolete("This property is since 5.0 obsolete and will be removed in a future version.")]
        public const String CREATE_XORIMAGES = "CREATE_XORIMAGES";
        [Obsolete("This property is since 5.0 obsolete and will be removed in a future version.")]
        public const String CREATE_ORIGIMAGES = "CREATE_ORIGIMAGES";
        [Obsolete("This property is since 5.0 obsolete and will be removed in a future version.")]
        public const String IMAGE_SCALE_FACTOR = "IMAGE_SCALE_FACTOR";
        [Obsolete("This property is since 5.0 obsolete and will be removed in a future version.")]
        public const String LOG_LEVEL = "LOG_LEVEL";
        [Obsolete("This property is since 5.0 obsolete and will be removed in a future version.")]
        public const String MAX_ERRORS_PER_FILE = "MAX_ERRORS_PER_FILE";

        /// <summary>
        /// Tolerance keys grouped by the element they name: box edges, images, lines, page,
        /// underline, text and color. IMAGE_CHANGE_AREA sits among them without the TOLERANCE_
        /// prefix.
        /// </summary>
        public const String TOLERANCE_BOX_ROUND_EDGES = "TOLERANCE_BOX_ROUND_EDGES";
        public const String TOLERANCE_IMAGE_DISTANCE = "TOLERANCE_IMAGE_DISTANCE";
        public const String TOLERANCE_IMAGE_PIXEL_VALUE = "TOLERANCE_IMAGE_PIXEL_VALUE";
        public const String TOLERANCE_IMAGE_SIZE = "TOLERANCE_IMAGE_SIZE";
        public const String IMAGE_CHANGE_AREA = "IMAGE_CHANGE_AREA";
        public const String TOLERANCE_LINE_POSITION = "TOLERANCE_LINE_POSITION";
        public const String TOLERANCE_LINE_SIZE = "TOLERANCE_LINE_SIZE";
        public const String TOLERANCE_LINE_STYLE = "TOLERANCE_LINE_STYLE";
        public const String TOLERANCE_LINE_THICKNESS = "TOLERANCE_LINE_THICKNESS";
        public const String TOLERANCE_PAGE_LEFTCORNER = "TOLERANCE_PAGE_LEFTCORNER";
        public const String TOLERANCE_PAGE_RATIO = "TOLERANCE_PAGE_RATIO";
        public const String TOLERANCE_PAGE_SIZE = "TOLERANCE_PAGE_SIZE";
        public const String TOLERANCE_UNDERLINE_LENGTH = "TOLERANCE_UNDERLINE_LENGTH";
        public const String TOLERANCE_TEXT_LOCATION = "TOLERANCE_TEXT_LOCATION";
        public const String TOLERANCE_TEXT_SIZE = "TOLERANCE_TEXT_SIZE";
        public const String TOLERANCE_COLOR = "TOLERANCE_COLOR";
        /// <summary>
        /// Keys named for text and line comparison and for text alignment.
        /// </summary>
        public const String COMPARE_TEXT_STYLES = "COMPARE_TEXT_STYLES";
        public const String TEXT_ALIGN_RATIO = "TEXT_ALIGN_RATIO";
        public const String COMPARE_TEXT_CASE_SENSITIVE = "COMPARE_TEXT_CASE_SENSITIVE";
        public const String COMPARE_LINE_STYLES = "COMPARE_LINE_STYLES";
        public const String USE_PIXEL_MEDIUM_VALUE = "USE_PIXEL_MEDIUM_VALUE";
        /// <summary>
        /// Header and footer size keys come first, followed by keys for filters, comparison types,
        /// the two CONTINUOUS_ entries and PDF export. FILTER_PATTERNS is listed last, apart from
        /// FILTERS.
        /// </summary>
        public const String FIXED_HEADER_SIZE = "FIXED_HEADER_SIZE";
        public const String FIXED_FOOTER_SIZE = "FIXED_FOOTER_SIZE";
        public const String FILTERS = "FILTERS";
        public const String COMPARE_TYPES = "COMPARE_TYPES";
        public const String CONTINUOUS_DETECT_PAGES = "CONTINUOUS_DETECT_PAGES";
        public const String CONTINUOUS_COMPARE = "CONTINUOUS_COMPARE";
        public const String EXPORT_PDF_ALWAYS = "EXPORT_PDF_ALWAYS";
        public const String FILTER_PATTERNS = "FILTER_PATTERNS";
    }
}
