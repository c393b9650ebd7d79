using System.Drawing;
using System.Drawing.Drawing2D;

namespace NordeLin {
    internal static class Simge {
        // ad simgesi kutu x kutu'luk ızgarada çizilir ve r'ye ölçeklenir
        internal static void Ciz(Graphics g, string ad, RectangleF r, Color renk, float kalinlik, float kutu) {
            if (ad != "warn") return;
            GraphicsState durum = g.Save();
            g.TranslateTransform(r.X, r.Y);
            g.ScaleTransform(r.Width / kutu, r.Height / kutu);
            using (Pen p = new Pen(renk, kalinlik * kutu / r.Width)) {
                p.LineJoin = LineJoin.Round; p.StartCap = LineCap.Round; p.EndCap = LineCap.Round;
                g.DrawPolygon(p, new[] { new PointF(12f, 3f), new PointF(22f, 20.5f), new PointF(2f, 20.5f) });
                g.DrawLine(p, 12f, 9.5f, 12f, 14f);
                g.DrawLine(p, 12f, 17.2f, 12f, 17.3f);
            }
            g.Restore(durum);
        }
    }
}
