/*
 * A circular badge tinted from a given color with a short text centred in that color. It is square
 * at the given size and never takes focus.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NordeLin
{
    internal sealed class Yuvarlakcik : Control
    {
        private readonly Color renk; private readonly string sim;
        public Yuvarlakcik(Color renk, string sim, int boy)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false); TabStop = false;
            // A null text becomes empty, so nothing is drawn inside.
            this.renk = renk; this.sim = sim ?? ""; Size = new Size(boy, boy);
            AccessibleRole = AccessibleRole.Graphic;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Color ark = Tasarim.ArkaRenk(this);
            g.Clear(ark); g.SmoothingMode = SmoothingMode.AntiAlias;
            // The fill and ring colors both come from renk and the background through Tasarim.Kar,
            // with 0.16 for the fill and 0.45 for the ring.
            using (SolidBrush b = new SolidBrush(Tasarim.Kar(renk, ark, 0.16f))) g.FillEllipse(b, 1, 1, Width - 2, Height - 2);
            using (Pen p = new Pen(Tasarim.Kar(renk, ark, 0.45f), 1.5f)) g.DrawEllipse(p, 1.5f, 1.5f, Width - 3, Height - 3);
            // Badges taller than 48px use 20pt text and others 13pt, so 56 gives 20 and 40 gives
            // 13.
            TextRenderer.DrawText(g, sim, Tasarim.Baslik(Height > 48 ? 20f : 13f, true), new Rectangle(0, 0, Width, Height), renk, TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);
        }
    }
}
