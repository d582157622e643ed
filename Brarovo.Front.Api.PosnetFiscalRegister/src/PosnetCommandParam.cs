/*
 * Holds one name and string value pair, set once by the constructor and read-only afterwards.
 */
namespace Brarovo.Front.Api.PosnetFiscalRegister
{
    internal struct PosnetCommandParam
    {
        public string Name { get; }
        public string Value { get; }

        public PosnetCommandParam(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
