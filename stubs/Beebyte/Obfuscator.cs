// Beebyte Obfuscator stand-in (not the obfuscator): its marker attributes, which have no effect here.
using System;

namespace Beebyte.Obfuscator
{
    [AttributeUsage(AttributeTargets.All)]
    public class SkipAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class SkipRenameAttribute : Attribute { }
}
