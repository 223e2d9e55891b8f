/*
 * Tests a PDF merging program in two ways: end to end, by running the assembly that holds Funzioni
 * inside a pseudo-terminal and reading what it prints, and directly, by calling
 * Funzioni.MergeMultiplePDF. Each test gets a fresh temporary folder from NewDir, fills it with
 * PDFs built by MakePdf, then checks page counts, page sizes, form fields or console messages.
 */
using System.Diagnostics;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xunit;

namespace QEPdfLab.Tests
{
    public class ProgramTests
    {
        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Writes a PDF of the given pages; with a field name, the first page holds a text field.
        static string MakePdf(string file, int pages, Rectangle size, string field = null)
        {
            Document document = new Document(size);
            using (FileStream stream = new FileStream(file, FileMode.Create))
            {
                PdfWriter writer = PdfWriter.GetInstance(document, stream);
                document.Open();
                for (int i = 1; i <= pages; i++)
                {
                    // A new page starts before every page but the first, so pages=3 makes two
                    // NewPage calls and three paragraphs.
                    if (i > 1) document.NewPage();
                    document.Add(new Paragraph("Pagina " + i));
                }
                if (field != null)
                    writer.AddAnnotation(new TextField(writer, new Rectangle(50, 50, 200, 80), field).GetTextField());
                document.Close();
            }
            return file;
        }

        // Starts the program in a terminal, as a user does, with one key typed ahead for Console.ReadKey.
        static string Run(params string[] args)
        {
            // Each argument is wrapped in single quotes so that a path with spaces stays one shell
            // argument.
            string command = "dotnet '" + typeof(Funzioni).Assembly.Location + "' '" + string.Join("' '", args) + "'";
            // script -qec runs the command under a pseudo-terminal and discards its typescript
            // into /dev/null, so Console.ReadKey finds a terminal while the program's output still
            // reaches this process.
            ProcessStartInfo info = new ProcessStartInfo("script", new[] { "-qec", command, "/dev/null" })
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (Process process = Process.Start(info))
            {
                // One typed key lets the program's closing pause return instead of blocking the
                // test.
                process.StandardInput.Write("x");
                process.StandardInput.Close();
                return process.StandardOutput.ReadToEnd();
            }
        }

        [Fact]
        public void MergesEveryPdfOfTheFolderIntoTheNamedOutput()
        {
            string dir = NewDir();
            MakePdf(Path.Combine(dir, "uno.pdf"), 2, PageSize.A4);
            MakePdf(Path.Combine(dir, "due.pdf"), 3, PageSize.A4);
            // The text file must be skipped, so the merge holds 2 + 3 = 5 pages.
            File.WriteAllText(Path.Combine(dir, "note.txt"), "non un pdf");

            Assert.DoesNotContain("Premi un tasto", Run(dir, "unito.pdf"));
            Assert.Equal(5, new PdfReader(Path.Combine(dir, "unito.pdf")).NumberOfPages);

            // A second run leaves the earlier output out of the sources.
            Assert.DoesNotContain("Premi un tasto", Run(dir, "unito.pdf"));
            // Had unito.pdf been read back as a source, this would count 2 + 3 + 5 = 10 pages.
            Assert.Equal(5, new PdfReader(Path.Combine(dir, "unito.pdf")).NumberOfPages);
        }

        [Theory]
        [InlineData("argomenti", "Numero parametri errato!")]
        [InlineData("cartella", "Directory inesistente!")]
        [InlineData("vuota", "Non sono presenti pdf nella cartella!")]
        [InlineData("danneggiato", "Errore imprevisto: ")]
        public void EachMistakeIsToldThenWaitsForAKey(string mistake, string message)
        {
            string dir = NewDir();
            // A text file named rotto.pdf makes the PDF read fail; for the other cases the folder
            // holds no PDF at all.
            File.WriteAllText(Path.Combine(dir, mistake == "danneggiato" ? "rotto.pdf" : "note.txt"), "non un pdf");

            string output = Run(mistake == "argomenti" ? new[] { dir }
                : new[] { mistake == "cartella" ? Path.Combine(dir, "manca") : dir, "unito.pdf" });

            // Any text may follow the message, and the carriage return is optional before the
            // pause prompt.
            Assert.Matches(message + ".*\\r?\\nPremi un tasto per continuare\\.\\.\\.", output);
        }

        [Fact]
        public void MergeFollowsTheArrayOrderOverwritesTheOutputAndKeepsFormFields()
        {
            string dir = NewDir();
            string output = Path.Combine(dir, "unito.pdf");
            // The 200000 zero bytes already in place mean a smaller result proves the output was
            // replaced.
            File.WriteAllBytes(output, new byte[200000]);

            Funzioni.MergeMultiplePDF(new[]
            {
                MakePdf(Path.Combine(dir, "z.pdf"), 1, PageSize.A5, "nome"),
                MakePdf(Path.Combine(dir, "a.pdf"), 2, PageSize.A4),
            }, output);

            PdfReader reader = new PdfReader(output);
            Assert.True(new FileInfo(output).Length < 200000);
            Assert.Equal(3, reader.NumberOfPages);
            // z.pdf sorts after a.pdf by name yet comes first, so the array order decides; page 3
            // is the last page of a.pdf.
            Assert.Equal(PageSize.A5.Height, reader.GetPageSize(1).Height);
            Assert.Equal(PageSize.A4.Height, reader.GetPageSize(3).Height);
            Assert.Contains("nome", reader.AcroFields.Fields.Keys);
        }
    }
}
