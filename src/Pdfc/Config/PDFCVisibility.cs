/*
 * Holds string keys for showing and coloring kinds of differences, in three groups: *_VISIBILITY
 * keys, *_COLOR keys, and export keys. The first two groups use their own names as values, but the
 * EXPORT_ and METAOPTION_ constants do not, and several of them share a value with a key in the
 * first group. Because keys are plain strings, two constants with the same value address the same
 * entry in any dictionary keyed by them.
 */
using System;


namespace sytavel.Pdfc.Config
{
    public class PDFCVisibility
    {
        /// <summary>
        /// Twenty visibility keys. Each has a matching *_COLOR key below except COMMENTS,
        /// ONLY_ON_DIFFERENCES, ONLYPAGESWITHDIFFS and SCALETOPAGEHEIGHT.
        /// </summary>
        public const String ALLOUTLINEMARKER_VISIBILITY = "ALLOUTLINEMARKER_VISIBILITY";
        public const String AREA_VISIBILITY = "AREA_VISIBILITY";
        public const String ADDEDORREMOVED_VISIBILITY = "ADDEDORREMOVED_VISIBILITY";
        public const String BASELINETABLE_VISIBILITY = "BASELINETABLE_VISIBILITY";
        public const String CMAPPATCH_VISIBILITY = "CMAPPATCH_VISIBILITY";
        public const String COMMENTS_VISIBILITY = "COMMENTS_VISIBILITY";
        public const String HEADERFOOTER_VISIBILITY = "HEADERFOOTER_VISIBILITY";
        public const String HIDEROTATEDTEXT_VISIBILITY = "HIDEROTATEDTEXT_VISIBILITY";
        public const String INVISIBLEELEMENTS_VISIBILITY = "INVISIBLEELEMENTS_VISIBILITY";
        public const String MULTICOLUMN_VISIBILITY = "MULTICOLUMN_VISIBILITY";
        public const String METADATACHANGED_VISIBILITY = "METADATACHANGED_VISIBILITY";
        public const String MODIFIED_VISIBILITY = "MODIFIED_VISIBILITY";
        public const String OCR_VISIBILITY = "OCR_VISIBILITY";
        public const String ONLY_ON_DIFFERENCES_VISIBILITY = "ONLY_ON_DIFFERENCES_VISIBILITY";
        public const String ONLYPAGESWITHDIFFS_VISIBILITY = "ONLYPAGESWITHDIFFS_VISIBILITY";
        public const String PAGERANGE_VISIBILITY = "PAGERANGE_VISIBILITY";
        public const String REGEXP_VISIBILITY = "REGEXP_VISIBILITY";
        public const String REPLACED_VISIBILITY = "REPLACED_VISIBILITY";
        public const String SCALETOPAGEHEIGHT_VISIBILITY = "SCALETOPAGEHEIGHT_VISIBILITY";
        public const String TEXTTRANSFORM_VISIBILITY = "TEXTTRANSFORM_VISIBILITY";

        public const String ALLOUTLINEMARKER_COLOR = "ALLOUTLINEMARKER_COLOR";
        public const String AREA_COLOR = "AREA_COLOR";
        public const String ADDEDORREMOVED_COLOR = "ADDEDORREMOVED_COLOR";
        public const String BASELINETABLE_COLOR = "BASELINETABLE_COLOR";
        public const String CMAPPATCH_COLOR = "CMAPPATCH_COLOR";
        public const String HEADERFOOTER_COLOR = "HEADERFOOTER_COLOR";
        public const String HIDEROTATEDTEXT_COLOR = "HIDEROTATEDTEXT_COLOR";
        public const String INVISIBLEELEMENTS_COLOR = "INVISIBLEELEMENTS_COLOR";
        public const String MULTICOLUMN_COLOR = "MULTICOLUMN_COLOR";
        public const String METADATACHANGED_COLOR = "METADATACHANGED_COLOR";
        public const String MODIFIED_COLOR = "MODIFIED_COLOR";
        public const String OCR_COLOR = "OCR_COLOR";
        public const String PAGERANGE_COLOR = "PAGERANGE_COLOR";
        public const String REGEXP_COLOR = "REGEXP_COLOR";
        public const String REPLACED_COLOR = "REPLACED_COLOR";
        public const String TEXTTRANSFORM_COLOR = "TEXTTRANSFORM_COLOR";

        /// <summary>
        /// The values drop the EXPORT_ prefix. EXPORT_COMMENTS_VISIBILITY,
        /// EXPORT_SCALETOPAGEHEIGHT_VISIBILITY and EXPORT_ONLY_ON_DIFFERENCES_VISIBILITY equal
        /// COMMENTS_VISIBILITY, SCALETOPAGEHEIGHT_VISIBILITY and ONLY_ON_DIFFERENCES_VISIBILITY
        /// above, so setting either name sets the same key.
        /// </summary>
        public const String EXPORT_HEADER_VISIBILITY = "HEADER_VISIBILITY";
        public const String EXPORT_FOOTER_VISIBILITY = "FOOTER_VISIBILITY";
        public const String EXPORT_COMMENTS_VISIBILITY = "COMMENTS_VISIBILITY";
        public const String EXPORT_SCALETOPAGEHEIGHT_VISIBILITY = "SCALETOPAGEHEIGHT_VISIBILITY";
        public const String EXPORT_ONLY_ON_DIFFERENCES_VISIBILITY = "ONLY_ON_DIFFERENCES_VISIBILITY";
        public const String EXPORT_CREATE_DIFFIMAGES_FIRST_VISIBILITY = "CREATE_DIFFIMAGES_FIRST_VISIBILITY";
        public const String EXPORT_CREATE_DIFFIMAGES_SECOND_VISIBILITY = "CREATE_DIFFIMAGES_SECOND_VISIBILITY";
        public const String EXPORT_CREATE_XORIMAGES_VISIBILITY = "CREATE_XORIMAGES_VISIBILITY";
        public const String EXPORT_CREATE_ORIGIMAGES_VISIBILITY = "CREATE_ORIGIMAGES_VISIBILITY";
        /// <summary>
        /// Has the same value as ALLOUTLINEMARKER_VISIBILITY, so both names refer to one key.
        /// </summary>
        public const String METAOPTION_ALLOUTLINEMARKER_VISIBILITY = "ALLOUTLINEMARKER_VISIBILITY";
    }
}
