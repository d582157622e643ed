using System.Xml.Linq;

namespace Brarovo.Front.Api.Data.Device.Tasks
{
    /// <summary>
    /// Printable text as markup: one child element per line (f0, f1, f2, barcode, logo, qrcode,
    /// pagecut). It stands wherever its markup is read.
    /// </summary>
    public sealed class Document
    {
        public Document(XElement markup)
        {
            Markup = markup;
        }

        public XElement Markup { get; }

        public static implicit operator XElement(Document document) => document?.Markup;
    }
}
