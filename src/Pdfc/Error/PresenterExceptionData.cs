/*
 * Adds the presenter name and the two document strings to the error fields of ExceptionData.
 * PDFComparer.GetPresenterExceptions and BasePresenter.execute return it from synchronous bridge
 * calls.
 */
namespace sytavel.Pdfc.Error
{
    public class PresenterExceptionData : ExceptionData
    {
        private const string CLASS = "com.inet.pdfc.error.PresenterExceptionData";

        private string presenterName;
        private string firstDocument;
        private string secondDocument;


        public string GetPresenterName
        {
            get
            {
                return presenterName;
            }
        }
        public string GetFirstDocument
        {
            get
            {
                return firstDocument;
            }
        }
        public string GetSecondDocument
        {
            get
            {
                return secondDocument;
            }
        }

    }
}
