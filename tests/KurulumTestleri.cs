using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NordeLin.Tests {
    public class KurulumTestleri {
        static string Yol(params string[] p) { return Path.Combine(new[] { Path.GetTempPath(), "kok" }.Concat(p).ToArray()); }

        [Theory]
        [InlineData(false, false, false, "Downloads", false, null, "Yerlesme")]
        [InlineData(true, true, false, "Downloads", false, null, "Yerlesme")]
        [InlineData(true, false, true, "Downloads", false, null, "Yerlesme")]
        [InlineData(true, false, false, "Programs", true, "0.5.8", "Yerlesme")]
        [InlineData(true, false, false, "Masa", false, null, "Yerlesme")]
        [InlineData(true, false, false, "Downloads", false, "0.5.8", "Yerles")]
        [InlineData(true, false, false, "Temp", true, "0.5.7", "Yerles")]
        [InlineData(true, false, false, "Temp", true, "0.5.10", "KaliciyiAc")]
        [InlineData(true, false, false, "Downloads", true, "0.5.8", "KaliciyiAc")]
        public void KararKopyaninYerineVeSurumeGoreVerilir(bool gomulu, bool kuru, bool profil, string yer, bool kaliciVar, string kayitli, string beklenen) {
            Assert.Equal(beklenen, "" + Kurulum.Karar(gomulu, kuru, profil, Yol(yer, "NordeLin.exe"), Yol("Programs"),
                Yol("Downloads"), Yol("Temp"), kaliciVar, kayitli, "0.5.8"));
        }

        [Fact]
        public void YerlesKopyalarKisayolVeKayitYazarKaldirHepsiniSiler() {
            string kok = Yardim.Gecici(), indirilen = Path.Combine(kok, "Downloads", "NordeLin.exe"), kalici = Path.Combine(kok, "Programs"),
                masa = Path.Combine(kok, "Masa"), menu = Path.Combine(kok, "Menu"), veri = Path.Combine(kok, "Veri");
            Directory.CreateDirectory(Path.GetDirectoryName(indirilen)); Directory.CreateDirectory(kalici);
            File.WriteAllText(indirilen, "yeni");
            File.WriteAllText(Path.Combine(kalici, "NordeLin.exe"), "eski");
            SozlukKayit kayit = new SozlukKayit();
            string exe = Kurulum.Yerles(new YerlesmeOrtami { Exe = indirilen, KaliciKlasor = kalici, Masaustu = masa, BaslatMenusu = menu,
                Kayit = kayit, WindowsIleBaslat = true, Sunucu = "", GomuluSunucu = "http://localhost:8080", Surum = "0.5.8",
                Bugun = new DateTime(2026, 12, 14) }).YeniExe;
            Assert.Equal(Path.Combine(kalici, "NordeLin.exe"), exe);
            Assert.Equal("yeni", File.ReadAllText(exe));
            Assert.Equal("eski", File.ReadAllText(exe + ".eski"));
            Assert.Contains("URL=" + new Uri(exe).AbsoluteUri, File.ReadAllText(Path.Combine(masa, "NordeLin.url")));
            Assert.True(File.Exists(Path.Combine(menu, "NordeLin.url")));
            Assert.Equal("\"" + exe + "\" --tepsi", kayit.Oku(Kurulum.CalistirAnahtari, "NordeLin"));
            Assert.Equal("0.5.8", Kurulum.KayitliSurum(kayit));
            Func<string, string> deger = ad => kayit.D.Single(p => p.Key.EndsWith(@"Uninstall\NordeLin|" + ad)).Value;
            Assert.Equal(new[] { "http://localhost:8080", "20261214", "\"" + exe + "\" --kaldir --sessiz" },
                new[] { deger("URLInfoAbout"), deger("InstallDate"), deger("QuietUninstallString") });

            bool kapatildi = false, cikildi = false;
            KaldirmaPlani plan = Kurulum.Kaldir(new KaldirmaOrtami { Kayit = kayit, CalisaniKapat = () => kapatildi = true,
                SunucudaCikis = () => cikildi = true }, exe, kalici, veri, new[] { masa, menu });
            Assert.True(kapatildi && cikildi);
            Assert.Empty(kayit.D);
            Assert.False(File.Exists(Path.Combine(masa, "NordeLin.url")) || File.Exists(Path.Combine(menu, "NordeLin.url")));
            Assert.Contains("rmdir /s /q \"" + kalici + "\"", plan.Komut);
            Assert.Contains("rmdir /s /q \"" + veri + "\"", plan.Komut);
        }

        [Fact]
        public void IndirilenYalnizIndirilenlerdeyseVeCalisanKopyaDegilseSilinir() {
            string eski = Yol("Downloads", "NordeLin.exe");
            Assert.True(Kurulum.IndirilenSilinebilirMi(eski, Yol("Downloads"), Yol("Programs", "NordeLin.exe")));
            Assert.False(Kurulum.IndirilenSilinebilirMi(eski, Yol("Downloads"), eski));
            Assert.False(Kurulum.IndirilenSilinebilirMi(Yol("Downloads2", "NordeLin.exe"), Yol("Downloads"), Yol("Programs", "NordeLin.exe")));
        }
    }
}
