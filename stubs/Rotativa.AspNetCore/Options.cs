// Replacement for Rotativa.AspNetCore's page options (see ViewAsPdf.cs): only the values that
// SMS_Vellaria sets. The names are wkhtmltopdf's own values; margins are in millimetres.
namespace Rotativa.AspNetCore.Options
{
    public enum Orientation
    {
        Landscape
    }

    public enum Size
    {
        A4
    }

    public class Margins
    {
        public Margins(int top, int right, int bottom, int left)
        {
            Top = top;
            Right = right;
            Bottom = bottom;
            Left = left;
        }

        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
        public int Left { get; }
    }
}
