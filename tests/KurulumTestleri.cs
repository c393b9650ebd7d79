/*
 * Tests for installing. Kurulum.Karar picks an action from where the copy runs and which version
 * is registered. Yerles copies the exe and writes shortcuts and registry values. Kaldir removes
 * these and returns a cleanup command. IndirilenSilinebilirMi decides whether a downloaded copy
 * may be deleted. Yerles and Kaldir work in a real temporary folder with a dictionary-backed
 * registry, while Karar only compares path strings.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NordeLin.Tests {
    public class KurulumTestleri {
        /// <summary>
        /// These paths are never created; they are only compared as strings.
        /// </summary>
        static string Yol(string ad) { return Path.Combine(Path.GetTempPath(), "kok", ad); }

        /// <summary>
        /// Any false gate or a place outside Downloads and Temp gives Yerlesme. The case with
        /// 0.5.10 registered gives KaliciyiAc where 0.5.7 gives Yerles, so versions compare by
        /// number: 10 &gt; 8, although "0.5.10" sorts before "0.5.8" as text.
        /// </summary>
        [Theory]
        [InlineData(false, false, false, "Downloads", null, "Yerlesme")]
        [InlineData(true, true, false, "Downloads", null, "Yerlesme")]
        [InlineData(true, false, true, "Downloads", null, "Yerlesme")]
        [InlineData(true, false, false, "Programs", "0.5.8", "Yerlesme")]
        [InlineData(true, false, false, "Masa", null, "Yerlesme")]
        [InlineData(true, false, false, "Downloads", null, "Yerles")]
        [InlineData(true, false, false, "Temp", "0.5.7", "Yerles")]
        [InlineData(true, false, false, "Temp", "0.5.10", "KaliciyiAc")]
        public void KararKopyaninYerineVeSurumeGoreVerilir(bool gomulu, bool kuru, bool profil, string yer, string kayitli, string beklenen) {
            // The arguments are: embedded, dry run, profile, running exe, Programs, Downloads,
            // Temp, whether a version is registered, that version, and the current version 0.5.8.
            // Concatenating with "" turns the result into its text.
            Assert.Equal(beklenen, "" + Kurulum.Karar(gomulu, kuru, profil, Path.Combine(Yol(yer), "NordeLin.exe"), Yol("Programs"),
                Yol("Downloads"), Yol("Temp"), kayitli != null, kayitli, "0.5.8"));
        }

        [Fact]
        public void YerlesKopyalarKisayolVeKayitYazarKaldirHepsiniSiler() {
            string kok = Yardim.Gecici(), kalici = Path.Combine(kok, "Programs"), exe = Path.Combine(kalici, "NordeLin.exe");
            string[] klasorler = { Path.Combine(kok, "Masa"), Path.Combine(kok, "Menu") };
            Directory.CreateDirectory(kalici);
            File.WriteAllText(Path.Combine(kok, "NordeLin.exe"), "yeni");
            File.WriteAllText(exe, "eski");
            SozlukKayit kayit = new SozlukKayit();
            Assert.Equal(exe, Kurulum.Yerles(new YerlesmeOrtami { Exe = Path.Combine(kok, "NordeLin.exe"), KaliciKlasor = kalici,
                Masaustu = klasorler[0], BaslatMenusu = klasorler[1], Kayit = kayit, WindowsIleBaslat = true, Sunucu = "",
                GomuluSunucu = "http://localhost:8080", Surum = "0.5.8", Bugun = new DateTime(2026, 12, 14) }).YeniExe);
            // The new copy overwrites the permanent exe and the old one is kept beside it as
            // .eski.
            Assert.Equal("yeni eski", File.ReadAllText(exe) + " " + File.ReadAllText(exe + ".eski"));
            // Both shortcut folders get a .url file whose URL is the file URI of the permanent
            // exe.
            Assert.All(klasorler, k => Assert.Contains("URL=" + new Uri(exe).AbsoluteUri, File.ReadAllText(Path.Combine(k, "NordeLin.url"))));
            Assert.Equal("\"" + exe + "\" --tepsi", kayit.Oku(Kurulum.CalistirAnahtari, "NordeLin"));
            Assert.Equal("0.5.8", Kurulum.KayitliSurum(kayit));
            // With Sunucu empty, the about link holds GomuluSunucu, and InstallDate is Bugun as
            // yyyyMMdd. Keys are matched by suffix because SozlukKayit stores "key|name".
            Assert.Equal(new[] { "http://localhost:8080", "20261214" },
                new[] { "|URLInfoAbout", "|InstallDate" }.Select(ad => kayit.D.Single(p => p.Key.EndsWith(ad)).Value));

            int cagrilar = 0;
            KaldirmaPlani plan = Kurulum.Kaldir(new KaldirmaOrtami { Kayit = kayit, CalisaniKapat = () => cagrilar++,
                SunucudaCikis = () => cagrilar += 10 }, exe, kalici, "Veri", klasorler);
            // The callbacks add 1 and 10, so 11 shows that each one ran exactly once.
            Assert.Equal(11, cagrilar);
            Assert.Empty(kayit.D);
            Assert.False(klasorler.Any(k => File.Exists(Path.Combine(k, "NordeLin.url"))));
            // The returned command removes the permanent folder first, then the data folder.
            Assert.Contains("rmdir /s /q \"" + kalici + "\" & rmdir /s /q \"Veri\"", plan.Komut);
        }

        [Fact]
        public void IndirilenYalnizIndirilenlerdeyseVeCalisanKopyaDegilseSilinir() {
            string eski = Path.Combine(Yol("Downloads"), "NordeLin.exe"), simdiki = Path.Combine(Yol("Programs"), "NordeLin.exe");
            Assert.True(Kurulum.IndirilenSilinebilirMi(eski, Yol("Downloads"), simdiki));
            Assert.False(Kurulum.IndirilenSilinebilirMi(eski, Yol("Downloads"), eski));
            // Downloads2 starts with the same text as Downloads, and it is still rejected.
            Assert.False(Kurulum.IndirilenSilinebilirMi(Path.Combine(Yol("Downloads2"), "NordeLin.exe"), Yol("Downloads"), simdiki));
        }
    }
}
