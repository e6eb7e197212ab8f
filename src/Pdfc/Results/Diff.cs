/*
 * One difference from a result. Its data is held as strings, and numbers are parsed on each read.
 * Key is internal and is what ResultModel.SetDifferencesToHide sends.
 */
using System;

namespace sytavel.Pdfc.Results
{
    public class Diff
    {
        private readonly string bounds;
        private readonly string page;
        private readonly string type;
        private readonly string message;
        private readonly string document;
        private readonly string element;
        private readonly string key;

        public Tuple<int,int,int,int> Bounds
        {
            get
            {
                // bounds holds four integers joined by ';', so "10;20;30;40" gives (10,20,30,40).
                // Fewer than four parts throw IndexOutOfRangeException, non-numbers throw
                // FormatException, and extra parts are ignored.
                string[] sBounds = bounds.Split(';');
                return new Tuple<int, int, int, int>(int.Parse(sBounds[0]), int.Parse(sBounds[1]), int.Parse(sBounds[2]), int.Parse(sBounds[3]));
            }
        }

        public int Page
        {
            get
            {
                // Parsed on every read. A non-numeric value throws FormatException, and a null one
                // throws ArgumentNullException.
                return int.Parse(page);
            }
        }

        public String Type
        {
            get
            {
                return type;
            }
        }

        public String Message
        {
            get
            {
                return message;
            }
        }

        public String Element
        {
            get
            {
                return element;
            }
        }

        public int Document
        {
            get
            {
                return int.Parse(document);
            }
        }

        internal String Key
        {
            get
            {
                return key;
            }
        }

    }
}
