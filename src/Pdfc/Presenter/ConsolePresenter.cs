/*
 * Creates a remote console presenter with the method name "<init>". MaxErrors is write-only and
 * sends its value through an async call that is not awaited.
 */
using sytavel.ProcessBridge.Handler;
using sytavel.ProcessBridge;


namespace sytavel.Pdfc.Presenter
{
    public class ConsolePresenter : BasePresenter
    {
        private const string CLASS = "com.inet.pdfc.presenter.ConsolePresenter";

        public ConsolePresenter() : base(CLASS, "<init>")
        {
        }

        public int MaxErrors 
        {
            set
            {
                HandleAsync<object>(CLASS, "setMaxErrors", GetReference(), value);
            }
        }
    }
}
