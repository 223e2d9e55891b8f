/*
 * Command-line entry point that takes a folder and an output file name, collects the folder's PDF
 * files except the output itself, and merges them into that folder through
 * Funzioni.MergeMultiplePDF. Messages are printed in Italian. On any failure the console waits for
 * a key press; on success it pauses one second and exits.
 */
using System;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Threading;

namespace QEPdfLab
{
    class Program
    {
        static void Main(string[] args)
        {
            // Set to true only after the merge returns, so bad arguments, no files and exceptions
            // all leave it false.
            Boolean Ok = false;

            try
            {
                if (args.Length == 2)
                {
                    string Dir = args[0];
                    string Outfilename = args[1];
                    // The output name is relative to the folder, e.g. "C:\docs" and "all.pdf" give
                    // C:\docs\all.pdf.
                    string Outfile = Path.Combine(Dir, Outfilename);

                    if (Directory.Exists(Dir))
                    {
                        // Only files matching *.pdf, the output itself left out, are merged, in
                        // the order GetFiles returns them.
                        string[] Files = Array.FindAll(Directory.GetFiles(Dir,"*.pdf"),
                            f => Path.GetFullPath(f) != Path.GetFullPath(Outfile));

                        if (Files.Length > 0)
                        {
                            Funzioni.MergeMultiplePDF(Files, Outfile);
                            Ok = true;
                        }
                        else Console.WriteLine("Non sono presenti pdf nella cartella!");
                    }
                    else Console.WriteLine("Directory inesistente!");
                }
                else Console.WriteLine("Numero parametri errato!");
            }
            catch(Exception e)
            {
                // Also catches errors raised while merging, such as an unreadable PDF.
                Console.WriteLine("Errore imprevisto: " + e.Message);
            }

            if (!Ok)
            {
                Console.WriteLine("Premi un tasto per continuare...");
                Console.ReadKey();
            }
            else Thread.Sleep(1000);

        }
    }
}
