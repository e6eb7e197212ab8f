/*
 * Read-only page counts and file names for the first and second compared documents, returned by
 * ResultModel.GetComparisonParameters. No code here sets the fields.
 */
namespace sytavel.Pdfc.Generator.Message
{
    public class InfoData 
    {
        private int firstPageCount;
        private int secondPageCount;
        private string firstFile;
        private string secondFile;

        public int FirstPageCount
        {
            get => firstPageCount;
        }

        public int SecondPageCount
        {
            get => secondPageCount;
        }

        public string FirstFile
        {
            get => firstFile;
        }

        public string SecondFile
        {
            get => secondFile;
        }

    }
}
