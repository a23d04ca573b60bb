/*
 * A small fixed-size dialog takes a column count and a row count and, on Create, rebuilds the
 * owning TableCreator's grid. It empties the owner's line and text lists, then appends endpoint
 * pairs for evenly spaced vertical and horizontal lines, and keeps linesCoordinateSize equal to
 * the number of points added. The form must be shown with a TableCreator as its Owner, because the
 * click handler casts Owner to that type.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TableCreator {
    public class NewTableCreate : Form {
        private System.ComponentModel.IContainer components = null;
        private Label labelColumnNum;
        private Label labelStringNum;
        private Button CreateButton;
        private NumericUpDown ColumnNum;
        private NumericUpDown StringNum;
        public int columnPart;
        public int stringPart;

        public NewTableCreate() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.labelColumnNum = new System.Windows.Forms.Label();
            this.labelStringNum = new System.Windows.Forms.Label();
            this.CreateButton = new System.Windows.Forms.Button();
            this.ColumnNum = new System.Windows.Forms.NumericUpDown();
            this.StringNum = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.ColumnNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StringNum)).BeginInit();
            this.SuspendLayout();
            // 
            // labelColumnNum
            // 
            this.labelColumnNum.AutoSize = true;
            this.labelColumnNum.Location = new System.Drawing.Point(12, 19);
            this.labelColumnNum.Name = "labelColumnNum";
            this.labelColumnNum.Size = new System.Drawing.Size(96, 13);
            this.labelColumnNum.TabIndex = 0;
            this.labelColumnNum.Text = "Number of column:";
            // 
            // labelStringNum
            // 
            this.labelStringNum.AutoSize = true;
            this.labelStringNum.Location = new System.Drawing.Point(12, 47);
            this.labelStringNum.Name = "labelStringNum";
            this.labelStringNum.Size = new System.Drawing.Size(79, 13);
            this.labelStringNum.TabIndex = 1;
            this.labelStringNum.Text = "Number of row:";
            // 
            // CreateButton
            // 
            this.CreateButton.Location = new System.Drawing.Point(141, 69);
            this.CreateButton.Name = "CreateButton";
            this.CreateButton.Size = new System.Drawing.Size(75, 23);
            this.CreateButton.TabIndex = 4;
            this.CreateButton.Text = "Create";
            this.CreateButton.UseVisualStyleBackColor = true;
            this.CreateButton.Click += new System.EventHandler(this.CreateButton_Click);
            // 
            // ColumnNum
            // 
            this.ColumnNum.Location = new System.Drawing.Point(151, 12);
            this.ColumnNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ColumnNum.Name = "ColumnNum";
            this.ColumnNum.Size = new System.Drawing.Size(43, 20);
            this.ColumnNum.TabIndex = 7;
            this.ColumnNum.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // StringNum
            // 
            this.StringNum.Location = new System.Drawing.Point(151, 40);
            this.StringNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.StringNum.Name = "StringNum";
            this.StringNum.Size = new System.Drawing.Size(43, 20);
            this.StringNum.TabIndex = 10;
            this.StringNum.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // NewTableCreate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(228, 104);
            this.Controls.Add(this.StringNum);
            this.Controls.Add(this.ColumnNum);
            this.Controls.Add(this.CreateButton);
            this.Controls.Add(this.labelStringNum);
            this.Controls.Add(this.labelColumnNum);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(244, 142);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(244, 142);
            this.Name = "NewTableCreate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Create new";
            ((System.ComponentModel.ISupportInitialize)(this.ColumnNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StringNum)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void CreateButton_Click(object sender, EventArgs e) {
            ((TableCreator)Owner).linesCoordinateSize = 0;
            ((TableCreator)Owner).linesCoordinate.Clear();
            ((TableCreator)Owner).text.Clear();
            ((TableCreator)Owner).textFont.Clear();
            ((TableCreator)Owner).textCoordinate.Clear();
            ((TableCreator)Owner).textSize.Clear();
            // A count of 1 draws no lines in this direction, and the spinner minimum of 1 keeps
            // the divisor from being zero.
            if(ColumnNum.Value >= 2) {
                // The step uses integer division: a width of 400 with 3 columns gives 133, so
                // lines sit at startPoint+133 and startPoint+266, and the last column is 134 wide.
                columnPart = ((TableCreator)Owner).width / (int)ColumnNum.Value;
                // There is one fewer line than there are columns. Each line adds a top point at
                // y=0 and a bottom point at height-29.
                for(int i = 0; i < ColumnNum.Value - 1; i++) {
                    ((TableCreator)Owner).linesCoordinate.Add(new Point(((TableCreator)Owner).startPoint + columnPart,0));
                    ((TableCreator)Owner).linesCoordinate.Add(new Point(((TableCreator)Owner).startPoint + columnPart, ((TableCreator)Owner).height - 29));
                    columnPart += ((TableCreator)Owner).width / (int)ColumnNum.Value;
                    ((TableCreator)Owner).linesCoordinateSize += 2;
                }
            }
            if(StringNum.Value >= 2) {
                // Horizontal lines follow the same stepping down the height, and each one runs
                // from startPoint to startPoint+width-4.
                stringPart = ((TableCreator)Owner).height / (int)StringNum.Value;
                for(int i = 0; i < StringNum.Value - 1; i++) {
                    ((TableCreator)Owner).linesCoordinate.Add(new Point(((TableCreator)Owner).startPoint, stringPart));
                    ((TableCreator)Owner).linesCoordinate.Add(new Point(((TableCreator)Owner).startPoint + ((TableCreator)Owner).width - 4, stringPart));
                    stringPart += ((TableCreator)Owner).height / (int)StringNum.Value;
                    ((TableCreator)Owner).linesCoordinateSize += 2;
                }
            }
            this.Close();
        }
    }
}
