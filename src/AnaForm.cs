using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordeLin {
    // Ana pencere ve tepsi simgesi
    internal sealed class AnaForm : Form {
        readonly Ayarlar ayarlar;
        readonly Motor motor;
        readonly Yazici yazici;
        readonly NotifyIcon simge;
        readonly TepsiMenusu menu;
        readonly FlowLayoutPanel sayfa;
        readonly Timer zamanlayici;
        bool gorunur;
        string sabitSayfa, telefonDugmesi;

        internal AnaForm(Ayarlar ayarlar, Motor motor, Yazici yazici, bool tepsi) {
            this.ayarlar = ayarlar; this.motor = motor; this.yazici = yazici;
            gorunur = !tepsi;
            Text = "NordeLin"; ClientSize = new Size(360, 460); StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedSingle; MaximizeBox = false;
            BackColor = Tasarim.Zemin; ForeColor = Tasarim.Yazi; Font = Tasarim.Metin(9.5f, false);
            sayfa = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(24) };
            Controls.Add(sayfa);
            ContextMenuStrip m = new ContextMenuStrip();
            menu = new TepsiMenusu(m, Tasarim.Soluk, BaskaOrnekGeldi, () => yazici.Acik = !yazici.Acik,
                motor.TelefonBagla, motor.PaneliAc, motor.DestekAc, Application.Exit);
            simge = new NotifyIcon { Icon = SystemIcons.Application, Text = "NordeLin", ContextMenuStrip = m, Visible = true };
            simge.DoubleClick += (s, e) => BaskaOrnekGeldi();
            // Başka örnekten gelen BeginInvoke için tutamaç baştan oluşturulur
            CreateHandle();
            zamanlayici = new Timer { Interval = 400 };
            zamanlayici.Tick += (s, e) => Yenile();
            zamanlayici.Start();
            Yenile();
            if (Program.GuncellendiEskiSurum != null)
                simge.ShowBalloonTip(8000, "NordeLin güncellendi", "NordeLin " + Program.GuncellendiEskiSurum + " sürümünden "
                    + motor.Surum + " sürümüne güncellendi.", ToolTipIcon.Info);
        }

        // --tepsi ile açılınca pencere gizli kalır
        protected override void SetVisibleCore(bool value) { base.SetVisibleCore(gorunur && value); }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; gorunur = false; Hide(); return; }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e) {
            zamanlayici.Stop(); simge.Visible = false; simge.Dispose();
            base.OnFormClosed(e);
        }

        internal void BaskaOrnekGeldi() {
            gorunur = true;
            Show();
            if (WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;
            Activate();
        }

        internal void GelistirmeSayfasi(string ad) { sabitSayfa = ad; Kur(); }

        void Yenile() {
            telefonDugmesi = motor.TelefonVar ? "Telefonu değiştir" : "Telefon bağla";
            if (menu.Guncelle(motor.Durum, yazici.Acik, motor.Baglandi, telefonDugmesi, motor.OturumAcik)) Kur();
        }

        void Kur() {
            int w = ClientSize.Width - 48;
            sayfa.SuspendLayout();
            while (sayfa.Controls.Count > 0) sayfa.Controls[0].Dispose();
            if ((sabitSayfa ?? (motor.OturumAcik ? "ana" : "giris")) == "giris") {
                sayfa.Controls.Add(new Yuvarlakcik(Tasarim.PR, "N", 64));
                sayfa.Controls.Add(new Label { Text = "Telefonunuzdan gönderdiklerinizi bu bilgisayarda yazmak için oturum açın.",
                    AutoSize = true, MaximumSize = new Size(w, 0), Margin = new Padding(0, 12, 0, 6) });
                sayfa.Controls.Add(Dugme("Oturum aç", motor.OturumAc, w));
            } else {
                string hesap = motor.Hesap;
                Panel ust = new Panel { Size = new Size(w, 48) };
                ust.Controls.Add(new AvatarKutu(string.IsNullOrEmpty(hesap) ? null : hesap.Substring(0, 1).ToUpper(), 40));
                ust.Controls.Add(new Label { Text = (hesap ?? "NordeLin") + "\n" + motor.Durum, Location = new Point(52, 6), AutoSize = true });
                sayfa.Controls.Add(ust);
                if (!motor.Baglandi || !motor.TelefonVar)
                    sayfa.Controls.Add(new UyariKutu(!motor.Baglandi ? "Sunucuya ulaşılamıyor; bağlantı gelince sürer."
                        : "Telefon bağlı değil.", w));
                sayfa.Controls.Add(Anahtar("Telefondan geleni yaz", yazici.Acik, w, a => yazici.Acik = a));
                sayfa.Controls.Add(Anahtar("Windows ile başlat", ayarlar.WindowsIleBaslat, w, a => {
                    ayarlar.WindowsIleBaslat = a; ayarlar.Kaydet();
                    try { ayarlar.WindowsIleBaslatUygula(); } catch (Exception) { }
                }));
                sayfa.Controls.Add(Dugme(telefonDugmesi, motor.TelefonBagla, w));
                sayfa.Controls.Add(Dugme("Paneli aç", motor.PaneliAc, w));
                sayfa.Controls.Add(Dugme("Destek talebi aç", motor.DestekAc, w));
            }
            sayfa.ResumeLayout();
        }

        static Button Dugme(string metin, Action tik, int w) {
            Button b = new Button { Text = metin, Size = new Size(w, 34), FlatStyle = FlatStyle.Flat, BackColor = Tasarim.PR, ForeColor = Color.White, Margin = new Padding(0, 6, 0, 0) };
            b.FlatAppearance.BorderSize = 0;
            b.Click += (s, e) => tik();
            return b;
        }

        static Panel Anahtar(string metin, bool acik, int w, Action<bool> degisti) {
            Panel p = new Panel { Size = new Size(w, 30), Margin = new Padding(0, 6, 0, 0) };
            AnahtarKutusu k = new AnahtarKutusu(acik) { Location = new Point(w - 44, 4), AccessibleName = metin };
            k.Degisti += degisti;
            p.Controls.Add(new Label { Text = metin, Location = new Point(0, 6), AutoSize = true });
            p.Controls.Add(k);
            return p;
        }
    }
}
