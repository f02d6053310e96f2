// 声明代码所在的命名空间
namespace HistGramEqualize
{
    // 引入系统和Windows窗体相关的命名空间
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging; // 引入图像处理相关的命名空间
    using System.Windows.Forms; // 引入Windows窗体相关的命名空间

    // 声明主窗体类，继承自Windows窗体类
    public class FrmMain : Form
    {
        // 声明组件容器，用于管理窗体上的组件
        private IContainer components = null;
        // 按钮，用于加载图像
        private Button CmdLoad;
        // 图片框，用于显示加载的图像
        private PictureBox Pic;
        // 按钮，用于执行直方图均衡化操作
        private Button CmdHistEqualize;

        // 重写Dispose方法，在窗体关闭时释放组件资源
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit dispose; the base call then releases the
            // form's own window resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // 初始化组件的方法
        private void InitializeComponent()
        {
            // 实例化按钮组件
            this.CmdLoad = new System.Windows.Forms.Button();
            // 实例化图片框组件
            this.Pic = new System.Windows.Forms.PictureBox();
            // 实例化执行直方图均衡化的按钮组件
            this.CmdHistEqualize = new System.Windows.Forms.Button();
            // 启动图片框的初始化操作
            ((System.ComponentModel.ISupportInitialize)(this.Pic)).BeginInit();
            // 暂停布局逻辑操作
            this.SuspendLayout();
            //
            // CmdLoad
            //
            // 设置按钮的位置
            this.CmdLoad.Location = new System.Drawing.Point(12, 12);
            // 设置按钮的名称
            this.CmdLoad.Name = "CmdLoad";
            // 设置按钮的大小
            this.CmdLoad.Size = new System.Drawing.Size(75, 23);
            // 设置按钮的索引
            this.CmdLoad.TabIndex = 4;
            // 设置按钮的文本内容
            this.CmdLoad.Text = "加载图像";
            // 设置按钮使用视觉样式背景色
            this.CmdLoad.UseVisualStyleBackColor = true;
            // 为按钮添加点击事件处理方法
            this.CmdLoad.Click += new System.EventHandler(this.CmdLoad_Click);
            //
            // Pic
            //
            // 设置图片框的初始图像
            this.Pic.Image = global::HistGramEqualize.Properties.Resources.lena2;
            // 设置图片框的位置
            this.Pic.Location = new System.Drawing.Point(12, 41);
            // 设置图片框的名称
            this.Pic.Name = "Pic";
            // 设置图片框的大小
            this.Pic.Size = new System.Drawing.Size(934, 416);
            // 设置图片框的大小模式为等比缩放
            this.Pic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 设置图片框的索引
            this.Pic.TabIndex = 5;
            // 设置图片框禁止作为选项卡停止位
            this.Pic.TabStop = false;
            //
            // CmdHistEqualize
            //
            // 设置执行直方图均衡化按钮的位置
            this.CmdHistEqualize.Location = new System.Drawing.Point(117, 12);
            // 设置执行直方图均衡化按钮的名称
            this.CmdHistEqualize.Name = "CmdHistEqualize";
            // 设置执行直方图均衡化按钮的大小
            this.CmdHistEqualize.Size = new System.Drawing.Size(75, 23);
            // 设置执行直方图均衡化按钮的索引
            this.CmdHistEqualize.TabIndex = 6;
            // 设置执行直方图均衡化按钮的文本内容
            this.CmdHistEqualize.Text = "色调均化";
            // 设置执行直方图均衡化按钮使用视觉样式背景色
            this.CmdHistEqualize.UseVisualStyleBackColor = true;
            this.CmdHistEqualize.Click += new System.EventHandler(this.CmdHistEqualize_Click);
            //
            // FrmMain
            //
            // 设置窗体的自动缩放尺寸
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            // 设置窗体的自动缩放模式为字体缩放
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // 设置窗体的客户端大小
            this.ClientSize = new System.Drawing.Size(998, 501);
            // 向窗体添加执行直方图均衡化按钮组件
            this.Controls.Add(this.CmdHistEqualize);
            // 向窗体添加图片框组件
            this.Controls.Add(this.Pic);
            // 向窗体添加加载图像按钮组件
            this.Controls.Add(this.CmdLoad);
            // 设置窗体的名称
            this.Name = "FrmMain";
            // 设置窗体的启动位置为屏幕中心
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            // 设置窗体的文本内容
            this.Text = "色调均化";
            // 结束图片框的初始化操作
            ((System.ComponentModel.ISupportInitialize)(this.Pic)).EndInit();
            // 恢复布局逻辑操作
            this.ResumeLayout(false);

        }

        // 主窗体的构造函数，调用初始化组件的方法
        public FrmMain()
        {
            // This must run first because it creates the controls, shows the embedded starting
            // image in Pic and attaches both Click handlers.
            InitializeComponent();
        }

        // 加载图像按钮的点击事件处理方法
        private void CmdLoad_Click(object sender, EventArgs e)
        {
            // 创建打开文件对话框实例
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // 设置文件过滤器，限制选择的文件类型
            openFileDialog.Filter = "Bitmap files (*.bmp)|*.bmp|" +
                                    "Jpeg files (*.jpg)|*.jpg|" +
                                    "Png files (*.png)|*.png|" +
                                    "All valid files " +
                                    "(*.bmp/*.jpg/*.png)|*.bmp;*.jpg;*.png";
            // 设置文件过滤器的索引
            openFileDialog.FilterIndex = 4;
            // 设置打开对话框还原为之前的目录
            openFileDialog.RestoreDirectory = true;
            // 显示打开文件对话框并判断用户是否点击了确定按钮
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // 从选择的文件中加载图像并赋值给图片框
                Pic.Image = (Bitmap)Image.FromFile(openFileDialog.FileName);
            }
        }

        // 执行直方图均衡化按钮的点击事件处理方法
        private unsafe void CmdHistEqualize_Click(object sender, EventArgs e)
        {
            // 声明图像位图锁定的数据变量
            BitmapData bd;
            // 将图片框中的图像转换为位图格式
            Bitmap bmp = (Bitmap)Pic.Image;
            // 判断图像的像素格式是否为24位RGB格式
            if (bmp.PixelFormat != PixelFormat.Format24bppRgb)
            {
                // 提示用户不支持该图像格式, 不做处理
                MessageBox.Show("不支持的图像格式.");
                // Returning here happens before LockBits, so nothing needs unlocking; for example,
                // a 32-bit PNG is reported and left unchanged.
                return;
            }
            // 锁定位图的位图数据以进行读写操作
            bd = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                               ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int w, h, i, j, stride, sum;
            byte* pPixel, p;
            // 定义一个数组用于统计每个灰度级的出现次数
            int[] kiCount = new int[256];
            // 定义一个字节数组用于存储映射后的灰度值
            byte[] kbMap = new byte[256];

            // 获取图像的宽度、高度和步长
            w = bmp.Width;
            h = bmp.Height;
            // Stride is the byte length of one locked row and can exceed w * 3 because of row
            // padding, so each row's start is computed as j * stride.
            stride = bd.Stride;

            // 获取位图数据的起始地址
            pPixel = (byte*)(void*)bd.Scan0;

            // 创建秒表对象并开始计时
            var sw = new System.Diagnostics.Stopwatch();

            // Only the three pixel passes below are timed, not the locking or the format check.
            sw.Start();
            // 统计每个灰度级的出现次数
            for (j = 0; j < h; j++)
            {
                p = pPixel + j * stride;
                for (i = 0; i < w; i++)
                {
                    // The blue, green and red bytes all feed one shared histogram, so the counts
                    // total w * h * 3 samples.
                    ++kiCount[*p];
                    ++kiCount[*(p + 1)];
                    ++kiCount[*(p + 2)];
                    p += 3;
                }
            }

            sum = 0;
            // 计算映射后的灰度值
            for (j = 0; j < 256; j++)
            {
                sum += kiCount[j];
                // Each entry is the cumulative share of samples at or below level j, scaled to
                // 0..255 and truncated. For a 2x1 image (6 samples) with 3 samples up to level j,
                // 3 / 6 * 255 = 127.5 becomes 127. The float cast avoids integer division, which
                // would give 0 before the last level.
                kbMap[j] = (byte)((float)sum / (w * h * 3) * 255);
            }

            // 根据映射后的灰度值重新设置图像的像素值
            for (j = 0; j < h; j++)
            {
                // Pixels are rewritten in place, with the same table applied to every channel
                // independently.
                p = pPixel + j * stride;
                // Only the first w * 3 bytes of a row are visited, so padding bytes stay
                // untouched.
                for (i = 0; i < w * 3; i += 3)
                {
                    *(p + i) = kbMap[*(p + i)];
                    *(p + i + 1) = kbMap[*(p + i + 1)];
                    *(p + i + 2) = kbMap[*(p + i + 2)];
                }
            }

            // 停止秒表计时
            sw.Stop();

            //计算算法的性能,用时多少
            this.Text = "计算用时: " + sw.ElapsedMilliseconds + " ms";

            // 解锁位图数据
            bmp.UnlockBits(bd);
            
            // 刷新图片框以显示处理后的图像
            Pic.Invalidate();

        }

    }
}
