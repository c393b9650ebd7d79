using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Script.Serialization;

namespace NordeLin {
    // Sunucuyla oturum ve telefondan gelen parçaların alınması
    internal sealed class Motor {
        internal static string GelistirmeCihazAdi = Environment.MachineName;
        readonly Ayarlar ayarlar;
        readonly Yazici yazici;
        readonly string kod = Guid.NewGuid().ToString("N"); // bekleyen oturum açma kodu
        internal string Surum = "0.5.8";
        internal Func<string, bool> TarayicidaAc = adres => {
            try { using (Process.Start(adres)) { } return true; } catch (Exception) { return false; }
        };
        internal volatile string Durum = "Bağlanıyor…", Hesap;
        internal volatile bool Baglandi, OturumAcik, TelefonVar;

        internal Motor(Ayarlar ayarlar, Yazici yazici) {
            this.ayarlar = ayarlar; this.yazici = yazici;
            OturumAcik = Ayarlar.GizliOku() != null;
        }

        internal void Baslat() {
            Thread t = new Thread(delegate() { while (true) { Adim(); Thread.Sleep(1000); } });
            t.IsBackground = true;
            t.Start();
        }

        void Adim() {
            string kok = Program.SunucuKoku(ayarlar);
            try {
                string gizli = Ayarlar.GizliOku();
                if (gizli == null) {
                    gizli = Iste(kok + "/api/oturum?kod=" + kod, null);
                    Baglandi = true;
                    if (gizli == null) { OturumAcik = false; Durum = "Oturum açılmadı"; return; }
                    Ayarlar.GizliYaz(gizli);
                }
                string cevap = Iste(kok + "/api/bekleyen", gizli);
                Baglandi = true;
                // Sunucunun tanımadığı oturum bırakılır, yeniden oturum açmak gerekir
                if (cevap == null) { Ayarlar.GizliYaz(null); OturumAcik = false; Durum = "Oturum sona erdi"; return; }
                JavaScriptSerializer js = new JavaScriptSerializer();
                Dictionary<string, object> d = js.Deserialize<Dictionary<string, object>>(cevap);
                Hesap = d["hesap"] as string;
                TelefonVar = true.Equals(d["telefon"]);
                OturumAcik = true;
                Durum = TelefonVar ? "Bağlı" : "Telefon bağlı değil";
                foreach (Parca p in js.ConvertToType<List<Parca>>(d["parcalar"])) yazici.Yaz(p);
            } catch (Exception) { Baglandi = false; Durum = "Sunucuya ulaşılamıyor"; }
        }

        // 404 ve 401 null döner; diğer hatalar sunucuya ulaşılamadığı sayılır
        static string Iste(string adres, string gizli) {
            HttpWebRequest istek = (HttpWebRequest)WebRequest.Create(adres);
            if (gizli != null) istek.Headers["Authorization"] = "Bearer " + gizli;
            try {
                using (WebResponse c = istek.GetResponse())
                using (StreamReader r = new StreamReader(c.GetResponseStream())) return r.ReadToEnd();
            } catch (WebException e) {
                HttpWebResponse h = e.Response as HttpWebResponse;
                if (h != null && (h.StatusCode == HttpStatusCode.NotFound || h.StatusCode == HttpStatusCode.Unauthorized)) return null;
                throw;
            }
        }

        internal void OturumAc() {
            TarayicidaAc(Program.SunucuKoku(ayarlar) + "/giris?kod=" + kod + "&cihaz=" + Uri.EscapeDataString(GelistirmeCihazAdi));
        }
        internal void TelefonBagla() { TarayicidaAc(Program.SunucuKoku(ayarlar) + "/telefon"); }
        internal void PaneliAc() { TarayicidaAc(Program.SunucuKoku(ayarlar) + "/panel"); }
        internal void DestekAc() { TarayicidaAc(Program.SunucuKoku(ayarlar) + "/destek"); }
    }
}
