/*
 * Runs the whole application under xUnit on its real message loop and feeds it scripted steps from
 * a Windows Forms timer. Each run first fills in the new-table dialog, then clicks menu items,
 * fills in dialogs and raises mouse events on the picture box through reflection. Assertions read
 * the form's line and text lists, or the files it writes. A step that throws closes every open
 * form, and the test rethrows that exception.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Xunit;

// Two tests drawing at once crash libgdiplus.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TableCreator.Tests
{
    public class TableCreatorTests
    {
        /// <summary>
        /// Runs the program as Program.Main does. A timer answers "Create new" at Load, then runs
        /// one step a tick, so a step that opens a modal dialog is followed by one that drives it.
        /// The main form closes after the last step.
        /// </summary>
        static void Run(int columns, int rows, params Action<TableCreator>[] steps)
        {
            TableCreator f = new TableCreator();
            // This timer ticks on the UI thread, and it keeps ticking inside a modal dialog's
            // message loop, so a later step can drive a dialog that an earlier step opened.
            Timer timer = new Timer { Interval = 100 };
            // A value of -1 answers the new-table dialog, and 0 up to steps.Length - 1 index the
            // steps; any higher value closes the form. With two steps, next goes -1, 0, 1, 2 and
            // ends at 3.
            int next = -1;
            Exception failure = null;
            timer.Tick += (s, e) =>
            {
                try
                {
                    if (next < 0) Create(columns, rows)(f);
                    else if (next < steps.Length) steps[next](f);
                    else { timer.Stop(); f.Close(); }
                    // This is skipped when a step throws.
                    next++;
                }
                catch (Exception ex)
                {
                    failure = ex;
                    timer.Stop();
                    // Forms close newest first, so modal dialogs end before their owners. The list
                    // is copied because closing a form removes it from OpenForms.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList()) form.Close();
                }
            };
            timer.Start();
            Application.Run(f);
            timer.Dispose();
            // This keeps the step's own stack trace.
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
            // Only the closing tick pushes next past steps.Length.
            Assert.True(next > steps.Length, "The program ended before its last step.");
        }

        static T Top<T>() where T : Form
        {
            // OpenForms keeps forms in the order they were opened, so the last visible one is the
            // newest. Last throws when there is none, and Run's catch turns that into a failure.
            return Application.OpenForms.OfType<T>().Last(form => form.Visible);
        }

        static Action<TableCreator> Create(int columns, int rows)
        {
            return f =>
            {
                NewTableCreate dialog = Top<NewTableCreate>();
                ((NumericUpDown)dialog.Controls["ColumnNum"]).Value = columns;
                ((NumericUpDown)dialog.Controls["StringNum"]).Value = rows;
                ((Button)dialog.Controls["CreateButton"]).PerformClick();
            };
        }

        static Action<TableCreator> Click(string menu, string item = null)
        {
            // BeginInvoke lets this tick finish and advance next before the item runs. Otherwise a
            // modal dialog opened by the item would block inside the tick, and ticks from that
            // dialog's loop would rerun this same step.
            return f => f.BeginInvoke((Action)(() =>
            {
                ToolStripMenuItem top = (ToolStripMenuItem)((MenuStrip)f.Controls.Find("menuStrip1", true)[0]).Items[menu];
                (item == null ? top : top.DropDownItems[item]).PerformClick();
            }));
        }

        static Action<TableCreator> AddText(string text, int size)
        {
            return f =>
            {
                TextCreator dialog = Top<TextCreator>();
                dialog.Controls["TextBox"].Text = text;
                ((NumericUpDown)dialog.Controls["StringSize"]).Value = size;
                ((Button)dialog.Controls["AddTextButton"]).PerformClick();
            };
        }

        static Action<TableCreator> Choose(Func<TableCreator, FileDialog> dialog, string name, string item)
        {
            return f =>
            {
                // The name is set before the menu opens the dialog, so the Accept step only has to
                // confirm it.
                dialog(f).FileName = name;
                Click("menuFile", item)(f);
            };
        }

        static void Accept(TableCreator f)
        {
            Top<Form>().AcceptButton.PerformClick();
        }

        static void Mouse(TableCreator f, string kind, MouseButtons button, int x, int y)
        {
            // Calls the protected OnMouseDown, OnMouseMove or OnMouseUp by reflection, which
            // raises the picture box's mouse events without moving the real cursor.
            typeof(Control).GetMethod("OnMouse" + kind, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(f.pictureBox1, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        static void Drag(TableCreator f, int x1, int y1, int x2, int y2)
        {
            Mouse(f, "Down", MouseButtons.Left, x1, y1);
            Mouse(f, "Move", MouseButtons.Left, x2, y2);
            Mouse(f, "Up", MouseButtons.Left, x2, y2);
        }

        static Point[] Points(ArrayList list)
        {
            // The form keeps boxed Points in ArrayLists, and Cast throws on any other type.
            return list.Cast<Point>().ToArray();
        }

        /// <summary>
        /// One label with this string and size at (10,10), and one entry in each of the four text lists.
        /// </summary>
        static void AssertOneText(TableCreator f, string text, float size)
        {
            Assert.Equal(new[] { text }, f.text.Cast<string>());
            Assert.Equal(size, ((Font)Assert.Single(f.textFont)).Size);
            Assert.Equal(new[] { new Point(10, 10) }, Points(f.textCoordinate));
            // The size depends on how the text measures, so it is only counted.
            Assert.Single(f.textSize);
        }

        /// <summary>
        /// A file in a folder of its own: with other pictures beside it, accepting Mono's file
        /// dialog was seen to hang the run.
        /// </summary>
        static string Temp(string extension)
        {
            return Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, "table" + extension);
        }

        [Fact]
        public void StartDrawsTheGridOfCreateNew()
        {
            // Three columns and four rows need two vertical and three horizontal lines. Each line
            // is stored as two points, so the list holds 5 × 2 = 10 points, verticals first.
            Run(3, 4, f =>
            {
                int left = f.startPoint, right = f.startPoint + f.width - 4, bottom = f.height - 29;
                int column = f.width / 3, row = f.height / 4;
                Assert.Equal(new[] {
                    new Point(left + column, 0), new Point(left + column, bottom),
                    new Point(left + 2 * column, 0), new Point(left + 2 * column, bottom),
                    new Point(left, row), new Point(right, row),
                    new Point(left, 2 * row), new Point(right, 2 * row),
                    new Point(left, 3 * row), new Point(right, 3 * row) }, Points(f.linesCoordinate));
                Assert.Equal(10, f.linesCoordinateSize);
            });
        }

        [Fact]
        public void CreateNewClearsLinesAndTexts()
        {
            // A 1 × 1 grid has no lines, so every entry checked below comes from these steps.
            Run(1, 1, Click("menuAdd", "menuAddText"), AddText("Name", 14),
                f => Drag(f, f.startPoint + 50, 1, f.startPoint + 50, 100),
                Click("menuFile", "menuCreateNew"), Create(1, 1),
                f =>
                {
                    Assert.Equal(0, f.linesCoordinateSize);
                    Assert.Empty(f.linesCoordinate);
                    Assert.Empty(f.text);
                    Assert.Empty(f.textFont);
                    Assert.Empty(f.textCoordinate);
                    Assert.Empty(f.textSize);
                });
        }

        [Fact]
        public void AddTextPutsALabelAtTheCorner()
        {
            Run(1, 1, Click("menuAdd", "menuAddText"), AddText("Name", 20), f => AssertOneText(f, "Name", 20f));
        }

        [Fact]
        public void RightClickEditsTheTextInPlace()
        {
            // The right press opens the text dialog modally, so it is posted like a menu click and
            // the dialog is checked on the next tick.
            Run(1, 1, Click("menuAdd", "menuAddText"), AddText("Name", 14),
                f => f.BeginInvoke((Action)(() => Mouse(f, "Down", MouseButtons.Right, 12, 12))),
                f =>
                {
                    // The point (12,12) lies inside the label at (10,10). The final AddText
                    // replaces that entry rather than adding a second one.
                    TextCreator dialog = Top<TextCreator>();
                    Assert.Equal("Name", dialog.Controls["TextBox"].Text);
                    Assert.Equal(14m, ((NumericUpDown)dialog.Controls["StringSize"]).Value);
                },
                AddText("Title", 12), f => AssertOneText(f, "Title", 12f));
        }

        [Fact]
        public void DragFromTheEdgesAddsLines()
        {
            Run(1, 1, f =>
            {
                int left = f.startPoint, right = f.startPoint + f.width - 4;
                // A press just below the top edge starts a line. The move alone adds nothing, and
                // the release adds a horizontal line at the release height, y = 100.
                Mouse(f, "Down", MouseButtons.Left, left + 50, 1);
                Mouse(f, "Move", MouseButtons.Left, left + 50, 100);
                Assert.Equal(0, f.linesCoordinateSize);
                Mouse(f, "Up", MouseButtons.Left, left + 50, 100);
                // A drag from the left edge gives a vertical line at the release x instead.
                Drag(f, left, 300, left + 200, 300);
                Assert.Equal(new[] {
                    new Point(left, 100), new Point(right, 100),
                    new Point(left + 200, 0), new Point(left + 200, f.height - 29) }, Points(f.linesCoordinate));
                Assert.Equal(4, f.linesCoordinateSize);
            });
        }

        [Fact]
        public void DragMovesALineAndItsEndTrimsIt()
        {
            Run(3, 4, f =>
            {
                int left = f.startPoint, right = f.startPoint + f.width - 4, bottom = f.height - 29;
                int column = f.width / 3, row = f.height / 4;
                // The first horizontal line's points are 4 and 5, after the verticals' four.
                // Grabbing the line midway moves both points to row + 20, and the line keeps its
                // full width.
                Drag(f, left + column / 2, row, left + column / 2, row + 20);
                Assert.Equal(new[] { new Point(left, row + 20), new Point(right, row + 20) }, Points(f.linesCoordinate).Skip(4).Take(2));
                // This press is one pixel above the first vertical line's lower end, so only that
                // end moves, to bottom − 100.
                Drag(f, left + column, bottom - 1, left + column, bottom - 100);
                Assert.Equal(new[] { new Point(left + column, 0), new Point(left + column, bottom - 100) }, Points(f.linesCoordinate).Take(2));
            });
        }

        [Fact]
        public void DragMovesAText()
        {
            Run(1, 1, Click("menuAdd", "menuAddText"), AddText("Name", 14), f =>
            {
                // The corner lands on the release point itself, not offset by the 2 pixels between
                // the press and the corner.
                Drag(f, 12, 12, 200, 300);
                Assert.Equal(new[] { new Point(200, 300) }, Points(f.textCoordinate));
            });
        }

        [Fact]
        public void HoverShowsWhatAPressWouldTake()
        {
            Run(3, 4, Click("menuAdd", "menuAddText"), AddText("Name", 14), f =>
            {
                int left = f.startPoint, right = f.startPoint + f.width - 4;
                int column = f.width / 3, row = f.height / 4;
                Func<int, int, Cursor> hover = (x, y) =>
                {
                    Mouse(f, "Move", MouseButtons.None, x, y);
                    return f.pictureBox1.Cursor;
                };
                // The middle of the first cell takes nothing, and (14,14) lies inside the label.
                // Next come the two line bodies, then the right end of a horizontal line and the
                // bottom end of a vertical one.
                Assert.Equal(Cursors.Arrow, hover(left + column / 2, row / 2));
                Assert.Equal(Cursors.SizeAll, hover(14, 14));
                Assert.Equal(Cursors.VSplit, hover(left + column, row / 2));
                Assert.Equal(Cursors.HSplit, hover(left + column / 2, row));
                Assert.Equal(Cursors.SizeWE, hover(right, row));
                Assert.Equal(Cursors.SizeNS, hover(left + column, f.height - 29));
            });
        }

        [Fact]
        public void SaveWritesTheLayoutAndOpenRestoresIt()
        {
            string name = Temp(".tc");
            Point[] lines = null;
            Point size = Point.Empty;
            Run(3, 4, Click("menuAdd", "menuAddText"), AddText(@"A~B|C\", 12),
                Choose(f => f.saveFileDialog, name, "menuSaveAs"), Accept,
                f =>
                {
                    lines = Points(f.linesCoordinate);
                    size = (Point)f.textSize[0];
                    // Each line point is written as X~Y~, followed by |, the text corner, its
                    // size, the text and the font size. Inside the text, ~, | and \ each get a
                    // leading \, so A~B|C\ is written as A\~B\|C\\.
                    Assert.Equal(string.Concat(lines.Select(p => p.X + "~" + p.Y + "~"))
                        + "|10~10~|" + size.X + "~" + size.Y + @"~|A\~B\|C\\~|12~", File.ReadAllText(name));
                },
                Click("menuFile", "menuCreateNew"), Create(1, 1),
                Choose(f => f.openFileDialog, name, "menuOpen"), Accept,
                f =>
                {
                    // The 1 × 1 new table emptied the lists, so these values can only have come
                    // from the file.
                    Assert.Equal(lines, Points(f.linesCoordinate));
                    Assert.Equal(10, f.linesCoordinateSize);
                    Assert.Equal(new[] { @"A~B|C\" }, f.text.Cast<string>());
                    Assert.Equal(new[] { new Point(10, 10) }, Points(f.textCoordinate));
                    Assert.Equal(new[] { size }, Points(f.textSize));
                    Assert.Equal(12f, ((Font)Assert.Single(f.textFont)).Size);
                });
            Directory.Delete(Path.GetDirectoryName(name), true);
        }

        [Fact]
        public void ImportWritesAnImageOfThePage()
        {
            string name = Temp(".bmp");
            // The capture copies the screen, so the page is painted first.
            Run(1, 1, f => f.Refresh(), Choose(f => f.importImage, name, "menuImport"), Accept, f =>
            {
                using (Bitmap image = new Bitmap(name))
                {
                    Assert.Equal(new Size(f.width, f.height - 28), image.Size);
                    // The page's border is the picture's first row and column.
                    Assert.Equal(Color.Black.ToArgb(), image.GetPixel(image.Width / 2, 0).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), image.GetPixel(0, image.Height / 2).ToArgb());
                    // The centre of the empty page is not black, so the capture is not just a
                    // black block.
                    Assert.NotEqual(Color.Black.ToArgb(), image.GetPixel(image.Width / 2, image.Height / 2).ToArgb());
                }
            });
            Directory.Delete(Path.GetDirectoryName(name), true);
        }

        [Fact]
        public void InfoShowsWhatTheProgramDoes()
        {
            Run(1, 1, Click("menuInfo"), f =>
            {
                Info info = Top<Info>();
                Assert.Contains("TableCreator", info.Controls["labelInfo"].Text);
                // Closing the dialog lets the next tick close the main form.
                info.Close();
            });
        }

        [Fact]
        public void OpenOfAFileThatIsNoTableSaysSoAndLeavesAnEmptyPage()
        {
            string name = Temp(".tc");
            File.WriteAllText(name, "1~2~3~x~|");
            // The second Accept answers the message that the file is no table.
            Run(3, 4, Choose(f => f.openFileDialog, name, "menuOpen"), Accept, Accept,
                f =>
                {
                    // Even the 3 × 4 grid from the start is gone.
                    Assert.Equal(0, f.linesCoordinateSize);
                    Assert.Empty(f.linesCoordinate);
                    // The file was closed.
                    File.Open(name, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
                });
            Directory.Delete(Path.GetDirectoryName(name), true);
        }

        [Fact]
        public void CancelledOpenKeepsTheLayout()
        {
            // After the cancel, the counter and the list both still hold the 10 points of the 3 ×
            // 4 grid.
            Run(3, 4, Click("menuFile", "menuOpen"), f => Top<Form>().CancelButton.PerformClick(), f =>
            {
                Assert.Equal(10, f.linesCoordinateSize);
                Assert.Equal(10, f.linesCoordinate.Count);
            });
        }
    }
}
