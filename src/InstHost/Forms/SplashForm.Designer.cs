using System;
using System.Windows.Forms;
using System.Drawing;

namespace InstHost.Forms
{
    public class SplashForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label messageLabel;

        public SplashForm()
        {
            InitializeComponent();
        }

        public string Message
        {
            get { return messageLabel.Text; }
            set
            {
                int minimumWidth = this.MinimumSize.Width;
                SizeF textSize;
                using (Bitmap bitmap = new Bitmap(10, 10))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    textSize = graphics.MeasureString(value, messageLabel.Font);
                }
                this.Width = Math.Max(Convert.ToInt32(textSize.Width + 20f), minimumWidth);
                messageLabel.Text = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            messageLabel = new Label();
            this.SuspendLayout();
            messageLabel.Dock = DockStyle.Fill;
            messageLabel.Font = new Font(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(888), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            messageLabel.ForeColor = Color.White;
            messageLabel.Location = new Point(0, 0);
            messageLabel.MaximumSize = new Size(0, 40);
            messageLabel.Name = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(19258);
            messageLabel.Size = new Size(187, 40);
            messageLabel.TabIndex = 0;
            messageLabel.Text = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(940);
            messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.DimGray;
            this.ClientSize = new Size(187, 40);
            this.Controls.Add(messageLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(187, 40);
            this.Name = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(19274);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(19274);
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
