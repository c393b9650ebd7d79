using System.Drawing;
using System.Windows.Forms;

namespace NordeLin {
    internal static class OnayPenceresi {
        internal static bool Sor(IWin32Window sahip, string baslik, string metin, string evet, string hayir) {
            using (Form f = new Form()) {
                f.Text = baslik; f.FormBorderStyle = FormBorderStyle.FixedDialog; f.MaximizeBox = false; f.MinimizeBox = false;
                f.ShowInTaskbar = false; f.StartPosition = FormStartPosition.CenterScreen; f.ClientSize = new Size(380, 150);
                f.BackColor = Tasarim.Zemin; f.ForeColor = Tasarim.Yazi; f.Font = Tasarim.Metin(9.5f, false);
                f.Controls.Add(new Label { Text = metin, Location = new Point(20, 20), Size = new Size(340, 70) });
                Button e = Dugme(evet, DialogResult.OK, 170, Tasarim.PR), h = Dugme(hayir, DialogResult.Cancel, 275, Tasarim.Zemin);
                f.Controls.Add(e); f.Controls.Add(h);
                f.AcceptButton = e; f.CancelButton = h;
                return f.ShowDialog(sahip) == DialogResult.OK;
            }
        }

        static Button Dugme(string metin, DialogResult sonuc, int x, Color renk) {
            Button b = new Button { Text = metin, DialogResult = sonuc, Location = new Point(x, 105), Size = new Size(90, 30) };
            b.FlatStyle = FlatStyle.Flat; b.BackColor = renk;
            return b;
        }
    }
}
