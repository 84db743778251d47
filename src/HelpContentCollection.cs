using System.Collections.Generic;

namespace Editor
{
    /// <summary>
    /// The help entries the help window shows, one per overload.
    /// </summary>
    public class HelpContentCollection : List<HelpContent>
    {
    }

    /// <summary>
    /// One overload's signature and documentation summary.
    /// </summary>
    public class HelpContent
    {
        public HelpContent(string signature, string summary)
        {
            Signature = signature;
            Summary = summary;
        }

        public string Signature { get; private set; }
        public string Summary { get; private set; }
    }
}
