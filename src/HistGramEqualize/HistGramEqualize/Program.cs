// 声明代码所在的命名空间
namespace HistGramEqualize
{
    // 引入系统和Windows窗体相关的命名空间
    using System;
    using System.Windows.Forms;

    // 程序的入口类
    static class Program
    {
        // 应用程序的主入口点
        [STAThread]
        static void Main()
        {
            // 启用视觉样式
            Application.EnableVisualStyles();
            // 使用默认的文本渲染方式
            Application.SetCompatibleTextRenderingDefault(false);
            // 运行主窗体
            Application.Run(new FrmMain());
        }
    }
}
