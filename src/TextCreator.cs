/*
 * A text dialog either edits one entry of the owner's parallel text lists or appends a new entry,
 * depending on the string given to setForm. setForm must run before Add is clicked, because the
 * click handler reads the str and index it stores, and an empty str selects append. Both paths
 * then refresh the owner and close the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TableCreator {
    public class TextCreator : Form {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private RichTextBox TextBox;
        private Button AddTextButton;
        private NumericUpDown StringSize;
        private Label label2;
        private string str;
        private int index;

        public TextCreator() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.TextBox = new System.Windows.Forms.RichTextBox();
            this.AddTextButton = new System.Windows.Forms.Button();
            this.StringSize = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.StringSize)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Enter text:";
            // 
            // TextBox
            // 
            this.TextBox.Location = new System.Drawing.Point(12, 38);
            this.TextBox.Name = "TextBox";
            this.TextBox.Size = new System.Drawing.Size(259, 157);
            this.TextBox.TabIndex = 1;
            this.TextBox.Text = "";
            // 
            // AddTextButton
            // 
            this.AddTextButton.Location = new System.Drawing.Point(197, 227);
            this.AddTextButton.Name = "AddTextButton";
            this.AddTextButton.Size = new System.Drawing.Size(75, 23);
            this.AddTextButton.TabIndex = 2;
            this.AddTextButton.Text = "Add";
            this.AddTextButton.UseVisualStyleBackColor = true;
            this.AddTextButton.Click += new System.EventHandler(this.AddTextButton_Click);
            // 
            // StringSize
            // 
            this.StringSize.Location = new System.Drawing.Point(197, 201);
            this.StringSize.Maximum = new decimal(new int[] {
            72,
            0,
            0,
            0});
            this.StringSize.Minimum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.StringSize.Name = "StringSize";
            this.StringSize.Size = new System.Drawing.Size(43, 20);
            this.StringSize.TabIndex = 10;
            this.StringSize.Value = new decimal(new int[] {
            14,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 208);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Size:";
            // 
            // TextCreator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.TextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.StringSize);
            this.Controls.Add(this.AddTextButton);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextCreator";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add text";
            ((System.ComponentModel.ISupportInitialize)(this.StringSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public void setForm(string str, int index, int size) {
            this.str = str;
            this.index = index;
            if(str != "") {
                TextBox.Text = str;
                // In edit mode, size must lie within the spinner's 8–72 range, or setting Value
                // throws.
                StringSize.Value = size;
            }
            else {
                TextBox.Text = "";
            }
        }

        public void AddTextButton_Click(object sender, EventArgs e) {
            // Editing replaces the text and font at index and disposes the old font first.
            // Appending adds one item to each of the four lists so they stay the same length,
            // starting the new text at (10,10) with a (0,0) size.
            if(str!="") {
                ((TableCreator)Owner).text[index] = TextBox.Text;
                ((Font)((TableCreator)Owner).textFont[index]).Dispose();
                ((TableCreator)Owner).textFont[index] = new Font("Ariel", (int)StringSize.Value);
            }
            else {
                ((TableCreator)Owner).text.Add(TextBox.Text);
                ((TableCreator)Owner).textFont.Add(new Font("Ariel", (int)StringSize.Value));
                ((TableCreator)Owner).textSize.Add(new Point(0, 0));
                ((TableCreator)Owner).textCoordinate.Add(new Point(10, 10));
            }
            ((TableCreator)Owner).Refresh();
            this.Close();
        }
    }
}
