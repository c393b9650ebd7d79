/*
 * A warning box whose height is fixed at construction by measuring its wrapped text at the given
 * width. It paints a rounded tinted background and border, a warning icon at the left and the text
 * beside it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NordeLin
{
    internal sealed class UyariKutu : Control
    {
        private readonly string metin;
        public UyariKutu(string metin, int w)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false); TabStop = false;
            this.metin = metin ?? "";
            // Measures with the same font, width and flags used in OnPaint so the wrapping
            // matches. The 48 is the text's 38px left offset plus 10px on the right.
            Size s = TextRenderer.MeasureText(this.metin, Tasarim.Metin(9.5f, false), new Size(w - 48, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPrefix);
            // Adds 10px above and below the text with a 38px minimum. A 17px-tall line gives 38,
            // and 51px of text gives 71.
            Size = new Size(w, System.Math.Max(38, s.Height + 20));
            // The text also serves as the accessible name so screen readers read the warning.
            AccessibleRole = AccessibleRole.StaticText; AccessibleName = this.metin;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Color ark = Tasarim.ArkaRenk(this);
            g.Clear(ark); g.SmoothingMode = SmoothingMode.AntiAlias;
            RectangleF r = new RectangleF(0.5f, 0.5f, Width - 1f, Height - 1f);
            Tasarim.YuvarlakDoldur(g, r, 8f, Tasarim.Kar(Tasarim.WA, ark, 0.10f));
            Tasarim.YuvarlakCiz(g, r, 8f, Tasarim.Kar(Tasarim.WA, ark, 0.28f), 1f);
            Simge.Ciz(g, "warn", new RectangleF(12f, 10f, 17f, 17f), Tasarim.WA, 1.75f, 24f);
            TextRenderer.DrawText(g, metin, Tasarim.Metin(9.5f, false), new Rectangle(38, 10, Width - 48, Height - 20), Color.FromArgb(245, 223, 166), TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPrefix);
        }
    }
}
