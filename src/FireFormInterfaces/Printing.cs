namespace FireFormInterfaces
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// The caller's print settings.
    /// </summary>
    public class PrintParameters
    {
        public enum FormKindEnum
        {
            Shared,
            Recipient
        }

        public enum PrintTypeEnum
        {
            Standard,
            Enrichment,
            Double_siding
        }

        /// <summary>
        /// Recipient puts one recipient on each page; Shared fills the page's slots in order.
        /// </summary>
        public FormKindEnum FormKind { get; set; }

        /// <summary>
        /// The layout's own print type adds the template's back page after each filled page.
        /// </summary>
        public PrintTypeEnum PrintType { get; set; }

        public bool IsDraft { get; set; }

        /// <summary>
        /// Values for fields that the forms leave empty; a name ending in a slot number goes with
        /// that slot.
        /// </summary>
        public List<FieldData> DefaultData { get; set; } = new List<FieldData>();

        /// <summary>
        /// How far, in points, every printed page is moved: X to the right, Y up.
        /// </summary>
        public PointF PrePrintedOffset { get; set; }

        /// <summary>
        /// How much, in points, the printed content grows in width and height.
        /// </summary>
        public SizeF PrePrintedSizeOffset { get; set; }
    }

    /// <summary>
    /// A layout that makes a PDF of the forms.
    /// </summary>
    public interface IPrint
    {
        Stream PrintToPDF(List<object> forms, PrintParameters parameters);
    }

    /// <summary>
    /// A layout that sends the forms to the printer.
    /// </summary>
    public interface IPhysicalPrint
    {
        void Print(List<object> forms, PrintParameters parameters);
    }
}
