/*
 * A fixed-size info dialog, centred on screen, kept off the taskbar and without minimize or
 * maximize boxes, that shows one sentence about the program.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TableCreator {
    public class Info : Form {
        private System.ComponentModel.IContainer components = null;
        private Label labelInfo;

        public Info() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            // The base Dispose is still called when components is null.
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.labelInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            this.labelInfo.Location = new System.Drawing.Point(12, 12);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(204, 40);
            this.labelInfo.TabIndex = 0;
            this.labelInfo.Text = "TableCreator draws a table of lines and text on a page.";
            // 
            // Info
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(228, 64);
            this.Controls.Add(this.labelInfo);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(244, 102);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(244, 102);
            this.Name = "Info";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Info";
            this.ResumeLayout(false);

        }
    }
}
