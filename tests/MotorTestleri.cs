/*
 * Tests for the engine, run against the stub server. The first test signs in through URLs that
 * would open in a browser, links a phone, and writes parts posted to /api/metin. The second checks
 * that Yazici escapes special characters and writes nothing once switched off. The third checks
 * that a rejected stored session is dropped and the connection falls when the server stops. Yazici
 * runs in dry mode, writing to hedef instead of sending keys.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace NordeLin.Tests {
    public class MotorTestleri : ProfilTesti {
        readonly string hedef;

        public MotorTestleri() {
            hedef = Path.Combine(Ayarlar.Klasor, "hedef.txt");
            yazici.Kuru = true;
            yazici.GelistirmeHedef(hedef);
        }

        [Fact]
        public void OturumAcilirTelefonBaglanirVeParcalarYazilir() {
            using (StubSunucu s = new StubSunucu()) {
                ayarlar.SunucuAdresi = s.Kok;
                Motor motor = new Motor(ayarlar, yazici);
                List<string> acilan = new List<string>();
                // In place of a browser, each opened address is recorded relative to the server
                // root and then requested directly.
                motor.TarayicidaAc = adres => { acilan.Add(adres.Substring(s.Kok.Length)); s.Iste(acilan.Last()); return true; };
                // The non-ASCII name checks URL encoding: 'ı' becomes %C4%B1 and the space becomes
                // %20 in the first opened address.
                Motor.GelistirmeCihazAdi = "Masa Bilgisayarı";
                motor.Baslat();
                motor.OturumAc();
                Yardim.Bekle(() => motor.OturumAcik && motor.Hesap == "Deneme Hesabı" && !motor.TelefonVar);
                // A successful sign-in stores the secret in the settings folder.
                Assert.NotNull(Ayarlar.GizliOku());
                motor.TelefonBagla();
                Yardim.Bekle(() => motor.TelefonVar && motor.Durum == "Bağlı");
                // A text part and a key part are posted; the target file must end up as
                // "merhaba{ENTER}".
                s.Iste("/api/metin", "[{\"Metin\":\"merhaba\"},{\"Tus\":\"ENTER\"}]");
                Yardim.Bekle(() => File.Exists(hedef) && File.ReadAllText(hedef) == "merhaba{ENTER}");
                motor.PaneliAc();
                motor.DestekAc();
                Assert.EndsWith("&cihaz=Masa%20Bilgisayar%C4%B1", acilan[0]);
                Assert.Equal(new[] { "/telefon", "/panel", "/destek" }, acilan.Skip(1));
            }
        }

        [Fact]
        public void YaziciOzelKarakterleriKacirirTuslariYazarVeKapaliykenYazmaz() {
            yazici.Yaz(new Parca { Metin = "a+b^(c)%~{d}[e]" });
            yazici.Yaz(new Parca { Tus = "TAB" });
            yazici.Acik = false;
            yazici.Yaz(new Parca { Metin = "yok" });
            // Each SendKeys special character is wrapped in braces and key names become {TAB}; the
            // third write, made while off, leaves no trace.
            Assert.Equal("a{+}b{^}{(}c{)}{%}{~}{{}d{}}{[}e{]}{TAB}", File.ReadAllText(hedef));
            // Switching the writer off also saves YazmaAcik=false.
            Assert.False(Ayarlar.Yukle().YazmaAcik);
        }

        [Fact]
        public void ReddedilenOturumBirakilirVeSunucuGidinceBaglantiDuser() {
            Motor motor;
            using (StubSunucu s = new StubSunucu()) {
                ayarlar.SunucuAdresi = s.Kok;
                Ayarlar.GizliYaz("taninmayan");
                motor = new Motor(ayarlar, yazici);
                // A stored secret counts as an open session before the server is asked.
                Assert.True(motor.OturumAcik);
                motor.Baslat();
                Yardim.Bekle(() => !motor.OturumAcik && motor.Baglandi);
                // When the server rejects it, the session closes, the connection stays, and the
                // stored secret is deleted.
                Assert.Null(Ayarlar.GizliOku());
            }
            // Leaving the using block kills the stub, and the engine must notice and report the
            // server unreachable.
            Yardim.Bekle(() => !motor.Baglandi && motor.Durum == "Sunucuya ulaşılamıyor");
        }
    }
}
