/*
 * Fills a given ContextMenuStrip with a fixed set of tray items and keeps references to the ones
 * that change. Guncelle later rewrites their texts and enabled states from the current status. It
 * skips the work when the inputs match the last call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordeLin
{
    internal sealed class TepsiMenusu
    {
        private readonly ToolStripLabel bas;
        private readonly ToolStripMenuItem yaz, bag, pnl, dst;
        /// <summary>
        /// Stays null until the first Guncelle, so that first call always applies.
        /// </summary>
        private string sonAnahtar;

        internal TepsiMenusu(ContextMenuStrip menu, Color soluk, Action ac, Action yazDegistir, Action telefon, Action panel, Action destek, Action cik)
        {
            bas = new ToolStripLabel("NordeLin");
            bas.ForeColor = soluk;
            yaz = Madde("Yazmayı durdur", yazDegistir);
            bag = Madde("Telefon bağla", telefon);
            pnl = Madde("Paneli aç", panel);
            dst = Madde("Destek talebi aç", destek);
            menu.Items.Add(bas);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(Madde("Aç", ac));
            menu.Items.Add(yaz);
            menu.Items.Add(bag);
            menu.Items.Add(pnl);
            menu.Items.Add(dst);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(Madde("Çıkış", cik));
        }

        private static ToolStripMenuItem Madde(string metin, Action tik)
        {
            // A null callback makes the item do nothing when clicked.
            return new ToolStripMenuItem(metin, null, delegate { if (tik != null) tik(); });
        }

        internal bool Guncelle(string durum, bool yazmaAcik, bool baglandi, string telefonDugmesi, bool oturumAcik)
        {
            // Joins every input with newlines into one key. Booleans appear as "True" or "False",
            // so any single change produces a different key.
            string anahtar = durum + "\n" + yazmaAcik + "\n" + baglandi + "\n" + telefonDugmesi + "\n" + oturumAcik;
            // Returns false when nothing changed and true when the items were updated.
            if (anahtar == sonAnahtar) return false;
            sonAnahtar = anahtar;
            bas.Text = "NordeLin · " + durum;
            yaz.Text = yazmaAcik ? "Yazmayı durdur" : "Yazmayı başlat";
            // The writing, phone and panel items follow baglandi, and support follows oturumAcik.
            // The "Aç" and "Çıkış" items are not kept, so they stay enabled.
            yaz.Enabled = baglandi; bag.Text = telefonDugmesi; bag.Enabled = baglandi; pnl.Enabled = baglandi; dst.Enabled = oturumAcik;
            return true;
        }
    }
}
