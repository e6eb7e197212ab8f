/*
 * ResultModel.GetDifferences sends a Type member's name, such as "Add", as text.
 */
using System;

namespace sytavel.Pdfc.Generator.Model 
{
    public class ModificationType
    {
        public enum Type {
            Add, Remove, Replace, AttributeDifference, ValidationError, MetadataChanged
        };
    }
}
