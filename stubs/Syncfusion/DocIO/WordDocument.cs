// Stand-in for Syncfusion DocIO (Syncfusion.DocIO, Syncfusion.DocIO.DLS): a Word document held as
// an Open XML (.docx) package in memory, opened and saved through DocumentFormat.OpenXml. Every
// format is written as a .docx package, whatever the FormatType or the file's extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO
{
    public enum FormatType { Doc, Docx, Word97, Word2013, Dot, StrictDocx, Word2007, Word2010, Word2007Dotx, Word2010Dotx, Word2013Dotx, Dotx, Word2007Docm, Word2010Docm, Word2013Docm, Docm, Word2007Dotm, Word2010Dotm, Word2013Dotm, Dotm, Rtf, Txt, EPub, Html, Xml, Odt, Markdown }
}

namespace Syncfusion.DocIO.DLS
{
    public partial class WordDocument : IDisposable
    {
        byte[] _package;

        /// <summary>An empty document: one body with no paragraphs.</summary>
        public WordDocument()
        {
            using (var stream = new MemoryStream())
            {
                using (var document = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                {
                    document.AddMainDocumentPart().Document = new Document(new Body());
                }
                _package = stream.ToArray();
            }
        }

        /// <summary>Replaces the content with the Word (.docx) file at the path.</summary>
        public void Open(string fileName)
        {
            var package = File.ReadAllBytes(fileName);
            using (WordprocessingDocument.Open(new MemoryStream(package), false))
            {
                // Opening checks that the file is a Word package before it is taken.
            }
            _package = package;
        }

        public void Save(string fileName)
        {
            Save(fileName, FormatType.Docx);
        }

        public void Save(string fileName, FormatType formatType)
        {
            WriteSections();
            File.WriteAllBytes(fileName, _package);
        }

        /// <summary>The text of each paragraph of the body, tables included, in document order.</summary>
        internal List<string> ParagraphTexts()
        {
            WriteSections();
            using (var document = WordprocessingDocument.Open(new MemoryStream(_package), false))
            {
                var body = document.MainDocumentPart?.Document?.Body;
                if (body == null)
                    return new List<string>();
                return body.Descendants<Paragraph>().Select(p => string.Concat(p.Descendants<Text>().Select(t => t.Text))).ToList();
            }
        }

        public void Dispose()
        {
            _package = null;
        }
    }
}
