/*
 * Read-only record of a remote error: a numeric code, an error class name, a message and stack
 * text. No code here assigns the fields, so an instance made with new reports code 0 and null
 * strings. Filled-in values appear on instances returned from bridge Handle calls.
 */
namespace sytavel.Pdfc.Error
{
    public class ExceptionData 
    {
        private const string CLASS = "com.inet.pdfc.error.ExceptionData";

        private int errorCode;
        private string errorClass;
        private string message;
        private string stack;


        public string GetErrorClass
        {
            get
            {
                return errorClass;
            }
        }
        public int GetErrorCode
        {
            get
            {
                return errorCode;
            }
        }
        public string GetMessage
        {
            get
            {
                return message;
            }
        }
        public string GetStack
        {
            get
            {
                return stack;
            }
        }

    }
}
