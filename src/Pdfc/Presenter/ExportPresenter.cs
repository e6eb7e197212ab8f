/*
 * Base for exporting presenters. It holds the paint-side flags and sends background color, overlap
 * and side settings through async calls: background color via the helper class, the rest via the
 * presenter class.
 */
using sytavel.ProcessBridge.Handler;
using sytavel.ProcessBridge;


namespace sytavel.Pdfc.Presenter
{
    public abstract class ExportPresenter : BasePresenter
    {
        private const string CLASS = "com.inet.pdfc.presenter.ExportPresenter";

        /// <summary>
        /// These are bit flags: PAINT_BOTH is PAINT_LEFT | PAINT_RIGHT, which is 1 | 2 = 3.
        /// </summary>
        public const byte PAINT_LEFT = 1;
        public const byte PAINT_RIGHT = 2;
        public const byte PAINT_BOTH = 3;

        internal ExportPresenter(string className, string method, params object[] parameters) : base(className, method, parameters)
        {
        }

        public void SetBackgroundColor(int? argb)
        {
            // A null argb is forwarded as null, not converted.
            HandleAsync<object>(PDFC.API_HELPER, "setExportPresenterBackgroundColor", GetReference(), argb);
        }

        public void SetPaintOverlap(bool paintOverlap)
        {
            HandleAsync<object>(CLASS, "setPaintOverlap", GetReference(), paintOverlap);
        }

        public void SetOverlapAlpha(float overlapAlpha)
        {
            HandleAsync<object>(CLASS, "setOverlapAlpha", GetReference(), overlapAlpha);
        }

        public void SetPaintSides(byte sides)
        {
            HandleAsync<object>(CLASS, "setPaintSides", GetReference(), sides);
        }
    }
}
