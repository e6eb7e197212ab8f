/*
 * Wraps the remote result of a comparison and is built from the task that PDFComparer.Compare
 * returns. Queries run synchronously, most through the helper class, while Dispose starts a close
 * without waiting. Hiding differences collects the Key of each Diff, or every key of each
 * DiffGroups, and sends them as one list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using sytavel.Pdfc.Error;
using sytavel.Pdfc.Generator.Message;
using sytavel.Pdfc.Generator.Model;
using sytavel.ProcessBridge;
using sytavel.ProcessBridge.Callback;
using sytavel.ProcessBridge.Handler;

namespace sytavel.Pdfc.Results
{
    public class ResultModel : BridgedObject, IDisposable
    {
        private const string CLASS = "com.inet.pdfc.results.ResultModel";

        internal ResultModel(Task<RefObject> reference) : base(reference) { }

        public int GetDifferencesCount(Boolean filtered) 
        {
            return Handle<int>(CLASS, "getDifferencesCount", GetReference(), filtered);
        }

        public List<DiffGroups> GetDifferenceGroupsList(Boolean filtered) 
        {
            return Handle<List<DiffGroups>>(PDFC.API_HELPER, "getDifferenceGroupsList", GetReference(), filtered);
        }

        public List<Diff> GetDifferences(Boolean filtered) 
        {
            return Handle<List<Diff>>(PDFC.API_HELPER, "getDifferences", GetReference(), filtered);
        }

        public InfoData GetComparisonParameters() 
        {
            return Handle<InfoData>(PDFC.API_HELPER, "getComparisonParameters", GetReference());
        }

        public void Dispose() 
        {
            // Only starts the remote close, and the task is not awaited.
            HandleAsync<InfoData>(CLASS, "close", GetReference());
        }
        
        /// <summary>
        /// Returns the count for one modification type, sent by enum name; for example, Type.Add
        /// becomes "Add".
        /// </summary>
        public int GetDifferences(ModificationType.Type type, Boolean filtered) 
        {
            return Handle<int>(PDFC.API_HELPER, "getDifferenceCount", GetReference(), type.ToString(), filtered);
        }

        public void SetDifferencesToHide(List<Diff> differences)
        {
            List<String> keys = new List<string>();
            // A null list throws NullReferenceException at ForEach before any call is made. The
            // int result of the call is ignored.
            differences.ForEach(diff => keys.Add(diff.Key));
            Handle<int>(PDFC.API_HELPER, "setDifferencesToHide", GetReference(), keys);
        }

        public void SetDifferencesToHide(List<DiffGroups> differences)
        {
            List<String> keys = new List<string>();
            // Groups are flattened in order, so keys "a,b" and "c" become ["a","b","c"].
            differences.ForEach(diff => keys.AddRange(diff.Keys));
            Handle<int>(PDFC.API_HELPER, "setDifferencesToHide", GetReference(), keys);
        }
    }
}
