// Stand-in for NaughtyAttributes' inspector attributes: markers only.
using System;

namespace NaughtyAttributes
{
    public class ReadOnlyAttribute : Attribute { }
    public class ButtonAttribute : Attribute { }
}
