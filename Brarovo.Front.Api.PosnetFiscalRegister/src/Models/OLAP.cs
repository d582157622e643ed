/*
 * Holds a NIP and TypeDocument string pair, which can only be created through Create and is
 * rendered as compact JSON by ToString.
 */
using Newtonsoft.Json;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Models
{
    internal class OLAP
    {
        /// <summary>
        /// Newtonsoft uses this private constructor when deserializing, matching its parameters to
        /// the JSON property names regardless of case.
        /// </summary>
        [JsonConstructor]
        private OLAP(string nIP, string typeDocument)
        {
            this.NIP = nIP;
            this.TypeDocument = typeDocument;
        }

        [JsonProperty("NIP")]
        internal string NIP { get; private set; }

        [JsonProperty("TypeDocument")]
        internal string TypeDocument { get; private set; }

        internal static OLAP Create(string nIP, string typeDocument)
        {
            return new OLAP(nIP, typeDocument);
        }

        /// <summary>
        /// Writes keys NIP and TypeDocument; the JsonProperty attributes are what include the
        /// internal properties.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
