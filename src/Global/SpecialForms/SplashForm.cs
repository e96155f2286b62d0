/*
 * A borderless, semi-transparent, topmost splash window with one centered white label on a dim
 * gray background. Setting Message measures the text in the label's font and widens the window to
 * fit it, never below the minimum width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Global.SpecialForms
{
    public class SplashForm : XtraForm
    {
        #region Properties
        private IContainer components;
        private LabelControl labelControl1;
        #endregion

        /// <summary>
        ///     Установить текст лэйбла
        /// </summary>
        public string Message
        {
            get { return labelControl1.Text; }
            set
            {
                int minWidth = MinimumSize.Width;

                // Измерим длину текста
                var bmp = new Bitmap(10, 10);
                // A throwaway 10x10 bitmap supplies the Graphics for MeasureString, so measuring
                // does not use the form's own drawing surface.
                var g = Graphics.FromImage(bmp);
                SizeF size = g.MeasureString(value, labelControl1.Font);
                g.Dispose();
                bmp.Dispose();

                // Width is the measured text width plus 20 pixels, but at least MinimumSize.Width.
                // Text measuring 300.4 px gives 320, while 100 px gives the 187 minimum. Height
                // stays unchanged.
                Width = Math.Max(Convert.ToInt32(size.Width + 20), minWidth);

                labelControl1.Text = value;
            }
        }
        #region Methods

        public SplashForm()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">
        ///     истинно, если управляемый ресурс должен быть удален; иначе ложно.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Обязательный метод для поддержки конструктора - не изменяйте содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            labelControl1 = new LabelControl();
            SuspendLayout();

            //
            // labelControl1
            //
            labelControl1.Appearance.Font = new Font("Tahoma", 10F);
            labelControl1.Appearance.ForeColor = Color.White;
            labelControl1.Appearance.ImageAlign = ContentAlignment.MiddleLeft;
            labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            labelControl1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            labelControl1.AutoSizeMode = LabelAutoSizeMode.None;
            labelControl1.Dock = DockStyle.Fill;
            labelControl1.Location = new Point(0, 0);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new Size(187, 40);
            labelControl1.TabIndex = 0;
            labelControl1.Text = @"---";

            //
            // SplashForm
            //
            Appearance.BackColor = Color.DimGray;
            Appearance.Options.UseBackColor = true;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(187, 40);
            MinimumSize = new Size(187, 40);
            Controls.Add(labelControl1);
            FormBorderStyle = FormBorderStyle.None;
            Name = "SplashForm";
            Opacity = 0.85D;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = @"SplashForm";
            TopMost = true;
            TopLevel = true;
            ResumeLayout(false);
        }
    }
    #endregion
}
