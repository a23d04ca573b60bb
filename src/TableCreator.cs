/*
 * Main window that draws a table as straight lines and text blocks on a page rectangle, lets the
 * mouse create, move and trim them, and saves, loads or exports the result. Lines are stored as
 * point pairs in linesCoordinate, with linesCoordinateSize counting the committed points, and
 * texts are stored in four lists that share an index. MouseDown hit-tests the page edges, texts
 * and lines and stores a mode string in mouse. MouseMove edits the selected points for that mode
 * and repaints, and MouseUp commits any new line and resets the mode. pictureBox1_Paint draws
 * everything and re-measures each text, and those sizes drive hit-testing. Saving writes the lists
 * as "~"-ended values in "|"-ended sections, and Parsing reads that text back into the same lists.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TableCreator
{
    /// <summary>
    /// All table data lives in this form's fields. The page geometry is set once in
    /// TableCreator_Load from the client size and is not recomputed anywhere else here.
    /// </summary>
    public class TableCreator : Form
    {
        private Panel panel1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuFile;
        private ToolStripMenuItem menuCreateNew;
        private ToolStripMenuItem menuOpen;
        private ToolStripMenuItem menuImport;
        private ToolStripMenuItem menuAdd;
        private ToolStripMenuItem menuInfo;
        public PictureBox pictureBox1;
        private ToolStripMenuItem menuAddText;
        private ToolStripMenuItem menuSaveAs;
        /// <summary>
        /// startPoint is the page's left x, and width and height are its size in pixels.
        /// linesCoordinateSize counts the committed points in linesCoordinate, two per line.
        /// linesCoordinateIndex is the even index of the first point of the line being dragged, and
        /// textCoordinateIndex is the index of the text being dragged.
        /// </summary>
        public int startPoint, width, height, linesCoordinateSize, linesCoordinateIndex, textCoordinateIndex;
        /// <summary>
        /// Holds the Graphics object of the latest Paint call.
        /// </summary>
        public static Graphics g;
        public Pen p;
        public SolidBrush b;
        /// <summary>
        /// linesCoordinate holds the start and end point of each line in turn. text, textFont,
        /// textCoordinate and textSize are parallel: item i of each describes the same text, and
        /// textSize stores the measured width in X and the height in Y.
        /// </summary>
        public ArrayList linesCoordinate, text, textFont, textCoordinate, textSize;
        /// <summary>
        /// Drag mode set by MouseDown and read by MouseMove and MouseUp; "other" means no drag is
        /// in progress.
        /// </summary>
        public string mouse;
        /// <summary>
        /// Scratch points reused by the mouse handlers for hit tests and for editing copies of
        /// stored points.
        /// </summary>
        public Point p1, p2;
        public Font f1;
        public NewTableCreate createNewTable;
        public TextCreator textCreator;
        public Info info;
        /// <summary>
        /// importImage is a save dialog used to pick the bitmap file for export, not an open
        /// dialog.
        /// </summary>
        public SaveFileDialog saveFileDialog, importImage;
        public OpenFileDialog openFileDialog;
        public FileStream fileStream;
        public StreamWriter streamWriter;
        public StreamReader streamReader;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCreateNew = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.menuImport = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAddText = new System.Windows.Forms.ToolStripMenuItem();
            this.menuInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.menuStrip1);
            this.panel1.Location = new System.Drawing.Point(1, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1329, 25);
            this.panel1.TabIndex = 0;
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.Silver;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuAdd,
            this.menuInfo});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1329, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuCreateNew,
            this.menuOpen,
            this.menuSaveAs,
            this.menuImport});
            this.menuFile.Name = "menuFile";
            this.menuFile.Size = new System.Drawing.Size(37, 20);
            this.menuFile.Text = "File";
            // 
            // menuCreateNew
            // 
            this.menuCreateNew.Name = "menuCreateNew";
            this.menuCreateNew.Size = new System.Drawing.Size(160, 22);
            this.menuCreateNew.Text = "Create new";
            this.menuCreateNew.Click += new System.EventHandler(this.menuCreateNew_Click);
            // 
            // menuOpen
            // 
            this.menuOpen.Name = "menuOpen";
            this.menuOpen.Size = new System.Drawing.Size(160, 22);
            this.menuOpen.Text = "Open";
            this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
            // 
            // menuSaveAs
            // 
            this.menuSaveAs.Name = "menuSaveAs";
            this.menuSaveAs.Size = new System.Drawing.Size(160, 22);
            this.menuSaveAs.Text = "Save";
            this.menuSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
            // 
            // menuImport
            // 
            this.menuImport.Name = "menuImport";
            this.menuImport.Size = new System.Drawing.Size(160, 22);
            this.menuImport.Text = "Import to image";
            this.menuImport.Click += new System.EventHandler(this.menuImport_Click);
            // 
            // menuAdd
            // 
            this.menuAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuAddText});
            this.menuAdd.Name = "menuAdd";
            this.menuAdd.Size = new System.Drawing.Size(41, 20);
            this.menuAdd.Text = "Add";
            // 
            // menuAddText
            // 
            this.menuAddText.Name = "menuAddText";
            this.menuAddText.Size = new System.Drawing.Size(96, 22);
            this.menuAddText.Text = "Text";
            this.menuAddText.Click += new System.EventHandler(this.menuAddText_Click);
            // 
            // menuInfo
            // 
            this.menuInfo.Name = "menuInfo";
            this.menuInfo.Size = new System.Drawing.Size(40, 20);
            this.menuInfo.Text = "Info";
            this.menuInfo.Click += new System.EventHandler(this.menuInfo_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox1.Location = new System.Drawing.Point(1, 24);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(1329, 731);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
            // 
            // TableCreator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1331, 756);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel1);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Name = "TableCreator";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TableCreator";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.TableCreator_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public TableCreator()
        {
            // The lists, pen, brush and dialogs are created in TableCreator_Load, so they stay
            // null until the form loads.
            this.InitializeComponent();
        }

        /// <summary>
        /// Загрузка параметров приложения
        /// </summary>
        private void TableCreator_Load(object sender, EventArgs e)
        {
            // One black pen and one black brush serve for every border, line and text.
            p = new System.Drawing.Pen(Color.Black);
            b = new System.Drawing.SolidBrush(Color.Black);
            // Page size follows the client area. For a 1331 by 756 client, height is 756, width is
            // 756 / 10 * 7 = 525 with integer division, and startPoint is 665 - 262 = 403, which
            // centres the page.
            height = this.ClientSize.Height;
            width = height / 10 * 7;
            startPoint = this.ClientSize.Width / 2 - width / 2;
            linesCoordinate = new ArrayList();
            text = new ArrayList();
            textFont = new ArrayList();
            textCoordinate = new ArrayList();
            textSize = new ArrayList();
            // No drag is active until the first press.
            mouse = "other";
            createNewTable = new NewTableCreate();
            // Shown modally during Load, so it must be closed before the main window first
            // appears.
            createNewTable.ShowDialog(this);
            // The text dialog and the info window are created once here and reused on every call.
            textCreator = new TextCreator();
            info = new Info();
            saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "TableCreator files(*.tc)|*.tc|All files(*.*)|*.*";
            saveFileDialog.RestoreDirectory = true;
            openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "TableCreator files(*.tc)|*.tc|All files(*.*)|*.*";
            openFileDialog.RestoreDirectory = true;
            importImage = new SaveFileDialog();
            importImage.Filter = "Image(*.bmp)|*.bmp|All files(*.*)|*.*";
            importImage.RestoreDirectory = true;
        }

        /// <summary>
        /// Адаптирование и отрисовка объектов приложения
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            g = e.Graphics;
            // Page border, 4 pixels narrower than width and 29 shorter than height. For 525 by 756
            // it spans x 403..924 and y 0..727. The mouse handlers use the same right edge,
            // startPoint + width - 4, and the same bottom bound.
            g.DrawRectangle(p, startPoint, 0, width - 4, height - 29);
            // Points are read in pairs. During a new-line drag this includes the reserved pair,
            // which sits at (0, 0) until the first mouse move places it.
            for (int i = 0; i < linesCoordinate.Count; i += 2)
            {
                g.DrawLine(p, (Point)linesCoordinate[i], (Point)linesCoordinate[i + 1]);
            }
            for (int i = 0; i < text.Count; i++)
            {
                g.DrawString((string)text[i], (Font)textFont[i], b, (Point)textCoordinate[i]);
                // Each paint stores the rendered size of the text, which MouseMove and MouseDown
                // use as its hit box. The assignment needs slot i to exist already, because
                // setting an ArrayList index does not grow the list.
                textSize[i] = new Point((int)g.MeasureString((string)text[i], (Font)textFont[i]).Width, (int)g.MeasureString((string)text[i], (Font)textFont[i]).Height);
            }
        }

        /// <summary>
        /// Проверка наведения на объекты
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            // && binds tighter than ||, so this matches the page's top edge (y up to 2, inside the
            // page width) or its left edge (x within 1 of startPoint) at any height. These are the
            // spots where a press starts a new line.
            if (e.Y <= 2 && e.X >= startPoint && e.X <= startPoint + width - 4 || e.X >= startPoint - 1 && e.X <= startPoint + 1)
            {
                // At the top-left corner both tests match, and y < 3 picks HSplit.
                pictureBox1.Cursor = e.Y < 3 ? Cursors.HSplit : Cursors.VSplit;
            }
            else
            {
                pictureBox1.Cursor = Cursors.Arrow;
            }
            // Every mode other than "other" was set by MouseDown and edits stored points in place.
            // Each case repaints so the drag is seen as it happens.
            switch (mouse)
            {
                case "horisontal":
                    // Keeps the line above the page's bottom edge: with height 756, y values up to
                    // 727 are accepted.
                    if (e.Y < height - 28)
                    {
                        pictureBox1.Cursor = Cursors.HSplit;
                        // The new line spans the full page width at the pointer's height. It fills
                        // the pair reserved at index linesCoordinateSize.
                        linesCoordinate[linesCoordinateSize] = new Point(startPoint, e.Y);
                        linesCoordinate[linesCoordinateSize + 1] = new Point(startPoint + width - 4, e.Y);
                        Refresh();
                    }
                    break;
                case "vertical":
                    // Vertical positions are kept between the page's left and right edges; outside
                    // them the line simply stays where it was.
                    if ((e.X < startPoint) || (e.X > startPoint + width - 4)) break;
                    pictureBox1.Cursor = Cursors.VSplit;
                    // The new vertical line runs from the top of the page to its bottom.
                    linesCoordinate[linesCoordinateSize] = new Point(e.X, 0);
                    linesCoordinate[linesCoordinateSize + 1] = new Point(e.X, height - 29);
                    Refresh();
                    break;
                case "horisontalLine":
                    if (e.Y < height - 28)
                    {
                        pictureBox1.Cursor = Cursors.HSplit;
                        // Both ends take the new y and keep their x, so the selected line moves
                        // without changing its length.
                        p1 = (Point)linesCoordinate[linesCoordinateIndex];
                        p2 = (Point)linesCoordinate[linesCoordinateIndex + 1];
                        p1.Y = e.Y;
                        p2.Y = e.Y;
                        // Point is a value type, so the changed copies must be stored back into
                        // the list.
                        linesCoordinate[linesCoordinateIndex] = p1;
                        linesCoordinate[linesCoordinateIndex + 1] = p2;
                        Refresh();
                    }
                    break;
                case "verticalLine":
                    if ((e.X < startPoint) || (e.X > startPoint + width - 4)) break;
                    pictureBox1.Cursor = Cursors.VSplit;
                    p1 = (Point)linesCoordinate[linesCoordinateIndex];
                    p2 = (Point)linesCoordinate[linesCoordinateIndex + 1];
                    p1.X = e.X;
                    p2.X = e.X;
                    linesCoordinate[linesCoordinateIndex] = p1;
                    linesCoordinate[linesCoordinateIndex + 1] = p2;
                    Refresh();
                    break;
                // Only the first point moves. This shifts the left end of a horizontal line while
                // its other end stays put.
                case "cutHorisontalLineFromLeft":
                    if ((e.X < startPoint) || (e.X > startPoint + width - 4)) break;
                    pictureBox1.Cursor = Cursors.SizeWE;
                    p1 = (Point)linesCoordinate[linesCoordinateIndex];
                    p1.X = e.X;
                    linesCoordinate[linesCoordinateIndex] = p1;
                    Refresh();
                    break;
                // Only the second point moves, which is the horizontal line's other end.
                case "cutHorisontalLineFromRight":
                    if ((e.X < startPoint) || (e.X > startPoint + width - 4)) break;
                    pictureBox1.Cursor = Cursors.SizeWE;
                    p2 = (Point)linesCoordinate[linesCoordinateIndex + 1];
                    p2.X = e.X;
                    linesCoordinate[linesCoordinateIndex + 1] = p2;
                    Refresh();
                    break;
                // Moves the first point's y, which is the top end for lines created by the
                // "vertical" mode.
                case "cutVerticalLineFromUp":
                    if (e.Y < height - 28)
                    {
                        pictureBox1.Cursor = Cursors.SizeNS;
                        p1 = (Point)linesCoordinate[linesCoordinateIndex];
                        p1.Y = e.Y;
                        linesCoordinate[linesCoordinateIndex] = p1;
                        Refresh();
                    }
                    break;
                // Moves the second point's y, which is the bottom end for lines created by the
                // "vertical" mode.
                case "cutVerticalLineFromDown":
                    if (e.Y < height - 28)
                    {
                        pictureBox1.Cursor = Cursors.SizeNS;
                        p2 = (Point)linesCoordinate[linesCoordinateIndex + 1];
                        p2.Y = e.Y;
                        linesCoordinate[linesCoordinateIndex + 1] = p2;
                        Refresh();
                    }
                    break;
                case "text":
                    pictureBox1.Cursor = Cursors.SizeAll;
                    // The text's top-left corner jumps to the pointer, so the text is not held at
                    // the offset where it was grabbed.
                    textCoordinate[textCoordinateIndex] = new Point(e.X, e.Y);
                    Refresh();
                    break;
                default:
                    // Hover feedback only, with no state change. Later checks overwrite earlier
                    // ones, so a line's end (SizeWE, SizeNS) wins over its body (VSplit, HSplit),
                    // and any line wins over a text under it.
                    for (int i = 0; i < text.Count; i++)
                    {
                        p1 = (Point)textCoordinate[i];
                        p2 = (Point)textSize[i];
                        if (e.X >= p1.X && e.X <= p1.X + p2.X && e.Y >= p1.Y && e.Y <= p1.Y + p2.Y)
                        {
                            pictureBox1.Cursor = Cursors.SizeAll;
                        }
                    }
                    // Only committed points are scanned, so the reserved pair of a pending new
                    // line is skipped.
                    for (int i = 0; i < linesCoordinateSize; i += 2)
                    {
                        p1 = (Point)linesCoordinate[i];
                        p2 = (Point)linesCoordinate[i + 1];
                        // Vertical body: x is within 1 pixel of the line and y lies between its
                        // ends.
                        if (e.Y >= p1.Y && e.Y <= p2.Y && e.X >= p1.X - 1 && e.X <= p1.X + 1)
                        {
                            pictureBox1.Cursor = Cursors.VSplit;
                        }
                        // Horizontal body: y is within 1 pixel of the line, x lies between its
                        // ends, and x is inside the page.
                        if (e.X >= p1.X && e.X <= p2.X && e.Y >= p1.Y - 1 && e.Y <= p1.Y + 1 && e.X >= startPoint && e.X <= startPoint + width - 4)
                        {
                            pictureBox1.Cursor = Cursors.HSplit;
                        }
                        // Ends of a horizontal line (equal y) are hit within a 7 by 7 pixel square
                        // around either point.
                        if (p1.Y == p2.Y && e.X >= p1.X - 3 && e.X <= p1.X + 3 && e.Y >= p1.Y - 3 && e.Y <= p1.Y + 3 || p1.Y == p2.Y && e.X >= p2.X - 3 && e.X <= p2.X + 3 && e.Y >= p2.Y - 3 && e.Y <= p2.Y + 3)
                        {
                            pictureBox1.Cursor = Cursors.SizeWE;
                        }
                        // Ends of a vertical line (equal x) are hit within the same 7 by 7 square.
                        if (p1.X == p2.X && e.X >= p1.X - 3 && e.X <= p1.X + 3 && e.Y >= p1.Y - 3 && e.Y <= p1.Y + 3 || p1.X == p2.X && e.X >= p2.X - 3 && e.X <= p2.X + 3 && e.Y >= p2.Y - 3 && e.Y <= p2.Y + 3)
                        {
                            pictureBox1.Cursor = Cursors.SizeNS;
                        }
                        if (e.Y >= p1.Y && e.Y <= p2.Y && e.X >= p1.X - 1 && e.X <= p1.X + 1)
                        {
                            pictureBox1.Cursor = Cursors.VSplit;
                        }
                        if (e.X >= p1.X && e.X <= p2.X && e.Y >= p1.Y - 1 && e.Y <= p1.Y + 1 && e.X >= startPoint && e.X <= startPoint + width - 4)
                        {
                            pictureBox1.Cursor = Cursors.HSplit;
                        }
                        if (p1.Y == p2.Y && e.X >= p1.X - 3 && e.X <= p1.X + 3 && e.Y >= p1.Y - 3 && e.Y <= p1.Y + 3 || p1.Y == p2.Y && e.X >= p2.X - 3 && e.X <= p2.X + 3 && e.Y >= p2.Y - 3 && e.Y <= p2.Y + 3)
                        {
                            pictureBox1.Cursor = Cursors.SizeWE;
                        }
                        if (p1.X == p2.X && e.X >= p1.X - 3 && e.X <= p1.X + 3 && e.Y >= p1.Y - 3 && e.Y <= p1.Y + 3 || p1.X == p2.X && e.X >= p2.X - 3 && e.X <= p2.X + 3 && e.Y >= p2.Y - 3 && e.Y <= p2.Y + 3)
                            pictureBox1.Cursor = Cursors.SizeNS;
                    }
                    break;
            }
        }

        /// <summary>
        /// Проверка наведения на объекты и фиксация изменения состояния
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            // A left press picks a drag mode. Checks run in order and a later match replaces an
            // earlier one, so a line's end beats its body, a line beats a text, and a text beats a
            // page edge.
            if (e.Button == MouseButtons.Left)
            {
                if (e.Y <= 2 && e.X >= startPoint && e.X <= startPoint + width - 4)
                {
                    // Two placeholder points are appended after the committed ones for the line
                    // this press may create. MouseMove fills them in, and MouseUp keeps them only
                    // if the mode is still a new-line mode.
                    linesCoordinate.Add(new Point(0, 0));
                    linesCoordinate.Add(new Point(0, 0));
                    mouse = "horisontal";
                }
                // There is no y bound here, so a press anywhere along the page's left edge starts
                // a vertical line.
                if (e.X >= startPoint - 1 && e.X <= startPoint + 1)
                {
                    linesCoordinate.Add(new Point(0, 0));
                    linesCoordinate.Add(new Point(0, 0));
                    mouse = "vertical";
                }
                // Among texts that contain the point, the last one in list order is selected.
                for (int i = 0; i < text.Count; i++)
                {
                    p1 = (Point)textCoordinate[i];
                    p2 = (Point)textSize[i];
                    if (e.X >= p1.X && e.X <= p1.X + p2.X && e.Y >= p1.Y && e.Y <= p1.Y + p2.Y)
                    {
                        mouse = "text";
                        textCoordinateIndex = i;
                    }
                }
                // Uses the same pixel tolerances as MouseMove. linesCoordinateIndex keeps the even
                // index of the pair's first point.
                for (int i = 0; i < linesCoordinateSize; i += 2)
                {
                    p1 = (Point)linesCoordinate[i];
                    p2 = (Point)linesCoordinate[i + 1];
                    if (e.X >= p1.X && e.X <= p2.X && e.Y >= p1.Y - 1 && e.Y <= p1.Y + 1 && e.X >= startPoint && e.X <= startPoint + width - 4)
                    {
                        mouse = "horisontalLine";
                        linesCoordinateIndex = i;
                    }
                    if (e.Y >= p1.Y && e.Y <= p2.Y && e.X >= p1.X - 1 && e.X <= p1.X + 1)
                    {
                        mouse = "verticalLine";
                        linesCoordinateIndex = i;
                    }
                    // Near the first point of a horizontal line. For a line from (403, 100) to
                    // (924, 100), a press at (405, 98) is within 3 pixels of the start but outside
                    // the 1-pixel body band, so the result is cutHorisontalLineFromLeft.
                    if (p1.Y == p2.Y && e.X >= p1.X - 3 && e.X <= p1.X + 3 && e.Y >= p1.Y - 3 && e.Y <= p1.Y + 3)
                    {
                        mouse = "cutHorisontalLineFromLeft";
                        linesCoordinateIndex = i;
                    }
                    if (p1.Y == p2.Y && e.X >= p2.X - 3 && e.X <= p2.X + 3 && e.Y >= p2.Y - 3 && e.Y <= p2.Y + 3)
                    {
                        mouse = "cutHorisontalLineFromRight";
                        linesCoordinateIndex = i;
                    }
                    if (p1.X == p2.X && e.X >= p1.X - 3 && e.X <= p1.X + 3 && e.Y >= p1.Y - 3 && e.Y <= p1.Y + 3)
                    {
                        mouse = "cutVerticalLineFromUp";
                        linesCoordinateIndex = i;
                    }
                    if (p1.X == p2.X && e.X >= p2.X - 3 && e.X <= p2.X + 3 && e.Y >= p2.Y - 3 && e.Y <= p2.Y + 3)
                    {
                        mouse = "cutVerticalLineFromDown";
                        linesCoordinateIndex = i;
                    }
                }
            }
            // A right press opens the text dialog for each text under the pointer. It passes the
            // string, the index and the font size cut to a whole number, and the loop goes on
            // after each modal dialog closes.
            if (e.Button == MouseButtons.Right)
            {
                for (int i = 0; i < text.Count; i++)
                {
                    p1 = (Point)textCoordinate[i];
                    p2 = (Point)textSize[i];
                    f1 = (Font)textFont[i];
                    if (e.X >= p1.X && e.X <= p1.X + p2.X && e.Y >= p1.Y && e.Y <= p1.Y + p2.Y)
                    {
                        textCreator.setForm((string)text[i], i, (int)f1.Size);
                        textCreator.ShowDialog(this);
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Сбрасывание параметров
        /// </summary>
        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            // Only the two new-line modes commit anything. linesCoordinateSize grows by 2, so the
            // reserved pair becomes a permanent line; drags on existing lines have already written
            // into the list.
            switch (mouse)
            {
                case "horisontal":
                    linesCoordinateSize += 2;
                    Refresh();
                    break;
                case "vertical":
                    linesCoordinateSize += 2;
                    Refresh();
                    break;
            }
            // A press that reserved a point pair but started some other drag, or reserved two at
            // the page's corner, leaves points past the committed ones: they are dropped.
            linesCoordinate.RemoveRange(linesCoordinateSize, linesCoordinate.Count - linesCoordinateSize);
            // Ends the drag, so MouseMove goes back to hover feedback.
            mouse = "other";
        }

        /// <summary>
        /// Вызов формы создания таблицы (параметра для новой таблицы)
        /// </summary>
        private void menuCreateNew_Click(object sender, EventArgs e)
        {
            // The same dialog instance is shown again, and the page is repainted once it closes.
            createNewTable.ShowDialog(this); 
            Refresh();
        }

        /// <summary>
        /// Вызов формы создания текста
        /// </summary>
        private void menuAddText_Click(object sender, EventArgs e)
        {
            // Passes an empty string and font size 0 with index text.Count, which is the slot
            // after the last text.
            textCreator.setForm("", text.Count, 0);
            textCreator.ShowDialog(this);
        }

        /// <summary>
        /// Сохранение изображения таблицы
        /// </summary>
        private void menuImport_Click(object sender, EventArgs e)
        {
            // The captured area starts at the page's top-left corner and is width by height - 28
            // pixels. This covers the border drawn from y 0 to height - 29.
            Size size = new Size(width, height - 28);
            Bitmap bmp = new Bitmap(width, height - 28, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics gfx = Graphics.FromImage(bmp);
            // Copies pixels from the screen, so the page must be visible and uncovered. The
            // capture runs before the file dialog opens, so the dialog never appears in the image.
            // The page's corner is turned from pictureBox1's coordinates into the screen's.
            gfx.CopyFromScreen(pictureBox1.PointToScreen(new Point(startPoint, 0)), Point.Empty, size, CopyPixelOperation.SourceCopy);
            gfx.Dispose();
            // If the dialog is cancelled, nothing is written and the captured bitmap is only
            // disposed.
            if (importImage.ShowDialog() == DialogResult.OK)
            {
                bmp.Save(importImage.FileName);
            }
            bmp.Dispose();
        }

        /// <summary>
        /// Сохранение всех параметров таблицы в файл
        /// </summary>
        private void menuSaveAs_Click(object sender, EventArgs e)
        {
            // Five sections are written in this order: line points, text positions, text sizes,
            // strings and font sizes. Each value is followed by "~", points are written as X~Y~,
            // and a "|" follows each section except the last. For example, one line from (403,
            // 100) to (924, 100) with no texts gives "403~100~924~100~||||".
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // FileMode.Create replaces any existing file of that name.
                fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
                streamWriter = new StreamWriter(fileStream);
                for (int i = 0; i < linesCoordinate.Count; i++)
                {
                    streamWriter.Write(((Point)linesCoordinate[i]).X);
                    streamWriter.Write("~");
                    streamWriter.Write(((Point)linesCoordinate[i]).Y);
                    streamWriter.Write("~");
                }
                streamWriter.Write("|");
                for (int i = 0; i < textCoordinate.Count; i++)
                {
                    streamWriter.Write(((Point)textCoordinate[i]).X);
                    streamWriter.Write("~");
                    streamWriter.Write(((Point)textCoordinate[i]).Y);
                    streamWriter.Write("~");
                }
                streamWriter.Write("|");
                for (int i = 0; i < textSize.Count; i++)
                {
                    streamWriter.Write(((Point)textSize[i]).X);
                    streamWriter.Write("~");
                    streamWriter.Write(((Point)textSize[i]).Y);
                    streamWriter.Write("~");
                }
                streamWriter.Write("|");
                for (int i = 0; i < text.Count; i++)
                {
                    // A "\" goes before each "\", "~" and "|" inside a string, so none of them is
                    // read back as a separator.
                    streamWriter.Write(((string)text[i]).Replace("\\", "\\\\").Replace("~", "\\~").Replace("|", "\\|"));
                    streamWriter.Write("~");
                }
                streamWriter.Write("|");
                for (int i = 0; i < textFont.Count; i++)
                {
                    // Size is the font's float size, written as text.
                    streamWriter.Write(((Font)textFont[i]).Size);
                    streamWriter.Write("~");
                }
                // Closing the writer flushes it and also closes fileStream, which it wraps.
                streamWriter.Close();
            }
        }

        /// <summary>
        /// Загрузка параметров таблицы из файла
        /// </summary>
        private void menuOpen_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Everything is cleared first, so loading replaces the table rather than adding to
                // it.
                linesCoordinateSize = 0;
                linesCoordinate.Clear();
                text.Clear();
                textFont.Clear();
                textCoordinate.Clear();
                textSize.Clear();
                Refresh();
                // FileMode.Open requires the file to exist already.
                fileStream = new FileStream(openFileDialog.FileName, FileMode.Open);
                streamReader = new StreamReader(fileStream);
                try
                {
                    // Parsing appends to the lists cleared above and increases linesCoordinateSize
                    // for each point read.
                    Parsing(streamReader.ReadToEnd());
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    // Not a saved table: what was read before the bad number is dropped, so the
                    // lists stay parallel and the page is left empty.
                    linesCoordinateSize = 0;
                    linesCoordinate.Clear();
                    text.Clear();
                    textFont.Clear();
                    textCoordinate.Clear();
                    textSize.Clear();
                    MessageBox.Show(this, "The file is not a saved table.", "Open");
                }
                finally
                {
                    // Closes the reader and its file whether parsing succeeded or not.
                    streamReader.Close();
                }
                Refresh();
            }
        }

        /// <summary>
        /// Парсер для распознавания файла загрузки
        /// </summary>
        public void Parsing(string s)
        {
            // count is the number of values read in the current section, and its parity tells X
            // (even) from Y (odd). state is the section: 0 lines, 1 text positions, 2 text sizes,
            // 3 strings, 4 font sizes.
            int count = 0;
            int state = 0;
            // A local point, separate from the pen field of the same name. A point is added only
            // once its Y has been read.
            Point p = new Point(0, 0);
            string temp = "";
            // Characters collect in temp until a "~" ends a value or a "|" ends a section. Tracing
            // "10~20~30~20~|": 10 sets X, 20 sets Y and adds (10, 20), then (30, 20) is added, and
            // linesCoordinateSize ends at 2.
            for (int i = 0; i < s.Length; i++)
            {
                // In the strings section a "\" keeps the character after it as part of the text.
                if (state == 3 && s[i] == '\\' && i + 1 < s.Length)
                {
                    // Skips the "\" and keeps the next character as text. The continue stops that
                    // character from ending a value or a section.
                    temp += s[++i];
                    continue;
                }
                temp += s[i];
                switch (state)
                {
                    case 0:
                        if (s[i].ToString() == "~")
                        {
                            // Drops the "~" just appended before converting the number.
                            temp = temp.Remove(temp.Length - 1);
                            if (count % 2 == 1)
                            {
                                p.Y = Convert.ToInt32(temp);
                                linesCoordinate.Add(p);
                                // Counts each point, so MouseUp's trimming keeps every loaded
                                // point.
                                linesCoordinateSize++;
                            }
                            else
                            {
                                p.X = Convert.ToInt32(temp);
                            }
                            temp = "";
                            count++;
                        }
                        break;

                    case 1:
                        if (s[i].ToString() == "~")
                        {
                            temp = temp.Remove(temp.Length - 1);
                            if (count % 2 == 1)
                            {
                                p.Y = Convert.ToInt32(temp);
                                textCoordinate.Add(p);
                            }
                            else
                            {
                                p.X = Convert.ToInt32(temp);
                            }
                            temp = "";
                            count++;
                        }
                        break;

                    case 2:
                        if (s[i].ToString() == "~")
                        {
                            temp = temp.Remove(temp.Length - 1);
                            if (count % 2 == 1)
                            {
                                p.Y = Convert.ToInt32(temp);
                                textSize.Add(p);
                            }
                            else
                            {
                                p.X = Convert.ToInt32(temp);
                            }
                            temp = "";
                            count++;
                        }
                        break;

                    case 3:
                        if (s[i].ToString() == "~")
                        {
                            temp = temp.Remove(temp.Length - 1);
                            // A string ends at an unescaped "~". Escapes were already undone
                            // above, so temp holds the text as it was saved.
                            text.Add(temp);
                            temp = "";
                        }
                        break;

                    case 4:
                        if (s[i].ToString() == "~")
                        {
                            temp = temp.Remove(temp.Length - 1);
                            // Rebuilds a font from the saved size. Convert.ToInt32 throws
                            // FormatException on text that is not a whole number, and
                            // menuOpen_Click catches that.
                            textFont.Add(new Font("Ariel", Convert.ToInt32(temp)));
                            temp = "";
                        }
                        break;
                }
                // A "|" ends the section: state moves on, count restarts at 0, and the "|" is
                // removed from temp. In section 3 an escaped "|" never reaches this check because
                // of the continue above.
                if (s[i].ToString() == "|")
                {
                    state++;
                    count = 0;
                    temp = temp.Remove(temp.Length - 1);
                }
            }
        }


        /// <summary>
        /// Вызов о программе
        /// </summary>
        private void menuInfo_Click(object sender, EventArgs e)
        {
            // The same Info instance is shown modally on every click.
            info.ShowDialog();
        }
    }
}
