/*
 * Common base of the presenters. Subclasses pass a remote class or helper and a method name to
 * create their remote object.
 */
using sytavel.Pdfc.Error;
using sytavel.ProcessBridge;
using sytavel.ProcessBridge.Handler;
using sytavel.Pdfc.Results;


namespace sytavel.Pdfc.Presenter
{
    public abstract class BasePresenter : BridgedObject
    {
        internal BasePresenter(string className, string method, params object[] parameters) : base(className, method, parameters)
        {
        }

        /// <summary>
        /// Runs this presenter on a result synchronously and returns its error data.
        /// </summary>
        public PresenterExceptionData execute(ResultModel result) 
        {
            return Handle<PresenterExceptionData>(PDFC.API_HELPER, "executePresenter", GetReference(), result.GetReference());
        }
    }
}
