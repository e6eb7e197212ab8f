/*
 * Creates a remote JSON presenter via the helper factory. GetJson reads the JSON text back with a
 * synchronous call.
 */
using sytavel.ProcessBridge.Handler;
using sytavel.ProcessBridge;


namespace sytavel.Pdfc.Presenter
{
    public class JsonPresenter : BasePresenter
    {
        private const string CLASS = "com.inet.pdfc.presenter.JsonPresenter";

        public JsonPresenter() : base(PDFC.API_HELPER, "createJsonPresenter")
        {
        }

        public string GetJson()
        {
            return Handle<string>(CLASS, "getJson", GetReference());
        }
    }
}
