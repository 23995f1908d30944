namespace LanviLor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// Sends PDF files to the system print queue with `lp`, every page moved and resized first to
    /// line up with pre-printed paper.
    /// </summary>
    public class Render
    {
        private readonly List<string> _files;
        private readonly PointF _offset;
        private readonly SizeF _sizeOffset;

        /// <param name="files">The PDF files to print.</param>
        /// <param name="offset">How far, in points, each page is moved: X to the right, Y up.</param>
        /// <param name="sizeOffset">How much, in points, each page's content grows in width and height.</param>
        public Render(List<string> files, PointF offset, SizeF sizeOffset)
        {
            _files = files;
            _offset = offset;
            _sizeOffset = sizeOffset;
        }

        public void PrintPdf()
        {
            foreach (var file in _files)
            {
                var shifted = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
                using (var output = File.Create(shifted))
                {
                    Generate.WritePages(new[] { File.ReadAllBytes(file) }, output, _offset, _sizeOffset);
                }
                using (var lp = Process.Start(new ProcessStartInfo("lp", new[] { shifted }) { UseShellExecute = false }))
                {
                    lp.WaitForExit();
                    if (lp.ExitCode != 0)
                    {
                        throw new Exception($"lp failed with exit code {lp.ExitCode}");
                    }
                }
                File.Delete(shifted);
            }
        }
    }
}
