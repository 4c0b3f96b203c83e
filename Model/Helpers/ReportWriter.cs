/*
 * Turns report sections into files. Controllers build SeccionReporte blocks and call write, which
 * picks Excel or PDF by the path's extension, or they pass an XElement to writeXml. Both public
 * methods catch every exception and report only a bool, so callers get no error detail. The Excel
 * writer fills one sheet, or one sheet per section; the PDF writer puts each section in a table on
 * landscape letter pages.
 */
using ClosedXML.Excel;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Model.Helpers
{
    /// <summary>
    /// A block of a report: its title, column headers and rows.
    /// </summary>
    public class SeccionReporte
    {
        public string Titulo { get; set; }
        public string[] Encabezados { get; set; }
        /// <summary>
        /// Starts empty, so a section with no rows still writes its title and headers.
        /// </summary>
        public List<string[]> Filas { get; set; } = new List<string[]>();
    }

    /// <summary>
    /// Writes a report as .xlsx (ClosedXML) or .pdf (iTextSharp) by the path's extension, and
    /// the SAT XML files.
    /// </summary>
    public static class ReportWriter
    {
        /// <summary>
        /// True only when the file was written. With seccionPorPagina each section gets its own
        /// sheet (Excel) or page (PDF); otherwise they follow one another.
        /// </summary>
        public static bool write(string path, string titulo, List<SeccionReporte> secciones, bool seccionPorPagina = false)
        {
            try
            {
                // The extension is compared in lower case, so "Report.PDF" is accepted. A null
                // path gives an empty extension, and write returns false.
                string extension = Path.GetExtension(path ?? "").ToLowerInvariant();
                if (extension == ".xlsx")
                    writeExcel(path, titulo, secciones, seccionPorPagina);
                else if (extension == ".pdf")
                    writePdf(path, titulo, secciones, seccionPorPagina);
                else
                    return false;
                // Success means the file is found at the path after writing.
                return File.Exists(path);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes a SAT XML file; true only when it was written.
        /// </summary>
        public static bool writeXml(string path, XElement raiz)
        {
            try
            {
                // The null standalone value leaves that attribute out of the declaration.
                new XDocument(new XDeclaration("1.0", "UTF-8", null), raiz).Save(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void writeExcel(string path, string titulo, List<SeccionReporte> secciones, bool seccionPorPagina)
        {
            using (var libro = new XLWorkbook())
            {
                // hoja and fila carry across sections. Without seccionPorPagina, one sheet named
                // "Reporte" is made for the first section, and later sections continue below it.
                IXLWorksheet hoja = null;
                int fila = 1;
                foreach (var seccion in secciones)
                {
                    if (hoja == null || seccionPorPagina)
                    {
                        // The number prefix makes each sheet name different even when titles
                        // match; for example, the third section's sheet is "3 " plus its title.
                        string nombre = seccionPorPagina ? (libro.Worksheets.Count + 1) + " " + seccion.Titulo : "Reporte";
                        hoja = libro.Worksheets.Add(limpiarNombreHoja(nombre));
                        hoja.Cell(1, 1).Value = titulo;
                        hoja.Cell(1, 1).Style.Font.Bold = true;
                        // Row 1 holds the report title and row 2 stays blank, so the first section
                        // starts on row 3.
                        fila = 3;
                    }
                    hoja.Cell(fila, 1).Value = seccion.Titulo;
                    // fila++ after the section title moves to the header row.
                    hoja.Cell(fila++, 1).Style.Font.Bold = true;
                    for (int c = 0; c < seccion.Encabezados.Length; c++)
                    {
                        hoja.Cell(fila, c + 1).Value = seccion.Encabezados[c];
                        hoja.Cell(fila, c + 1).Style.Font.Bold = true;
                    }
                    fila++;
                    foreach (var valores in seccion.Filas)
                    {
                        for (int c = 0; c < valores.Length; c++)
                            hoja.Cell(fila, c + 1).Value = valores[c];
                        fila++;
                    }
                    // A blank row separates the sections on a shared sheet. For example, a section
                    // starting at row 3 with two rows uses rows 3 to 6, and the next starts at row
                    // 8.
                    fila++;
                }
                libro.SaveAs(path);
            }
        }

        private static string limpiarNombreHoja(string nombre)
        {
            // Excel rejects these characters in sheet names and names longer than 31 characters.
            foreach (char c in new[] { ':', '\\', '/', '?', '*', '[', ']' })
                nombre = nombre.Replace(c, ' ');
            return nombre.Length > 31 ? nombre.Substring(0, 31) : nombre;
        }

        private static void writePdf(string path, string titulo, List<SeccionReporte> secciones, bool seccionPorPagina)
        {
            var fuenteTitulo = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 12);
            var fuenteEncabezado = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 8);
            var fuente = FontFactory.GetFont(FontFactory.HELVETICA, 8);

            using (var stream = new FileStream(path, FileMode.Create))
            {
                // Landscape letter pages with 30-point margins on every side.
                var documento = new Document(PageSize.Letter.Rotate(), 30, 30, 30, 30);
                // Attaching the writer before Open makes everything added afterwards go into
                // stream.
                PdfWriter.GetInstance(documento, stream);
                documento.Open();
                documento.Add(new Paragraph(titulo, fuenteTitulo));
                bool primera = true;
                foreach (var seccion in secciones)
                {
                    // The first section shares the page with the opening title. When sections are
                    // split, each later one begins a new page with the title repeated.
                    if (seccionPorPagina && !primera)
                    {
                        documento.NewPage();
                        documento.Add(new Paragraph(titulo, fuenteTitulo));
                    }
                    primera = false;
                    documento.Add(new Paragraph(seccion.Titulo, fuenteEncabezado) { SpacingBefore = 8, SpacingAfter = 4 });

                    // One column per header. Cells fill left to right, so each row needs exactly
                    // as many values as there are headers to stay aligned.
                    var tabla = new PdfPTable(seccion.Encabezados.Length) { WidthPercentage = 100 };
                    foreach (var encabezado in seccion.Encabezados)
                        tabla.AddCell(new Phrase(encabezado, fuenteEncabezado));
                    foreach (var valores in seccion.Filas)
                        foreach (var valor in valores)
                            tabla.AddCell(new Phrase(valor ?? "", fuente));
                    documento.Add(tabla);
                }
                // Close finishes the PDF before the using block disposes the stream.
                documento.Close();
            }
        }
    }
}
