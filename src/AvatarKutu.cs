/*
 * A round badge that fills a circle, outlines it thinly and centres a short text in it. It is
 * square at the given size and never takes focus.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NordeLin
{
    internal sealed class AvatarKutu : Control
    {
        private readonly string harf;
        public AvatarKutu(string harf, int boy)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false); TabStop = false;
            // Null text is shown as "?".
            this.harf = harf ?? "?"; Size = new Size(boy, boy); Margin = new Padding(0);
            AccessibleRole = AccessibleRole.Graphic;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Tasarim.ArkaRenk(this)); g.SmoothingMode = SmoothingMode.AntiAlias;
            Color alt = Color.FromArgb(42, 37, 88);
            // Width-1 and Height-1 keep the ellipse inside the control's pixel bounds.
            using (SolidBrush b = new SolidBrush(alt)) g.FillEllipse(b, 0, 0, Width - 1, Height - 1);
            using (Pen p = new Pen(Tasarim.Kar(Tasarim.PR, alt, 0.55f), 1f)) g.DrawEllipse(p, .5f, .5f, Width - 2, Height - 2);
            // Badges wider than 30px use a 10pt font and smaller ones 7.5pt, so 32 gives 10 and 24
            // gives 7.5. NoPrefix keeps "&" literal.
            TextRenderer.DrawText(g, harf, Tasarim.Baslik(Width > 30 ? 10f : 7.5f, true), new Rectangle(0, 0, Width, Height), Color.FromArgb(214, 208, 255), TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);
        }
    }
}
