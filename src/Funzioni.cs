/*
 * Merges several PDF files into one output file, in the order given, by appending every page of
 * each input to an iTextSharp PdfCopy writing into a new file stream. Inputs are read one at a
 * time, and each reader is closed before the next opens. The PdfCopy must be attached before
 * document.Open() and before any page is added.
 */
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace QEPdfLab
{
    class Funzioni
    {
        internal static void MergeMultiplePDF(string[] PDFfileNames, string OutputFile)
        {
            Document document = new Document();

            // FileMode.Create overwrites an existing output file.
            using (FileStream newFileStream = new FileStream(OutputFile, FileMode.Create))
            {
                PdfCopy copy = new PdfCopy(document, newFileStream);
                if (copy == null)
                {
                    return;
                }
                
                document.Open();

                foreach (string fileName in PDFfileNames)
                {
                    PdfReader reader = new PdfReader(fileName);
                    try
                    {
                        reader.ConsolidateNamedDestinations();

                        // PDF page numbers are 1-based, so a 3-page input copies pages 1, 2 and 3.
                        for (int i = 1; i <= reader.NumberOfPages; i++)
                        {
                            PdfImportedPage page = copy.GetImportedPage(reader, i);
                            copy.AddPage(page);
                        }

                        if (reader.AcroForm != null)
                        {
                            copy.CopyAcroForm(reader);
                        }
                    }
                    finally
                    {
                        // Runs even if copying a page throws.
                        reader.Close();
                    }
                }

                copy.Close();
                document.Close();
            }
        }
    }
}
