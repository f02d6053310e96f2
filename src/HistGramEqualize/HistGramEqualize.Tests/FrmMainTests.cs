// 声明代码所在的命名空间
namespace HistGramEqualize.Tests
{
    // 引入系统、图像和Windows窗体相关的命名空间
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    // 主窗体的测试: 全部放在一个类中, 以免多个线程同时运行窗体
    public class FrmMainTests
    {
        // 创建并显示主窗体, 如同程序启动时一样
        private static FrmMain ShowForm()
        {
            // Showing the form, not just constructing it, puts it in Application.OpenForms ahead
            // of any dialog, which AnswerDialog relies on when it reads index 1.
            var form = new FrmMain();
            form.Show();
            return form;
        }

        // 对话框为模态: 由计时器在对话框打开后作答
        private static Timer AnswerDialog(Action<Form> answer)
        {
            // The 200 ms delay gives the modal dialog time to open; the dialog's own message loop
            // then dispatches the tick on the UI thread.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Stopping first makes the answer run only once, even if answering takes longer
                // than the interval.
                timer.Stop();
                // Index 0 is the main form, so index 1 is the dialog opened by the click.
                answer(Application.OpenForms[1]);
            };
            timer.Start();
            // The caller disposes the timer once the click, which blocks while the modal dialog is
            // open, returns.
            return timer;
        }

        // 启动时图片框显示24位RGB格式的初始图像
        [Fact]
        public void StartShowsPictureAs24bppRgb()
        {
            using (var form = ShowForm())
            {
                var pic = (PictureBox)form.Controls["Pic"];
                Assert.NotNull(pic.Image);
                Assert.Equal(PixelFormat.Format24bppRgb, pic.Image.PixelFormat);
            }
        }

        // 色调均化按累计映射就地改写每个字节, 并在标题中显示用时
        [Fact]
        public void EqualizeMapsLevelsThroughCumulativeMap()
        {
            using (var form = ShowForm())
            using (var bmp = new Bitmap(2, 2, PixelFormat.Format24bppRgb))
            {
                // 四个灰度级各出现三次: 映射为 255 * 1/4, 2/4, 3/4, 4/4
                bmp.SetPixel(0, 0, Color.FromArgb(10, 10, 10));
                bmp.SetPixel(1, 0, Color.FromArgb(20, 20, 20));
                bmp.SetPixel(0, 1, Color.FromArgb(30, 30, 30));
                bmp.SetPixel(1, 1, Color.FromArgb(40, 40, 40));
                ((PictureBox)form.Controls["Pic"]).Image = bmp;

                ((Button)form.Controls["CmdHistEqualize"]).PerformClick();

                // Each level covers 3 of the 12 bytes, so level 10 maps to 255 * 3/12 = 63.75,
                // truncated to 63; likewise 127.5 gives 127 and 191.25 gives 191.
                Assert.Equal(Color.FromArgb(63, 63, 63), bmp.GetPixel(0, 0));
                Assert.Equal(Color.FromArgb(127, 127, 127), bmp.GetPixel(1, 0));
                Assert.Equal(Color.FromArgb(191, 191, 191), bmp.GetPixel(0, 1));
                Assert.Equal(Color.FromArgb(255, 255, 255), bmp.GetPixel(1, 1));
                Assert.StartsWith("计算用时: ", form.Text);
            }
        }

        // 非24位RGB格式的图像被拒绝: 提示用户, 程序不崩溃, 像素保持不变
        [Fact]
        public void EqualizeRefusesOtherPixelFormats()
        {
            using (var form = ShowForm())
            using (var bmp = new Bitmap(1, 1, PixelFormat.Format32bppArgb))
            {
                var color = Color.FromArgb(10, 20, 30);
                bmp.SetPixel(0, 0, color);
                ((PictureBox)form.Controls["Pic"]).Image = bmp;

                // If no dialog is ever read, this stays null and the assertion below fails.
                string shown = null;
                using (AnswerDialog(dialog =>
                {
                    // Mono 的消息框窗体把文字存放在 msgbox_text 中
                    shown = (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    dialog.AcceptButton.PerformClick();
                }))
                {
                    ((Button)form.Controls["CmdHistEqualize"]).PerformClick();
                }

                Assert.Equal("不支持的图像格式.", shown);
                // FromArgb(10, 20, 30) is fully opaque, so an untouched ARGB pixel reads back
                // equal to it.
                Assert.Equal(color, bmp.GetPixel(0, 0));
            }
        }

        // 加载图像: 在打开文件对话框中选择文件后, 图片框显示该文件
        [Fact]
        public void LoadShowsChosenFile()
        {
            // A GUID file name keeps repeated or parallel runs from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bmp");
            using (var bmp = new Bitmap(3, 2, PixelFormat.Format24bppRgb))
            {
                bmp.SetPixel(2, 1, Color.FromArgb(200, 100, 50));
                // Saving inside the using block releases the file before the form opens it.
                bmp.Save(path, ImageFormat.Bmp);
            }
            using (var form = ShowForm())
            {
                // 在打开文件对话框中填入路径并确认
                using (AnswerDialog(dialog =>
                {
                    // The dialog's focused control is taken to be the file name box.
                    dialog.ActiveControl.Text = path;
                    dialog.AcceptButton.PerformClick();
                }))
                {
                    ((Button)form.Controls["CmdLoad"]).PerformClick();
                }

                var image = (Bitmap)((PictureBox)form.Controls["Pic"]).Image;
                Assert.Equal(new Size(3, 2), image.Size);
                Assert.Equal(Color.FromArgb(200, 100, 50), image.GetPixel(2, 1));
                // Untouched pixels of a new bitmap are zero and read back as opaque black.
                Assert.Equal(Color.FromArgb(0, 0, 0), image.GetPixel(0, 0));
            }
        }
    }
}
