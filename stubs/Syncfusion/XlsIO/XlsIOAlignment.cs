// Stand-in for XlsIO's vertical cell alignment (Syncfusion.XlsIO.ExcelVAlign).
namespace Syncfusion.XlsIO
{
    /// <summary>
    /// Only three members in this stub; XlsIO's ExcelVAlign also has justified and distributed
    /// alignment.
    /// </summary>
    public enum ExcelVAlign { VAlignTop, VAlignCenter, VAlignBottom }
}

namespace Syncfusion.XlsIO
{
    /// <summary>A picture placed on a sheet; its size is in pixels.</summary>
    public interface IPictureShape
    {
        int Height { get; set; }
        int Width { get; set; }
    }

    public partial interface IPictures
    {
        IPictureShape AddPicture(int topRow, int leftColumn, string fileName);
        IPictureShape AddPicture(int topRow, int leftColumn, System.Drawing.Image image);
    }

    internal sealed class PictureShape : IPictureShape
    {
        private readonly ClosedXML.Excel.Drawings.IXLPicture _picture;
        internal PictureShape(ClosedXML.Excel.Drawings.IXLPicture picture) { _picture = picture; }

        public int Height { get => _picture.Height; set => _picture.Height = value; }
        public int Width { get => _picture.Width; set => _picture.Width = value; }
    }

    internal sealed partial class Worksheet
    {
        /// <summary>Throws ArgumentException when the file is not an image.</summary>
        public IPictureShape AddPicture(int topRow, int leftColumn, string fileName)
        {
            try
            {
                var picture = Sheet.AddPicture(fileName);
                picture.MoveTo(Sheet.Cell(topRow, leftColumn));
                return new PictureShape(picture);
            }
            catch (System.Exception e) when (!(e is System.ArgumentException))
            {
                throw new System.ArgumentException("Not an image: " + fileName, nameof(fileName), e);
            }
        }

        public IPictureShape AddPicture(int topRow, int leftColumn, System.Drawing.Image image)
        {
            var stream = new System.IO.MemoryStream();
            image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            stream.Position = 0;
            var picture = Sheet.AddPicture(stream);
            picture.MoveTo(Sheet.Cell(topRow, leftColumn));
            return new PictureShape(picture);
        }
    }
}
