/*
 * Tests for startup. They cover how launch arguments are parsed and rebuilt into a relaunch
 * command line, how settings are saved, reloaded and upgraded, how the tray menu follows the
 * engine's state, and how the start-with-Windows switch writes both the setting and the Run
 * registry value. Each test inherits a fresh settings folder from ProfilTesti, and the constructor
 * builds the Motor on that test's own settings and writer.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace NordeLin.Tests {
    public class BaslangicTestleri : ProfilTesti {
        readonly Motor motor;

        public BaslangicTestleri() { motor = new Motor(ayarlar, yazici); }

        [Fact]
        public void ArgumanlarCozulurVeKalanlarYenidenAcilistaGecer() {
            AcilisArgumanlari a = AcilisArgumanlari.Coz(new[] { "--tepsi", "--kuru", "--klasor", "P r", "--guncellendi-eski", "0.5.7",
                "--tasindi", "--sayfa", "ana", "--kuruldu-eski", "x.exe", "--cihaz", "Masa", "--sessiz" });
            // Kaldir stays false because --kaldir is not among the arguments.
            Assert.True(a.Tepsi && a.Kuru && a.Tasindi && a.Sessiz && !a.Kaldir);
            Assert.Equal(new[] { "P r", "ana", "Masa", "0.5.7", "x.exe" }, new[] { a.Klasor, a.Sayfa, a.CihazAdi, a.GuncellendiEski, a.KurulduEski });
            Program.Argumanlar = a.Kalanlar;
            // Compared with the input, the relaunch line drops --tepsi and the two -eski options
            // with their values. It quotes "P r" because of the space and moves --tasindi to the
            // end.
            Assert.Equal("--kuru --klasor \"P r\" --sayfa ana --cihaz Masa --sessiz --tasindi", Program.YenidenAcmaArgumanlari());
        }

        [Fact]
        public void AyarlarKaydedilipYuklenirVeEksikAnahtarYukseltilir() {
            // The folder is empty, so loading reports an upgrade.
            Assert.True(ayarlar.Yukseltildi);
            // The file leaves out the WindowsIleBaslat key, so loading it must fill that key in
            // and mark the settings upgraded.
            File.WriteAllText(Path.Combine(Ayarlar.Klasor, "ayarlar.ini"), "SunucuAdresi=https://ornek\r\nYazmaAcik=False\r\n");
            Ayarlar a = Ayarlar.Yukle();
            // The missing key comes back as true, while the saved YazmaAcik=False is kept.
            Assert.True(a.Yukseltildi && a.WindowsIleBaslat && !a.YazmaAcik);
            a.WindowsIleBaslat = false;
            a.Kaydet();
            Ayarlar b = Ayarlar.Yukle();
            // After saving, every key is present, so the next load is not an upgrade and the false
            // value survives the round trip.
            Assert.False(b.Yukseltildi || b.WindowsIleBaslat || b.YazmaAcik);
            Assert.Equal("https://ornek", b.SunucuAdresi);
        }

        [Fact]
        public void TepsiMenusuMotoruIzlerVeYazmayiDegistirir() {
            // With true as the last argument the form starts hidden, as the next assert checks.
            using (AnaForm form = new AnaForm(ayarlar, motor, yazici, true)) {
                // The tray icon is a private field, so it is read by reflection to reach its
                // context menu items.
                ToolStripItemCollection m = ((NotifyIcon)typeof(AnaForm).GetField("simge", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(form)).ContextMenuStrip.Items;
                // Before a connection, menu item 3 is disabled and a Yuvarlakcik sits in the
                // form's first control.
                Assert.True(!form.Visible && !m[3].Enabled && form.Controls[0].Controls.OfType<Yuvarlakcik>().Any());
                // The engine's state is set by hand, so the test needs no server.
                motor.Durum = "Bağlı"; motor.Baglandi = motor.OturumAcik = motor.TelefonVar = true;
                // Bekle pumps messages, which lets the form refresh the menu text from Durum.
                Yardim.Bekle(() => m[0].Text == "NordeLin · Bağlı");
                Assert.True(m[3].Enabled && !form.Controls[0].Controls.OfType<Yuvarlakcik>().Any());
                m[3].PerformClick();
                // Clicking item 3 turns the writer off at once; its label only changes after the
                // next refresh.
                Assert.False(yazici.Acik);
                Yardim.Bekle(() => m[3].Text == "Yazmayı başlat");
                // Item 2 makes the hidden form visible.
                m[2].PerformClick();
                Assert.True(form.Visible);
                form.Close();
                Assert.False(form.Visible);
            }
        }

        [Fact]
        public void WindowsIleBaslatAnahtariAyariVeCalistirDegeriniYazar() {
            using (AnaForm form = new AnaForm(ayarlar, motor, yazici, false)) {
                form.GelistirmeSayfasi("ana");
                AnahtarKutusu k = form.Controls[0].Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<AnahtarKutusu>())
                    .Single(a => a.AccessibleName == "Windows ile başlat");
                HkcuKayitDefteri kayit = new HkcuKayitDefteri();
                // Fresh settings have the switch on, so the first toggle turns it off and removes
                // the Run value.
                k.Degistir();
                Assert.False(Ayarlar.Yukle().WindowsIleBaslat);
                Assert.Null(kayit.Oku(Kurulum.CalistirAnahtari, "NordeLin"));
                k.Degistir();
                Assert.True(Ayarlar.Yukle().WindowsIleBaslat);
                // When on, the Run value is the quoted executable path followed by --tepsi.
                Assert.Equal("\"" + Application.ExecutablePath + "\" --tepsi", kayit.Oku(Kurulum.CalistirAnahtari, "NordeLin"));
                // This test writes to the real HKCU registry, so it removes the value itself.
                kayit.Sil(Kurulum.CalistirAnahtari, "NordeLin");
            }
        }
    }
}
