/*
 * A two-state switch control that draws a rounded track with a white knob on the left when off and
 * on the right when on. Clicks, the Space key and the accessibility default action all go through
 * Degistir. Degistir flips the state, queues a repaint, tells accessibility clients the state
 * changed, then raises Degisti with the new value. Screen readers see the control as a check
 * button that reports Checked while it is on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NordeLin
{
    internal sealed class AnahtarKutusu : Control
    {
        /// <summary>
        /// The current state, set by the constructor and afterwards changed only by Degistir.
        /// </summary>
        private bool acik;
        public event Action<bool> Degisti;

        public AnahtarKutusu(bool acik)
        {
            // Selectable is what lets the switch take focus, which keyboard toggling and the focus
            // ring both need.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.acik = acik;
            Size = new Size(44, 22);
            Cursor = Cursors.Hand;
            TabStop = true;
        }

        public bool Acik { get { return acik; } }
        public void Degistir()
        {
            acik = !acik;
            Invalidate();
            // The notification needs a window handle, so it is skipped before one exists. A child
            // ID of -1 refers to the control itself.
            if (IsHandleCreated) AccessibilityNotifyClients(AccessibleEvents.StateChange, -1);
            if (Degisti != null) Degisti(acik);
        }

        protected override void OnClick(EventArgs e) { base.OnClick(e); Degistir(); }
        /// <summary>
        /// Marks Space as an input key so the keypress reaches OnKeyDown below.
        /// </summary>
        protected override bool IsInputKey(Keys k) { return k == Keys.Space || base.IsInputKey(k); }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space) { e.Handled = true; Degistir(); }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// Repaints on focus changes so the focus ring is drawn or erased.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) { Invalidate(); base.OnGotFocus(e); }
        protected override void OnLostFocus(EventArgs e) { Invalidate(); base.OnLostFocus(e); }
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Tasarim.ArkaRenk(this)); g.SmoothingMode = SmoothingMode.AntiAlias;
            // The 42x20 track with radius 10 has fully rounded ends. The 14px knob sits at x=25
            // when on and x=4 when off, and always at y=4.
            RectangleF r = new RectangleF(1f, 1f, 42f, 20f);
            Tasarim.YuvarlakDoldur(g, r, 10f, acik ? Tasarim.PR : Color.FromArgb(58, 66, 86));
            using (SolidBrush b = new SolidBrush(Color.White)) g.FillEllipse(b, acik ? 25 : 4, 4, 14, 14);
            // The ring is drawn a quarter pixel outside the track, and only when focused and
            // Windows asks for focus cues.
            if (Focused && ShowFocusCues)
                using (Pen p = new Pen(Tasarim.AC, 1.5f))
                using (GraphicsPath yol = Tasarim.Yuvarlak(new RectangleF(.75f, .75f, 42.5f, 20.5f), 10.25f)) g.DrawPath(p, yol);
        }

        protected override AccessibleObject CreateAccessibilityInstance() { return new Erisim(this); }
        private sealed class Erisim : ControlAccessibleObject
        {
            private readonly AnahtarKutusu a;
            public Erisim(AnahtarKutusu a) : base(a) { this.a = a; }
            public override AccessibleRole Role { get { return AccessibleRole.CheckButton; } }
            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates d = base.State;
                    if (a.Acik) d |= AccessibleStates.Checked;
                    return d;
                }
            }
            public override string DefaultAction { get { return "Değiştir"; } }
            public override void DoDefaultAction() { a.Degistir(); }
        }
    }
}
