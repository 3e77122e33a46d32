// Stand-in for the obfuscator's marker attribute that C1.Win.FlexPivot puts on types whose names
// must survive obfuscation. It carries no behaviour; written from its callers.
using System;

namespace SmartAssembly.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Delegate)]
    public sealed class DoNotObfuscateTypeAttribute : Attribute
    {
    }
}
