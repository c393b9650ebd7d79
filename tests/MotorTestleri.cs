using System.IO;
using Xunit;

namespace NordeLin.Tests {
    public class MotorTestleri {
        static Motor Kur(string kok, out Yazici yazici, out string hedef) {
            Ayarlar.Klasor = Yardim.Gecici();
            Ayarlar ayarlar = Ayarlar.Yukle();
            ayarlar.SunucuAdresi = kok;
            hedef = Path.Combine(Ayarlar.Klasor, "hedef.txt");
            yazici = new Yazici(ayarlar) { Kuru = true };
            yazici.GelistirmeHedef(hedef);
            return new Motor(ayarlar, yazici);
        }

        [Fact]
        public void OturumAcilirTelefonBaglanirVeParcalarYazilir() {
            using (StubSunucu s = new StubSunucu()) {
                Yazici yazici; string hedef;
                Motor motor = Kur(s.Kok, out yazici, out hedef);
                motor.TarayicidaAc = adres => { s.Iste(adres.Substring(s.Kok.Length)); return true; };
                motor.Baslat();
                motor.OturumAc();
                Yardim.Bekle(() => motor.OturumAcik && motor.Hesap == "Deneme Hesabı");
                Assert.NotNull(Ayarlar.GizliOku());
                Assert.False(motor.TelefonVar);
                motor.TelefonBagla();
                Yardim.Bekle(() => motor.TelefonVar && motor.Durum == "Bağlı");
                s.Iste("/api/metin", "[{\"Metin\":\"merhaba\"},{\"Tus\":\"ENTER\"}]");
                Yardim.Bekle(() => File.Exists(hedef) && File.ReadAllText(hedef) == "merhaba{ENTER}");
            }
        }

        [Fact]
        public void YaziciOzelKarakterleriKacirirTuslariYazarVeKapaliykenYazmaz() {
            Yazici yazici; string hedef;
            Kur(null, out yazici, out hedef);
            yazici.Yaz(new Parca { Metin = "a+b^(c)%~{d}[e]" });
            yazici.Yaz(new Parca { Tus = "TAB" });
            yazici.Acik = false;
            yazici.Yaz(new Parca { Metin = "yok" });
            Assert.Equal("a{+}b{^}{(}c{)}{%}{~}{{}d{}}{[}e{]}{TAB}", File.ReadAllText(hedef));
            Assert.False(Ayarlar.Yukle().YazmaAcik);
        }

        [Fact]
        public void ReddedilenOturumBirakilirVeSunucuGidinceBaglantiDuser() {
            Motor motor;
            using (StubSunucu s = new StubSunucu()) {
                Ayarlar.Klasor = Yardim.Gecici();
                Ayarlar.GizliYaz("taninmayan");
                Ayarlar ayarlar = Ayarlar.Yukle();
                ayarlar.SunucuAdresi = s.Kok;
                motor = new Motor(ayarlar, new Yazici(ayarlar));
                Assert.True(motor.OturumAcik);
                motor.Baslat();
                Yardim.Bekle(() => !motor.OturumAcik);
                Assert.True(motor.Baglandi);
                Assert.Null(Ayarlar.GizliOku());
            }
            Yardim.Bekle(() => !motor.Baglandi && motor.Durum == "Sunucuya ulaşılamıyor");
        }
    }
}
