using System;
using System.Collections.Generic;

namespace sytavel.ProcessBridge.Json
{
  /**
   * A fallback to access the needed type in Java Process after the class information is missing.
   */
  internal interface IJsonSubTypeResolver
  {

    /**
     * Check the extraFieldValues if a type is associated with this object instance. See
     * HashMap or ArrayList implementation for more details.
     */
    Type GetTypeFor(IDictionary<string, object> fieldValues, Dictionary<string, object> extraFieldValues);
  }
}
