/*
 * A group of differences with bounds in the first and second document and the comma-joined keys of
 * its members. As in Diff, numbers are parsed on each read.
 */
using System;
using System.Collections.Generic;

namespace sytavel.Pdfc.Results
{
    public class DiffGroups
    {
        private readonly string boundsFirst;
        private readonly string boundsSecond;
        private readonly string type;
        private readonly string message;
        internal readonly string keys;


        public Tuple<int, int, int, int> BoundsFirst
        {
            get
            {
                // Same format as Diff.Bounds: "1;2;3;4" gives (1,2,3,4), and too few parts throw
                // IndexOutOfRangeException.
                string[] sBounds = boundsFirst.Split(';');
                return new Tuple<int, int, int, int>(int.Parse(sBounds[0]), int.Parse(sBounds[1]), int.Parse(sBounds[2]), int.Parse(sBounds[3]));
            }
        }

        public Tuple<int, int, int, int> BoundsSecond
        {
            get
            {
                string[] sBounds = boundsSecond.Split(';');
                return new Tuple<int, int, int, int>(int.Parse(sBounds[0]), int.Parse(sBounds[1]), int.Parse(sBounds[2]), int.Parse(sBounds[3]));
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

        internal List<string> Keys
        {
            get
            {
                // Returns a new list on each read. "a,b" gives ["a","b"], and an empty string
                // gives one empty key, not an empty list.
                return new List<string>(keys.Split(','));
            }
        }

    }
}
