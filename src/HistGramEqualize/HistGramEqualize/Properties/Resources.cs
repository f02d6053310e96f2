// 声明代码所在的命名空间
namespace HistGramEqualize.Properties
{
    // 引入图像相关的命名空间
    using System.Drawing;

    // 程序的资源类
    internal static class Resources
    {
        // 启动时显示的图像 (占位图: 嵌入的 lena2.bmp)
        internal static Bitmap lena2
        {
            // Each read builds a new Bitmap, which the caller must dispose.
            get { return new Bitmap(typeof(Resources), "lena2.bmp"); }
        }
    }
}
