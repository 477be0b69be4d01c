using System.Runtime.Serialization;

namespace DraviBex.Common
{
    /// <summary>
    /// One parameter: a key and its value.
    /// </summary>
    [DataContract(Name = "P")]
    public class P
    {
        /// <summary>
        /// K and V are the JSON keys in Settings.json. Renaming them loses stored settings.
        /// </summary>
        [DataMember(Name = "K")]
        public string K = string.Empty;
        [DataMember(Name = "V")]
        public string V = string.Empty;

        public P(string k, string v)
        {
            K = k;
            V = v;
        }
    }
}
