/*
 * Serializable state holding an optional total income sum, converted to and from JSON with
 * Newtonsoft.
 */
using Newtonsoft.Json;
using System;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Models
{
    [Serializable]
    sealed class VerifierState
    {
        /// <summary>
        /// Stays null when no sum is set and is then written as JSON null.
        /// </summary>
        public decimal? TotalIncomeSum { get; set; }

        public static string SerializeState(VerifierState verifierState)
        {
            return JsonConvert.SerializeObject(verifierState);
        }

        public static VerifierState DeserializeState(string data)
        {
            return JsonConvert.DeserializeObject<VerifierState>(data);
        }
    }
}
